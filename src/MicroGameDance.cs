/*
 * Runs a rhythm mini-game: directional notes from a song file scroll along a timeline, and the
 * player taps the matching button or arrow key close to each note's time. PlaySong passes the
 * tab-separated song text to the nested TimeLine. The TimeLine parses it, spawns pooled note
 * objects when their times come up, scrolls them and times out notes nobody hit; Update drives it
 * only while a song is playing or stopping. DirectionPressed picks the closest waiting note and
 * marks it hit or missed. CorrectAction and InCorrectAction then change dancing customers'
 * satisfaction, set every dancer's pose, track the streak header and unlock trophies.
 * ShowMicroGame must run before PlaySong, because it links the TimeLine back to this component,
 * and AddAction and Update dereference that link.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;

public class MicroGameDance : BaseMicroGame
{
    public BMTextMesh m_headerLabel;
    public UIButton m_upButton;
    public UIButton m_downButton;
    public UIButton m_leftButton;
    public UIButton m_rightButton;
    /// <summary>
    /// Punched in scale on each successful hit, alongside the note itself.
    /// </summary>
    public PackedSprite m_targetSprite;
    /// <summary>
    /// Pooled per note by TimeLine.AddAction; its PackedSprite animation index selects the arrow
    /// and its waiting, hit or missed look.
    /// </summary>
    public PackedSprite m_timeLineActionPrefab;
    public PackedSprite m_timeLineSeperatorPrefab;
    /// <summary>
    /// Holds the note lists and both clocks; DirectionPressed and the NumActiveActions and
    /// NumFinishedActions properties read its lists directly.
    /// </summary>
    public TimeLine m_timeLine;
    /// <summary>
    /// Particle effect started at a button's position on every press, whether or not the press hits
    /// a note.
    /// </summary>
    public GameObject m_upCorrectTapEffect;
    public GameObject m_correctBurstEffect;
    public AudioClip m_noteHitAudioClip;
    public AudioClip m_noteMissAudioClip;

    /// <summary>
    /// Idle until PlaySong, then Playing; StopSong moves it to Stopping, which Update still treats
    /// like Playing, so notes keep scrolling and timing out.
    /// </summary>
    PlayState m_playState;
    /// <summary>
    /// Resting positions captured once in Awake; the show and close animations slide each part to
    /// or from one screen height below these.
    /// </summary>
    Vector3 m_windowLocalPosition;
    Vector3 m_upButtonLocalPosition;
    Vector3 m_downButtonLocalPosition;
    Vector3 m_leftButtonLocalPosition;
    Vector3 m_rightButtonLocalPosition;
    Vector3 m_headerLocalPosition;
    /// <summary>
    /// Guards ShowHeader and HideHeader so each animation starts only on a real change of
    /// visibility.
    /// </summary>
    bool m_showingHeader;

    /// <summary>
    /// Defaults only; PlaySong overwrites both the gain and the loss for each song.
    /// </summary>
    float m_correctActionSatisfactionGain = 0.1f;
    float m_incorrectActionSatisfactionLoss = 0.1f;
    /// <summary>
    /// Count of consecutive hits; any miss, tapped or timed out, resets it to zero through
    /// InCorrectAction.
    /// </summary>
    int m_correctActionStreak;
    /// <summary>
    /// Localised suffix built in Awake and appended to the streak number in the header text.
    /// </summary>
    string m_streakString;

    AudioClip m_trackAudioClip;
    /// <summary>
    /// Seconds left before the track audio starts, counted down in UpdateStatePlaying; the track
    /// begins on the frame it reaches zero or below.
    /// </summary>
    float m_musicPauseTimer;

    // how far away from the left-side of the timeline things should begin animating
    public float m_rightLeadingDistance;

    /// <summary>
    /// Scale between song time and timeline distance: with 250, a note one second later sits 250
    /// units further right.
    /// </summary>
    public float m_pixelsPerSecond = 250;

    [System.Serializable]
    public class ActionInfo
    {
        public ActionType m_actionType;
        public float m_time;
    }

    [System.Serializable]
    public class TimeLineAction
    {
        public GameObject m_gameObject;
        public ActionState m_actionState;
        public ActionType m_actionType;
        public PackedSprite m_sprite;
        public float m_time;

        ~TimeLineAction()
        {
            m_gameObject = null;
            m_sprite = null;
        }
    }

    [System.Serializable]
    public class TimeLine
    {
        public GameObject m_rootGameObject;
        public MicroGameDance m_microGameDance;

        /// <summary>
        /// Notes still in play, in spawn order, which is also time order when the song file is
        /// sorted; the time-out check only looks at index 0.
        /// </summary>
        public List<TimeLineAction> m_actions;
        /// <summary>
        /// Resolved notes that are still scrolling; they are returned to the pool once they pass
        /// far enough left.
        /// </summary>
        public List<TimeLineAction> m_finishedActions;
        public List<GameObject> m_actionSeperators;

        public ActionInfo[] m_actionInfos;
        /// <summary>
        /// Index of the next entry in m_actionInfos that has not been spawned yet.
        /// </summary>
        public int m_currentActionInfo;

        /// <summary>
        /// Time since Start, which drives spawning and scrolling; m_trackTime runs at the same rate
        /// but starts negative, so it is the position in the audio track and drives hit and
        /// time-out checks.
        /// </summary>
        public float m_microGameTime;
        public float m_trackTime;

        public TimeLine()
        {
            m_actions = new List<TimeLineAction>();
            m_finishedActions = new List<TimeLineAction>();
            m_actionSeperators = new List<GameObject>();
        }

        ~TimeLine()
        {
            m_rootGameObject = null;
            m_microGameDance = null;
            m_actions = null;
            m_finishedActions = null;
            m_actionSeperators = null;
            m_actionInfos = null;
        }

        /// <summary>
        /// Each line is expected as "seconds&lt;TAB&gt;direction", for example "1.5\tL" becomes a
        /// Left note at 1.5 s. The time is parsed with the invariant culture, so a dot is always
        /// the decimal separator. Only the first character of the second field counts, in either
        /// case. Lines with fewer than two fields or an unknown letter are dropped. pauseTime is
        /// the lead-in before the audio starts; it makes the track clock start negative.
        /// </summary>
        public void Start(TextAsset songInfo, float pauseTime)
        {
            StringReader stringReader = new StringReader(songInfo.text);

            List<ActionInfo> actionInfoList = new List<ActionInfo>();
            while(true)
            {
                string line = stringReader.ReadLine();

                if(line == null)
                {
                    break;
                }
                else
                {
                    string[] splits = line.Split('\t');

                    if(splits.Length >= 2)
                    {
                        float time = (float)System.Convert.ToDouble(splits[0], System.Globalization.CultureInfo.InvariantCulture);

                        ActionType actionType = ActionType.None;
                        switch(splits[1][0])
                        {
                            case 'L':
                            case 'l':
                                actionType = ActionType.Left;
                                break;
                            case 'R':
                            case 'r':
                                actionType = ActionType.Right;
                                break;
                            case 'U':
                            case 'u':
                                actionType = ActionType.Up;
                                break;
                            case 'D':
                            case 'd':
                                actionType = ActionType.Down;
                                break;
                        }

                        if(actionType != MicroGameDance.ActionType.None)
                        {
                            ActionInfo actionInfo = new ActionInfo();
                            actionInfo.m_time = time;
                            actionInfo.m_actionType = actionType;
                            actionInfoList.Add(actionInfo);
                        }
                    }
                }
            }

            // Entries are kept in file order; the spawning loop in Update stops at the first entry
            // that is not yet due, so the file must list times in ascending order for every note
            // to spawn on time.
            m_actionInfos = actionInfoList.ToArray();
            m_currentActionInfo = 0;

            m_microGameTime = 0.0f;
            // Example: PlaySong passes 2.173, so the track clock reaches 0 after 2.173 s of
            // micro-game time, the same moment the music countdown runs out.
            m_trackTime = -pauseTime;
        }

        public void Update()
        {
            m_microGameTime += Time.deltaTime;
            m_trackTime += Time.deltaTime;

            // do time-outs
            if(m_actions.Count > 0)
            {
                TimeLineAction action = m_actions[0];

                // A note is given 0.25 s past its time before it counts as missed. Only the oldest
                // note is checked, so at most one note times out per frame. Notes already hit or
                // failed by a press are still moved to the finished list here, but without a
                // second penalty.
                if(m_trackTime > action.m_time + 0.25f)
                {
                    m_actions.RemoveAt(0);
                    m_finishedActions.Add(action);

                    if(action.m_actionState == ActionState.Waiting)
                    {
                        action.m_actionState = ActionState.Fail;

                        if(action.m_actionType != ActionType.None)
                        {
                            // Animation index is (direction - 1) plus an offset: 0 for a waiting
                            // note, 4 for a hit, 8 for a miss, so a missed Left note (3) plays
                            // index 10.
                            action.m_sprite.PlayAnim(0, (int)action.m_actionType - 1 + 8);
                            action.m_sprite.PauseAnim();
                            m_microGameDance.InCorrectAction(action.m_actionType);
                        }
                    }
                }
            }

            // create new actions
            while(m_currentActionInfo < m_actionInfos.Length && m_actionInfos[m_currentActionInfo].m_time <= m_microGameTime)
            {
                AddAction(m_actionInfos[m_currentActionInfo].m_time, m_actionInfos[m_currentActionInfo].m_actionType);
                m_currentActionInfo++;
            }

            if(m_finishedActions.Count > 0)
            {
                TimeLineAction action = m_finishedActions[0];

                // get screenspace position
                float screenSpacePositionX = action.m_gameObject.transform.position.x;

                // Uses the world-space x of the oldest finished note; -562 mirrors the 562 lead
                // distance set in Awake. Only one note per frame can be returned to the pool.
                if (screenSpacePositionX < -562)
                {
                    m_finishedActions.RemoveAt(0);
                    ObjectPoolManager.Instance.DestroyPooled(action.m_gameObject);
                }
            }

            // update the node to follow the timeline
            m_rootGameObject.transform.localPosition = new Vector3(-m_microGameDance.TimeToOffset(m_microGameTime) + m_microGameDance.m_rightLeadingDistance, 0, 0);
        }

        public void AddAction(float time, ActionType actionType)
        {
            // The note is parented under the scrolling root, so it moves only through the root and
            // its own local position never changes after this.
            GameObject actionGameObject = ObjectPoolManager.Instance.CreatePooled(m_microGameDance.m_timeLineActionPrefab.gameObject);
            actionGameObject.transform.parent = m_rootGameObject.transform;
            actionGameObject.transform.localPosition = new Vector3(m_microGameDance.TimeToOffset(time) , 0, 0);

            PackedSprite sprite = actionGameObject.GetComponent<PackedSprite>();
            // The sprite freezes on the frame for the direction; a note of type None or without a
            // PackedSprite keeps the prefab's default look.
            if(actionType != ActionType.None && sprite)
            {
                sprite.PlayAnim(0, (int)actionType - 1);
                sprite.PauseAnim();
            }

            TimeLineAction timeLineAction = new TimeLineAction();
            timeLineAction.m_gameObject = actionGameObject;
            timeLineAction.m_actionState = ActionState.Waiting;
            timeLineAction.m_actionType = actionType;
            timeLineAction.m_sprite = sprite;
            timeLineAction.m_time = time;
            m_actions.Add(timeLineAction);
        }
    }

    /// <summary>
    /// Game-flow state checked by Update; Idle skips all timeline processing.
    /// </summary>
    public enum PlayState
    {
        Idle,
        Playing,
        Stopping,
    }

    /// <summary>
    /// None is 0 and is the parser's "unrecognised" value; the four directions run 1 to 4, which
    /// the sprite index math relies on by subtracting 1.
    /// </summary>
    public enum ActionType
    {
        None,
        Up,
        Down,
        Left,
        Right,
        Num,
    }

    public enum ActionState
    {
        Waiting,
        Success,
        Fail,
    }

    // Use this for initialization
    override public void Awake () 
    {
        base.Awake();

        // Overrides any inspector value for the lead distance, so the timeline geometry and the
        // music lead-in computed in PlaySong use 562.
        m_rightLeadingDistance = 562;
        m_streakString = " " + TextManager.Instance.GetText("STR_HEADER_STREAK");

        // setup buttons with input delegates
        m_upButton.SetInputDelegate(ButtonInputDelegate);
        // All four buttons share one delegate, which tells them apart by the pointer's target
        // object.
        m_downButton.SetInputDelegate(ButtonInputDelegate);
        m_leftButton.SetInputDelegate(ButtonInputDelegate);
        m_rightButton.SetInputDelegate(ButtonInputDelegate);

        // get parts locations
        m_windowLocalPosition = this.transform.localPosition;
        m_upButtonLocalPosition = m_upButton.transform.localPosition;
        m_leftButtonLocalPosition = m_leftButton.transform.localPosition;
        m_rightButtonLocalPosition = m_rightButton.transform.localPosition;
        m_downButtonLocalPosition = m_downButton.transform.localPosition;
        // The header's parent is what moves and what gets activated, so its position is stored
        // rather than the label's own.
        m_headerLocalPosition = m_headerLabel.transform.parent.transform.localPosition;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        m_headerLabel = null;
        m_upButton = null;
        m_downButton = null;
        m_leftButton = null;
        m_rightButton = null;
        m_targetSprite = null;
        m_timeLineActionPrefab = null;
        m_timeLineSeperatorPrefab = null;
        m_timeLine = null;
        m_upCorrectTapEffect = null;
        m_correctBurstEffect = null;
        m_noteHitAudioClip = null;
        m_noteMissAudioClip = null;

        m_trackAudioClip = null;
    }
    
    public override void ShowMicroGame(Station station , Customer customer)
    {
        base.ShowWindow(false);

        // Fades the current music out so the song track can start cleanly when PlaySong's
        // countdown ends.
        AudioManager.Instance.ChangeMusicTrack(null, false, 1.0f, 0.5f);

        m_timeLine.m_microGameDance = this;

        m_playState = PlayState.Idle;

        // The window, then each button with increasing delays (0.25 s for up, 0.5 s for left and
        // right, 0.75 s for down), jump one screen height below their resting spot and spring back
        // up.
        this.gameObject.transform.localPosition = m_windowLocalPosition + new Vector3(0, -UnityEngine.Screen.height, 0);
        iTween.MoveTo(this.gameObject, iTween.Hash("x", m_windowLocalPosition.x, "y", m_windowLocalPosition.y, "z", m_windowLocalPosition.z,
            "time", 1.0f, "easetype", iTween.EaseType.spring, "islocal", true));

        m_upButton.gameObject.transform.localPosition = m_upButtonLocalPosition + new Vector3(0, -UnityEngine.Screen.height, 0);
        iTween.MoveTo(m_upButton.gameObject, iTween.Hash("delay",0.25f, "x", m_upButtonLocalPosition.x, "y", m_upButtonLocalPosition.y, "z", m_upButtonLocalPosition.z,
            "time", 1.0f, "easetype", iTween.EaseType.spring, "islocal", true));

        m_leftButton.gameObject.transform.localPosition = m_leftButtonLocalPosition + new Vector3(0, -UnityEngine.Screen.height, 0);
        iTween.MoveTo(m_leftButton.gameObject, iTween.Hash("delay",0.5f, "x", m_leftButtonLocalPosition.x, "y", m_leftButtonLocalPosition.y, "z", m_leftButtonLocalPosition.z,
            "time", 1.0f, "easetype", iTween.EaseType.spring, "islocal", true));

        m_rightButton.gameObject.transform.localPosition = m_rightButtonLocalPosition + new Vector3(0, -UnityEngine.Screen.height, 0);
        iTween.MoveTo(m_rightButton.gameObject, iTween.Hash("delay",0.5f, "x", m_rightButtonLocalPosition.x, "y", m_rightButtonLocalPosition.y, "z", m_rightButtonLocalPosition.z,
            "time", 1.0f, "easetype", iTween.EaseType.spring, "islocal", true));

        m_downButton.gameObject.transform.localPosition = m_downButtonLocalPosition + new Vector3(0, -UnityEngine.Screen.height, 0);
        iTween.MoveTo(m_downButton.gameObject, iTween.Hash("delay" , 0.75f, "x", m_downButtonLocalPosition.x, "y", m_downButtonLocalPosition.y, "z", m_downButtonLocalPosition.z,
            "time", 1.0f, "easetype", iTween.EaseType.spring, "islocal", true));


        m_showingHeader = false;
        // The header is parked 50 units low and deactivated, matching the hidden state that
        // ShowHeader expects when m_showingHeader is false.
        m_headerLabel.transform.parent.gameObject.transform.localPosition = m_headerLocalPosition + new Vector3(0 , -50 , 0);
        m_headerLabel.transform.parent.gameObject.SetActiveRecursively(false);

        m_correctActionStreak = 0;
    }
    
    public virtual void CloseMicroGame()
    {
        // Plays the opening animation in reverse order: down button first, window last after 0.75
        // s. iTween sends "WindowClosed" to this object when the window's move finishes.
        base.CloseWindow();

        Vector3 l;

        l = m_downButtonLocalPosition + new Vector3(0,-UnityEngine.Screen.height,0);
        iTween.MoveTo(m_downButton.gameObject, iTween.Hash("x", l.x, "y", l.y, "z", l.z,
            "time", 1.0f, "easetype", iTween.EaseType.easeInOutCirc, "islocal", true));

        l = m_rightButtonLocalPosition + new Vector3(0,-UnityEngine.Screen.height,0);
        iTween.MoveTo(m_rightButton.gameObject, iTween.Hash("delay" , 0.25f , "x", l.x, "y", l.y, "z", l.z,
            "time", 1.0f, "easetype", iTween.EaseType.easeInOutCirc, "islocal", true));

        l = m_leftButtonLocalPosition + new Vector3(0,-UnityEngine.Screen.height,0);
        iTween.MoveTo(m_leftButton.gameObject, iTween.Hash("delay" , 0.25f , "x", l.x, "y", l.y, "z", l.z,
            "time", 1.0f, "easetype", iTween.EaseType.easeInOutCirc, "islocal", true));

        l = m_upButtonLocalPosition + new Vector3(0,-UnityEngine.Screen.height,0);
        iTween.MoveTo(m_upButton.gameObject, iTween.Hash("delay" , 0.5f , "x", l.x, "y", l.y, "z", l.z,
            "time", 1.0f, "easetype", iTween.EaseType.easeInOutCirc, "islocal", true));

        l = m_windowLocalPosition + new Vector3(0, -UnityEngine.Screen.height, 0);
        iTween.MoveTo(this.gameObject, iTween.Hash("delay", 0.75f , "x", l.x, "y", l.y, "z", l.z,
            "time", 1.0f, "easetype", iTween.EaseType.easeInOutCirc, "islocal", true , "oncomplete" , "WindowClosed"));
    }

    void ButtonInputDelegate(ref POINTER_INFO pointerInfo)
    {
        // Only the press event counts; release and other pointer events on the buttons are
        // ignored.
        if(pointerInfo.evt == POINTER_INFO.INPUT_EVENT.PRESS)
        {
            if(pointerInfo.targetObj == m_upButton)
            {
                DirectionPressed(ActionType.Up, m_upButton);
            }
            else if(pointerInfo.targetObj == m_downButton)
            {
                DirectionPressed(ActionType.Down, m_downButton);
            }
            else if(pointerInfo.targetObj == m_leftButton)
            {
                DirectionPressed(ActionType.Left, m_leftButton);
            }
            else if(pointerInfo.targetObj == m_rightButton)
            {
                DirectionPressed(ActionType.Right, m_rightButton);
            }
        }
    }

    public void Update()
    {
        switch(m_playState)
        {
            case PlayState.Idle:
                break;
            case PlayState.Playing:
            case PlayState.Stopping:
                UpdateStatePlaying();
                break;
        }
    }

    /// <summary>
    /// Handles a press from a button or an arrow key. The press always shows the tap effect and a
    /// scale punch, even with no notes in play. It then looks for a waiting note within 1 s of the
    /// track clock and takes the closest one. That note counts as a hit only if it is within 0.25 s
    /// and its direction matches; otherwise it is marked failed. With no waiting note within 1 s,
    /// the press has no effect on the score.
    /// </summary>
    public void DirectionPressed(ActionType actionType, UIButton button)
    {
        RenderQueue buttonRenderQueue;
        int renderQueue;

        buttonRenderQueue = button.GetComponent<RenderQueue>();
        renderQueue = buttonRenderQueue.GetRenderQueueValue();

        ParticleSystemManager.Instance.StartSystem(m_upCorrectTapEffect, button.transform.position, Quaternion.identity, this.transform, 0.0f, 0.5f, renderQueue);

        // Stopping any running tween and resetting the scale makes rapid repeated taps each punch
        // from the resting size instead of compounding.
        iTween.Stop(button.gameObject);
        button.gameObject.transform.localScale = Vector3.one;
        iTween.PunchScale(button.gameObject, iTween.Hash("x", 0.5f, "y", 0.5f, "z", 0.0f, "time", 0.75f));

        if(m_timeLine.m_actions.Count > 0)
        {
            TimeLineAction action = null;
            float closestActionTime = 9999.0f;

            // Notes already hit or failed are skipped, so one note can never be scored twice.
            for(int i = 0; i < m_timeLine.m_actions.Count; ++i)
            {
                if(m_timeLine.m_actions[i].m_actionState != ActionState.Waiting)
                {
                     continue;
                }

                float deltaDif = Mathf.Abs(m_timeLine.m_actions[i].m_time - m_timeLine.m_trackTime);

                if(deltaDif > 1.0f)
                {
                    continue;
                }

                if(deltaDif < closestActionTime)
                {
                    closestActionTime = deltaDif;
                    action = m_timeLine.m_actions[i];
                }
            }

            if(action != null)
            {
                // Example: note at 10.0 s pressed at track time 10.2 with the right direction is a
                // hit. Pressed at 10.4, it is still the chosen note (within 1 s) but outside 0.25
                // s, so it fails. A wrong direction fails even when the timing is perfect.
                if(Mathf.Abs(action.m_time - m_timeLine.m_trackTime) < 0.25f && action.m_actionState == ActionState.Waiting && action.m_actionType == actionType)
                {
                    // SUCCESS
                    action.m_actionState = ActionState.Success;

                    if(action.m_actionType != ActionType.None)
                    {
                        action.m_sprite.PlayAnim(0, (int)action.m_actionType - 1 + 4);
                        action.m_sprite.PauseAnim();

                        iTween.PunchScale(action.m_gameObject, iTween.Hash("x", 0.5f, "y", 0.5f, "z", 0.0f, "time", 0.75f));
                        iTween.PunchScale(m_targetSprite.gameObject, iTween.Hash("x", 0.5f, "y", 0.5f, "z", 0.0f, "time", 0.75f));

                        // The burst uses the note's render queue value, so the effect draws in
                        // step with the note rather than the button.
                        buttonRenderQueue = action.m_gameObject.GetComponent<RenderQueue>();
                        renderQueue = buttonRenderQueue.GetRenderQueueValue();

                        ParticleSystemManager.Instance.StartSystem(m_correctBurstEffect, action.m_gameObject.transform.position, Quaternion.identity, this.transform, 0.0f, 0.5f, renderQueue);

                        CorrectAction(action.m_actionType);
                    }
                }
                else if(action.m_actionState == ActionState.Waiting)
                {
                    // FAIL
                    action.m_actionState = ActionState.Fail;

                    if(action.m_actionType != ActionType.None)
                    {
                        action.m_sprite.PlayAnim(0, (int)action.m_actionType - 1 + 8);
                        action.m_sprite.PauseAnim();

                        iTween.PunchScale(action.m_gameObject, iTween.Hash("x", 0.5f, "y", 0.5f, "z", 0.0f, "time", 0.75f));

                        InCorrectAction(action.m_actionType);
                    }
                }
            }
        }
    }

    public void PlaySong(TextAsset songInfo, AudioClip audioClip , float correctGain , float incorrectLoss)
    {
        m_correctActionSatisfactionGain = correctGain;
        m_incorrectActionSatisfactionLoss = incorrectLoss;
        m_trackAudioClip = audioClip;
        m_playState = PlayState.Playing;
        // Lead-in equals the time a note needs to cross the lead distance, minus a small offset:
        // 562 / 250 - 0.075 = 2.173 s. The same value offsets the track clock, so audio and track
        // clock start together.
        m_musicPauseTimer = OffsetToTime(m_rightLeadingDistance) - 0.075f;

        m_timeLine.Start(songInfo, m_musicPauseTimer);
    }

    public void StopSong()
    {
        // Playing and Stopping are handled alike in Update, so the timeline keeps running after
        // this call.
        m_playState = PlayState.Stopping;

        // this may have been handled else where, but just to be safe
        // tell all the customers to stop dancing
        SetAllCharacetrsDirectionAndMotion(Character.DirectionType.Front , Character.MotionType.StandIdle);
    }

    void UpdateStatePlaying()
    {
        m_timeLine.Update();

        // Runs after the timeline update in the same frame, so the music starts on the frame the
        // track clock crosses zero.
        if(m_musicPauseTimer > 0)
        {
            m_musicPauseTimer -= Time.deltaTime;

            if(m_musicPauseTimer <= 0)
            {
                AudioManager.Instance.ChangeMusicTrack(m_trackAudioClip, false, 0.5f, 0.5f);
            }
        }

        // Keyboard input is read only while notes are in play, unlike the on-screen buttons, which
        // always react.
        if(NumActiveActions > 0)
        {
            if(Input.GetKeyDown(KeyCode.LeftArrow))
            {
                DirectionPressed(ActionType.Left, m_leftButton);
            }

            if(Input.GetKeyDown(KeyCode.RightArrow))
            {
                DirectionPressed(ActionType.Right, m_rightButton);
            }

            if(Input.GetKeyDown(KeyCode.UpArrow))
            {
                DirectionPressed(ActionType.Up, m_upButton);
            }

            if(Input.GetKeyDown(KeyCode.DownArrow))
            {
                DirectionPressed(ActionType.Down, m_downButton);
            }
        }
    }

    /// <summary>
    /// Rewards a hit. Every dance customer with a station gains the per-song satisfaction, and that
    /// satisfaction is marked as filling. All dancers and the player turn to the note's direction
    /// and dance. The streak grows and updates the header, which is revealed from a streak of five.
    /// </summary>
    public void CorrectAction(ActionType actionType)
    {
        AudioManager.Instance.Play(m_noteHitAudioClip , transform);

        // give the satisfaction to everyone who is dancing
        List<Customer> customers = CharacterManager.ActiveCustomers;
        foreach(Customer customer in customers)
        {
            // The same three filters as InCorrectAction and SetAllCharacetrsDirectionAndMotion: a
            // game-mode customer that is a dance customer and is at a station.
            if(customer.GameModeCustomer == null)
            {
                continue;
            }

            if((customer.GameModeCustomer is GameModeDestinationDanceCustomer) == false)
            {
                continue;
            }

            if(customer.CurrentStation == null)
            {
                continue;
            }

            GameModeDestinationDanceCustomer gameModeDestinationDanceCustomer = (GameModeDestinationDanceCustomer)customer.GameModeCustomer;

            gameModeDestinationDanceCustomer.SatisfactionController.Satisfaction += m_correctActionSatisfactionGain;
            gameModeDestinationDanceCustomer.SatisfactionController.SatisfactionState = SatisfactionController.SatisfactionStateType.FillingUp;
        }

        switch(actionType)
        {
            // Up maps to facing back, Down to facing front; Left and Right face their own
            // direction.
            case ActionType.Up:
                SetAllCharacetrsDirectionAndMotion(Character.DirectionType.Back , Character.MotionType.Dance);
                break;
            case ActionType.Down:
                SetAllCharacetrsDirectionAndMotion(Character.DirectionType.Front , Character.MotionType.Dance);
                break;
            case ActionType.Left:
                SetAllCharacetrsDirectionAndMotion(Character.DirectionType.Left , Character.MotionType.Dance);
                break;
            case ActionType.Right:
                SetAllCharacetrsDirectionAndMotion(Character.DirectionType.Right , Character.MotionType.Dance);
                break;
        }

        ++m_correctActionStreak;

        // Example: a streak of 7 shows "7" followed by the space and the localised streak text
        // built in Awake.
        m_headerLabel.Text = m_correctActionStreak.ToString("D") + m_streakString;

        if(m_correctActionStreak >= 5)
        {
            ShowHeader();
        }

        // Each location and destination pair has its own streak target: 40, 50 or 60 in a row. The
        // trophy is unlocked only if it is not unlocked already.
        if(Game.CurrentLocation == Global.LocationType.Location1 && Game.CurrentFlightDestination == Global.FlightDestinationType.Galapagos)
        {
            if(m_correctActionStreak >= 40)
            {
                if(TrophyManager.Instance.IsTrophyUnlocked(TrophyManager.TrophyType.Trophy08_Location01_DoTheDarwin) == false)
                {
                    TrophyManager.Instance.UnlockTrophy(TrophyManager.TrophyType.Trophy08_Location01_DoTheDarwin);
                }
            }
        }
        else if(Game.CurrentLocation == Global.LocationType.Location2 && Game.CurrentFlightDestination == Global.FlightDestinationType.Carribbean)
        {
            if(m_correctActionStreak >= 50)
            {
                if(TrophyManager.Instance.IsTrophyUnlocked(TrophyManager.TrophyType.Trophy15_Location02_ReggaeRhythm) == false)
                {
                    TrophyManager.Instance.UnlockTrophy(TrophyManager.TrophyType.Trophy15_Location02_ReggaeRhythm);
                }
            }
        }
        else if(Game.CurrentLocation == Global.LocationType.Location3 && Game.CurrentFlightDestination == Global.FlightDestinationType.Venice)
        {
            if(m_correctActionStreak >= 60)
            {
                if(TrophyManager.Instance.IsTrophyUnlocked(TrophyManager.TrophyType.Trophy23_Location03_DanceTheNightAway) == false)
                {
                    TrophyManager.Instance.UnlockTrophy(TrophyManager.TrophyType.Trophy23_Location03_DanceTheNightAway);
                }
            }
        }
    }

    /// <summary>
    /// Penalises a miss, from a wrong or late press or from a time-out. Every dance customer at a
    /// station loses satisfaction, which is marked as draining, and all dancers stand idle facing
    /// front. The streak resets and the header hides.
    /// </summary>
    public void InCorrectAction(ActionType actionType)
    {
        float satisfactionModifier = 1.0f;
        Global.DifficultyType difficultyType = ProfileManager.Instance.CurrentPlayerProfile.Difficulty;

        AudioManager.Instance.Play(m_noteMissAudioClip , transform);

        switch(difficultyType)
        {
            // No Penalty when you're on easy
            case Global.DifficultyType.Beginner:
                // On Beginner the modifier is 0, so satisfaction is unchanged, but the draining
                // state, idle pose and streak reset still apply.
                satisfactionModifier = 0.0f;
                break;
        }

        // give the satisfaction to everyone who is dancing
        List<Customer> customers = CharacterManager.ActiveCustomers;
        foreach(Customer customer in customers)
        {
            if(customer.GameModeCustomer == null)
            {
                continue;
            }

            if((customer.GameModeCustomer is GameModeDestinationDanceCustomer) == false)
            {
                continue;
            }

            if(customer.CurrentStation == null)
            {
                continue;
            }

            GameModeDestinationDanceCustomer gameModeDestinationDanceCustomer = (GameModeDestinationDanceCustomer)customer.GameModeCustomer;

            gameModeDestinationDanceCustomer.SatisfactionController.Satisfaction -= m_incorrectActionSatisfactionLoss * satisfactionModifier;
            gameModeDestinationDanceCustomer.SatisfactionController.SatisfactionState = SatisfactionController.SatisfactionStateType.Draining;
        }

        SetAllCharacetrsDirectionAndMotion(Character.DirectionType.Front , Character.MotionType.StandIdle);
        m_correctActionStreak = 0;
        HideHeader();
    }

    /// <summary>
    /// Reactivates the header parent, then springs it from wherever it is to its resting position
    /// in 0.25 s.
    /// </summary>
    public void ShowHeader()
    {
        if(m_showingHeader == false)
        {
            m_showingHeader = true;
            m_headerLabel.transform.parent.gameObject.SetActiveRecursively(true);
            iTween.Stop(m_headerLabel.transform.parent.gameObject);

            Vector3 v;

            v = m_headerLocalPosition;
            iTween.MoveTo(m_headerLabel.transform.parent.gameObject, iTween.Hash("x", v.x, "y", v.y, "z", v.z,
                "time", 0.25f, "easetype", iTween.EaseType.spring, "islocal", true));
        }
    }

    public void HideHeader()
    {
        // Waits 0.5 s, then drifts the header 50 units down over 2 s. On completion iTween sends
        // "HideGameObject" to this object with the header parent as the parameter.
        if(m_showingHeader == true)
        {
            m_showingHeader = false;
            iTween.Stop(m_headerLabel.transform.parent.gameObject);

            Vector3 v;
            v = m_headerLocalPosition + new Vector3(0.0f , -50.0f , 0.0f);
            iTween.MoveTo(m_headerLabel.transform.parent.gameObject, iTween.Hash("delay", 0.5f, "x", v.x, "y", v.y, "z", v.z,
                "time", 2.0f, "easetype", iTween.EaseType.spring, "islocal", true , "oncomplete" , "HideGameObject" , "oncompletetarget" , this.gameObject , "oncompleteparams" , m_headerLabel.transform.parent.gameObject));
        }
    }

    #region Properties

    public int NumActiveActions
    {
        get{ return m_timeLine.m_actions.Count;}
    }

    public int NumFinishedActions
    {
        get{return m_timeLine.m_finishedActions.Count;}
    }

    /// <summary>
    /// Converts timeline distance to seconds, for example 562 units at 250 per second gives 2.248
    /// s; TimeToOffset is its inverse.
    /// </summary>
    public float OffsetToTime(float offset)
    {
        return offset / m_pixelsPerSecond;
    }

    public float TimeToOffset(float time)
    {
        return time * m_pixelsPerSecond;
    }

    #endregion

    #region Character related functions

    /// <summary>
    /// Applies one facing and motion to every dance customer who is at a station, then to the
    /// player, who is not filtered. Clearing CurrentMotionType first means ChangeMotion always
    /// starts from None, even when the same motion is asked for again.
    /// </summary>
    public void SetAllCharacetrsDirectionAndMotion(Character.DirectionType directionType , Character.MotionType motionType)
    {
        List<Customer> customers = CharacterManager.ActiveCustomers;
        foreach(Customer customer in customers)
        {
            if(customer.GameModeCustomer == null)
            {
                continue;
            }

            if((customer.GameModeCustomer is GameModeDestinationDanceCustomer) == false)
            {
                continue;
            }

            if(customer.CurrentStation == null)
            {
                continue;
            }

            customer.ChangeDirection(directionType);
            customer.CurrentMotionType = Character.MotionType.None;
            customer.ChangeMotion(motionType);
        }

        Player player = CharacterManager.Player;
        player.ChangeDirection(directionType);
        player.CurrentMotionType = Character.MotionType.None;
        player.ChangeMotion(motionType);
    }

    #endregion
}
