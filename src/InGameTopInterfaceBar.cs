/*
 * Drives the in-game top bar: the running money total, the excitement progress bar, the hearts for
 * lost lives, a clock whose frame follows the day's remaining time, and a closed sign. Awake loads
 * the location's stored excitement as both the current and the starting value, records the clock
 * and sign rest positions, and registers the bar with InterfaceManager. AddToScore,
 * AddToExcitement, AddCustomerServed and LoseLife accumulate the day's results. InGameTallyScreen
 * later reads them through MoneyEarned, Excitement and PreviousExcitement. Update only moves the
 * clock frame and brings in the closed sign once DayManager reports the end of day.
 */
using UnityEngine;

/// <summary>
/// The top interface bar.
/// </summary>
public class InGameTopInterfaceBar : Window
{
    /// <summary>
    /// Starting number of lives, restored in Awake.
    /// </summary>
    private const int MAX_LIVES = 3;
    
    public GameObject m_addExcitementTrailPrefab = null;
    public GameObject m_progressBarGlintPrefab = null;
    public GameObject m_loseLifeTrailPrefab = null;

    public UIButton m_menuButton = null;
    public UIButton m_skipButton = null;
    public InGameMainMenu m_inGameMainMenu = null;

    public PackedSprite m_clockSprite = null;
    public PackedSprite m_closedSignSprite = null;

    public BMTextMesh m_moneyVariable = null;

    public ProgressBarAdvanced m_excitementProgressBar = null;
    public PackedSprite m_excitementProgressBarBadge = null;

    public AudioClip m_addStarAudioClip = null;
    public AudioClip m_glintAudioClip = null;

    // Hearts
    public PackedSprite[] m_lifeSprites = null; 
    /// <summary>
    /// Counts down from MAX_LIVES in LoseLife and stops at zero.
    /// </summary>
    private int m_numLivesRemaining = MAX_LIVES;

    /// <summary>
    /// Clock frame currently shown. Update replays the animation only when the computed frame
    /// differs from it.
    /// </summary>
    private int m_currentClockFrame = 0;
    private int m_numClockFrames = 0;
    /// <summary>
    /// Guards the closed sign so Update slides it in only once.
    /// </summary>
    private bool m_showingClosedSign = false;

    /// <summary>
    /// Badge render queue, cached in Awake. Excitement glints are drawn at this value minus one.
    /// </summary>
    private int m_badgeRenderQueueValue = 0;

    private int m_money = 0;

    /// <summary>
    /// Excitement at the start of the day, loaded from the profile in Awake. AddToExcitement never
    /// lets m_excitement fall below it.
    /// </summary>
    private int m_previousExcitement = 0;
    private int m_excitement = 0;

    /// <summary>
    /// Counted by AddCustomerServed and exposed only through CustomersServed.
    /// </summary>
    private int m_customersServed = 0;

    /// <summary>
    /// Each slide-in start point sits 100 units above the rest position captured in Awake.
    /// </summary>
    private Vector3 m_clockSpriteStartPosition = new Vector3(0.0f, 0.0f, 0.0f);
    private Vector3 m_clockSpriteEndPosition = new Vector3(0.0f, 0.0f, 0.0f);

    private Vector3 m_closedSignSpriteStartPosition = new Vector3(0.0f, 0.0f, 0.0f);
    private Vector3 m_closedSignSpriteEndPosition = new Vector3(0.0f, 0.0f, 0.0f);

    /// <summary>
    /// Awake this instance.
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        m_numLivesRemaining = MAX_LIVES;

        // Hearts start hidden, and LoseLife reveals one per lost life, so the visible hearts mark
        // lives lost.
        foreach (PackedSprite lifeSprite in m_lifeSprites)
        {
            lifeSprite.gameObject.SetActiveRecursively(false);
        }

        // The badge must carry a RenderQueue component, because its value is read here with no
        // null check.
        RenderQueue renderQueue = m_excitementProgressBarBadge.gameObject.GetComponent<RenderQueue>();
        m_badgeRenderQueueValue = renderQueue.GetRenderQueueValue();
        
        m_menuButton.SetInputDelegate(ButtonInputDelegate);

        // The skip button is wired only in the career tutorial and is hidden in every other mode.
        if (Game.GameModeType == Global.GameModeType.CareerTutorial)
        {
            m_skipButton.SetInputDelegate(ButtonInputDelegate);
        }
        else
        {
            m_skipButton.gameObject.SetActiveRecursively(false);   
        }

        // Clock and sign stay hidden until ShowClock, ShowClosedSign or Update reveals them.
        m_clockSprite.gameObject.SetActiveRecursively(false);
        m_closedSignSprite.gameObject.SetActiveRecursively(false);

        m_currentClockFrame = 0;
        // The clock animation is paused on a frame and used as a static dial. Its frame count sets
        // the range Update maps time onto.
        m_clockSprite.PlayAnim(0, m_currentClockFrame);
        m_clockSprite.PauseAnim();
        m_numClockFrames = m_clockSprite.GetCurAnim().GetFrameCount();

        m_showingClosedSign = false;

        m_money = 0;
        m_moneyVariable.Text = "$0";

        m_customersServed = 0;

        ProfileManager.PlayerProfile playerProfile = ProfileManager.Instance.CurrentPlayerProfile;
        ProfileManager.PlayerProfile.LocationData currentLocationData = playerProfile.GetLocationData(Game.CurrentLocation);

        // Both values start from the stored m_excitementEarned. InGameTallyScreen overwrites that
        // stored value with this day's final excitement.
        m_excitement = m_previousExcitement = currentLocationData.m_excitementEarned;

        m_excitementProgressBar.SetValue(RankManager.GetExcitementProgress(m_excitement), 0, true);

        
        // Rest positions are where the sprites sit in the scene. The start positions are 100 units
        // higher, for the drop-in.
        m_clockSpriteStartPosition = m_clockSprite.transform.localPosition + new Vector3(0.0f, 100.0f, 0.0f);
        m_clockSpriteEndPosition = m_clockSprite.transform.localPosition;

        m_closedSignSpriteStartPosition = m_closedSignSprite.transform.localPosition + new Vector3(0.0f, 100.0f, 0.0f);
        m_closedSignSpriteEndPosition = m_closedSignSprite.transform.localPosition;

        // Registers the bar with InterfaceManager and gives it input focus.
        InterfaceManager.Instance.AddGameObject(gameObject);
        InterfaceManager.Instance.PushFocus(gameObject);
    }

    /// <summary>
    /// Raises the destroy event.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();

        m_addExcitementTrailPrefab = null;
        m_progressBarGlintPrefab = null;
        m_menuButton = null;
        m_skipButton = null;
        m_inGameMainMenu = null;
        m_clockSprite = null;
        m_closedSignSprite = null;
        m_moneyVariable = null;
        m_excitementProgressBar = null;
        m_excitementProgressBarBadge = null;
        m_addStarAudioClip = null;
        m_glintAudioClip = null;
    }

    /// <summary>
    /// Raises the update event.
    /// </summary>
    public void Update()
    {
        // Maps elapsed day time onto the frames. With 13 frames and a TimeRemainingFactor of 0.25,
        // 12 * 0.75 = 9. Only the upper end is clamped, to the last frame.
        int clockFrame = (int)((m_numClockFrames - 1) * (1.0f - DayManager.TimeRemainingFactor));

        if (clockFrame > m_numClockFrames - 1)
        {
            clockFrame = m_numClockFrames - 1;
        }

        if (clockFrame != m_currentClockFrame)
        {
            m_currentClockFrame = clockFrame;
            m_clockSprite.PlayAnim(0, m_currentClockFrame);
            m_clockSprite.PauseAnim();
        }

        // Runs once DayManager.EndOfDay turns true. ShowClosedSign(false) clears the flag, so if
        // the day is still over, the next Update slides the sign in again.
        if (m_showingClosedSign == false &&
            DayManager.EndOfDay == true)
        {
            m_showingClosedSign = true;
            m_closedSignSprite.gameObject.SetActiveRecursively(true);
            
            m_closedSignSprite.gameObject.transform.localPosition = m_closedSignSpriteStartPosition;
            iTween.MoveTo(m_closedSignSprite.gameObject, iTween.Hash("x",           m_closedSignSpriteEndPosition.x,
                                                                     "y",           m_closedSignSpriteEndPosition.y,
                                                                     "z",           m_closedSignSpriteEndPosition.z,
                                                                     "islocal",     true,
                                                                     "time",        0.5f,
                                                                     "easetype",    iTween.EaseType.spring));
        }
    }

    /// <summary>
    /// Raises the input delegate event.
    /// </summary>
    private void ButtonInputDelegate(ref POINTER_INFO pointerInfo)
    {
        if (pointerInfo.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            if (pointerInfo.targetObj == m_menuButton)
            {
                AudioManager.Instance.PlayDefaultButtonClick();

                m_inGameMainMenu.ShowWindow(true);
            }
            else if (pointerInfo.targetObj == m_skipButton)
            {
                AudioManager.Instance.PlayDefaultButtonClick();

                // In the tutorial the current screen is cast to InGameTutorialScreen to reach its
                // skip dialog; the cast throws for any other screen type.
                InGameTutorialRoot inGameTutorialRoot = ((InGameTutorialScreen)ScreenManager.Instance.CurrentScreen).InGameTutorialRoot;
                inGameTutorialRoot.m_skipDialog.ShowWindow(true);
            }
        }
    }

    /// <summary>
    /// Show/hide the clock.
    /// </summary>
    public void ShowClock(bool value)
    {
        // Showing snaps the clock to its raised start position and springs it down. Hiding slides
        // it linearly back up but leaves it active.
        if (value == true)
        {
            m_clockSprite.gameObject.SetActiveRecursively(true);

            m_clockSprite.gameObject.transform.localPosition = m_clockSpriteStartPosition;
            iTween.MoveTo(m_clockSprite.gameObject, iTween.Hash("x",        m_clockSpriteEndPosition.x,
                                                                 "y",       m_clockSpriteEndPosition.y,
                                                                 "z",       m_clockSpriteEndPosition.z,
                                                                 "islocal", true,
                                                                 "time",    0.5f,
                                                                 "easetype", iTween.EaseType.spring));
        }
        else
        {
            iTween.MoveTo(m_clockSprite.gameObject, iTween.Hash("x", m_clockSpriteStartPosition.x,
                                                                 "y", m_clockSpriteStartPosition.y,
                                                                 "z", m_clockSpriteStartPosition.z,
                                                                 "islocal", true,
                                                                 "time", 0.5f,
                                                                 "easetype", iTween.EaseType.linear));
        }
    }

    /// <summary>
    /// Show/hide the closed sign.
    /// </summary>
    public void ShowClosedSign(bool value)
    {
        // Works like ShowClock for the closed sign, and also sets or clears m_showingClosedSign,
        // which Update checks before showing the sign itself.
        if (value == true)
        {
            m_showingClosedSign = true;
            m_closedSignSprite.gameObject.SetActiveRecursively(true);

            m_closedSignSprite.gameObject.transform.localPosition = m_closedSignSpriteStartPosition;
            iTween.MoveTo(m_closedSignSprite.gameObject, iTween.Hash("x",           m_closedSignSpriteEndPosition.x,
                                                                     "y",           m_closedSignSpriteEndPosition.y,
                                                                     "z",           m_closedSignSpriteEndPosition.z,
                                                                     "islocal",     true,
                                                                     "time",        0.5f,
                                                                     "easetype",    iTween.EaseType.spring));            
        }
        else
        {
            m_showingClosedSign = false;

            iTween.MoveTo(m_closedSignSprite.gameObject, iTween.Hash("x",           m_closedSignSpriteStartPosition.x,
                                                                     "y",           m_closedSignSpriteStartPosition.y,
                                                                     "z",           m_closedSignSpriteStartPosition.z,
                                                                     "islocal",     true,
                                                                     "time",        0.5f,
                                                                     "easetype",    iTween.EaseType.linear));
        }
    }

    /// <summary>
    /// Adds to the score.
    /// </summary>
    public void AddToScore(int value)
    {
        // Today's running total, returned by MoneyEarned to the results screen.
        m_money += value;

        m_moneyVariable.Text = Global.ToMoneyString(m_money);

        // The first tween pops the label to 1.25 over 0.15 s. The second, delayed by that same
        // 0.15 s, settles it back to 1 over 0.25 s.
        iTween.ScaleTo(m_moneyVariable.gameObject, iTween.Hash("x",        1.25f,
                                                               "y",        1.25f,
                                                               "z",        1.0f,
                                                               "time",     0.15f,
                                                               "easetype", iTween.EaseType.easeOutCubic));

        iTween.ScaleTo(m_moneyVariable.gameObject, iTween.Hash("x",      1.0f,
                                                               "y",      1.0f,
                                                               "z",      1.0f,
                                                               "time",   0.25f,
                                                               "delay",  0.15f, 
                                                               "easetype", iTween.EaseType.easeInCubic));
    }

    /// <summary>
    /// Adds the served customer.
    /// </summary>
    public void AddCustomerServed()
    {
        m_customersServed++;
    }

    /// <summary>
    /// Adds the excitement.
    /// </summary>
    public void AddToExcitement(int value, GameObject fromGameObject)
    {
        // Excitement is floored at the day's starting value: with previous 10, current 12 and
        // value -5, the sum 7 is raised back to 10.
        m_excitement += value;

        if (m_excitement < m_previousExcitement)
        {
            m_excitement = m_previousExcitement;
        }

        m_excitementProgressBar.SetValue(RankManager.GetExcitementProgress(m_excitement), 0, false);

        // Effects run only for gains, so fromGameObject is read only when value is positive. The
        // trail, the glint and the delayed glint sound all use the same 2.5 value.
        if (value > 0)
        {
            Vector3 badgePosition = m_excitementProgressBarBadge.transform.position;

            BaseGameScreen baseGameScreen = (BaseGameScreen)ScreenManager.Instance.CurrentScreen;
            baseGameScreen.AddParticleTrail(m_addExcitementTrailPrefab, fromGameObject.transform.position, badgePosition, transform, 2.5f);
            ParticleSystemManager.Instance.StartSystem(m_progressBarGlintPrefab, badgePosition, Quaternion.identity, transform, 2.5f, 1.0f, m_badgeRenderQueueValue - 1);
            AudioManager.Instance.Play(m_addStarAudioClip, transform);
            AudioManager.Instance.PlayDelayed(m_glintAudioClip, transform, 2.5f);
        }
    }

    /// <summary>
    /// Loses the life.
    /// </summary>
    public void LoseLife(GameObject fromGameObject)
    {
        // Does nothing once every life is gone.
        if (m_numLivesRemaining <= 0)
        {
            return;
        }

        m_numLivesRemaining--;

        // Picks the heart for the life just lost. With 3 hearts, the first loss leaves 2, giving 3
        // - 2 = 1 and so sprite 0; the third loss reaches sprite 2.
        int lifeSpriteIndex = m_lifeSprites.Length - m_numLivesRemaining;

        Vector3 heartPosition = m_lifeSprites[lifeSpriteIndex - 1].transform.position;

        BaseGameScreen baseGameScreen = (BaseGameScreen)ScreenManager.Instance.CurrentScreen;
        baseGameScreen.AddParticleTrail(m_loseLifeTrailPrefab, fromGameObject.transform.position, heartPosition, transform, 2.5f);

        // The heart is switched on after 2.5, the same value the trail from fromGameObject uses.
        baseGameScreen.SetActiveRecursivelyWithDelay(m_lifeSprites[lifeSpriteIndex - 1].gameObject,
                                                2.5f,
                                                true);
    }

    /// <summary>
    /// Gets the money earned.
    /// </summary>
    /// <value>
    /// The money earned.
    /// </value>
    public int MoneyEarned
    {
        get
        {
            return m_money;
        }
    }

    /// <summary>
    /// Gets or sets the excitement.
    /// </summary>
    /// <value>
    /// The excitement.
    /// </value>
    public int Excitement
    {
        get
        {
            return m_excitement;
        }
        // Setting Excitement bypasses AddToExcitement's floor and leaves the progress bar
        // unchanged.
        set
        {
            m_excitement = value;
        }
    }

    /// <summary>
    /// Gets or sets the previous excitement.
    /// </summary>
    /// <value>
    /// The previous excitement.
    /// </value>
    public int PreviousExcitement
    {
        get
        {
            return m_previousExcitement;
        }
        // InGameTallyScreen uses PreviousExcitement as the start value of its excitement fill.
        set
        {
            m_previousExcitement = value;
        }
    }

    /// <summary>
    /// Gets the customers served.
    /// </summary>
    /// <value>
    /// The customers served.
    /// </value>
    public int CustomersServed
    {
        get
        {
            return m_customersServed;
        }
    }

    /// <summary>
    /// Gets the num lives remaining.
    /// </summary>
    /// <value>
    /// The num lives remaining.
    /// </value>
    public int NumLivesRemaining 
    {
        get
        {
            return m_numLivesRemaining;
        }
    }
}
