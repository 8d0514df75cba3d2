/*
 * Runs a sightseeing minigame in which holding the mouse on a click area scrolls a panorama toward
 * a randomly chosen target. The round is won by staying near the target until its focus fills.
 * ShowMicroGame picks a target different from last round's and one of its start positions. While
 * Running, Update reads input and random jitter; in any state it smooths the scroll and the
 * pointer arrow, then fills focus while near the target. Full focus centres the target and calls
 * ConfirmButtonPressed, which records bird sightings for a trophy and closes with a Like result.
 */
using System;
using System.Xml.Serialization;

public class MicroGameSightSeeing : MicroGame
{
    /// <summary>
    /// A drag starts only when a mouse press picks this collider first.
    /// </summary>
    public UnityEngine.BoxCollider m_clickArea;
    public PackedSprite m_arrowSprite;
    public PackedSprite m_targetSprite;
    public PackedSprite m_findLocation;

    public UnityEngine.GameObject m_topMask;
    public UnityEngine.GameObject m_bottomMask;
    public UnityEngine.GameObject m_leftMask;
    public UnityEngine.GameObject m_rightMask;

    public UnityEngine.AudioClip m_scrollClickAudioClip;

    /// <summary>
    /// Created once and reused: ShowMicroGame makes one only while this is null, and WindowClosed
    /// does not return it to the pool.
    /// </summary>
    protected MicroGameSightSeeingPanorama m_panorama = null;

    /// <summary>
    /// For each axis, a countdown timer and the SmoothDamp state drifting its jitter toward a
    /// random goal.
    /// </summary>
    private float m_xJitterTimer;
    private float m_yJitterTimer;
    private float m_xJitterVelocity;
    private float m_yJitterVelocity;
    private float m_xJitter;
    private float m_yJitter;
    private float m_xDesiredJitter;
    private float m_yDesiredJitter;

    /// <summary>
    /// Dragging steers the desired position and the current position eases after it. Both are
    /// panorama positions, so viewing a point p means the panorama sits at -p.
    /// </summary>
    private UnityEngine.Vector3 m_scrollPosition;
    private UnityEngine.Vector3 m_scrollVelocity;
    private UnityEngine.Vector3 m_desiredScrollPosition;
    private UnityEngine.Vector3 m_desiredScrollVelocity;
    /// <summary>
    /// Scaled target position; the view is on target when the panorama's local position equals its
    /// negation.
    /// </summary>
    private UnityEngine.Vector3 m_findLocationPosition;

    /// <summary>
    /// Arrow angle in degrees, eased toward the target's direction.
    /// </summary>
    private float m_arrowAngle;
    private float m_arrowAngleVelocity;
    private float m_desiredArrowAngle;
    /// <summary>
    /// Records the last fade direction so a colour tween starts only when near and far switch.
    /// </summary>
    private bool m_isArrowVisible;

    private bool m_isDragging;

    /// <summary>
    /// Applied to the panorama, the masks and every authored target and start position.
    /// </summary>
    private float m_panoramaScale;

    /// <summary>
    /// Rises near the target and falls away from it, choosing the target sprite frame; reaching 1
    /// completes the round.
    /// </summary>
    private float m_focus;
    private int m_numTargetFrames;
    private int m_currentTargetFrame;
    /// <summary>
    /// Last round's target index, so consecutive rounds differ; -1 before the first round.
    /// </summary>
    private int m_previousRandTarget;
    private int m_currentRandTarget;

    /// <summary>
    /// Desired scroll position where the last scroll click played.
    /// </summary>
    private UnityEngine.Vector3 m_lastClickScrollPosition;

    /// <summary>
    /// Only Awake clears these, so sightings carry over between rounds of this instance until both
    /// are set.
    /// </summary>
    public bool m_seenBird1 = false;
    public bool m_seenBird2 = false;

    // Bigfoot!
    private float m_bigFootFocus = 0.0f;

    public override void Awake()
    {
        base.Awake();

        ProfileManager.PlayerProfile currentPlayerProfile = ProfileManager.Instance.CurrentPlayerProfile;

        // The tutorial stays active until the profile records this minigame's tutorial as seen.
        if (currentPlayerProfile.GetHasSeenTutorial(Global.TutorialType.MicroGameSightSeeing) == false)
        {
            m_tutorialActive = true;
        }

        m_panorama = null;
        m_confirmButton.SetInputDelegate(ButtonInputDelegate);

        // The masks get the same scale as the panorama so they line up with it.
        m_panoramaScale = 1.5f;
        m_topMask.transform.localScale = new UnityEngine.Vector3(m_panoramaScale, m_panoramaScale, 1.0f);
        m_bottomMask.transform.localScale = new UnityEngine.Vector3(m_panoramaScale, m_panoramaScale, 1.0f);
        m_leftMask.transform.localScale = new UnityEngine.Vector3(m_panoramaScale, m_panoramaScale, 1.0f);
        m_rightMask.transform.localScale = new UnityEngine.Vector3(m_panoramaScale, m_panoramaScale, 1.0f);

        m_currentTargetFrame = 0;
        m_targetSprite.PlayAnim(0, m_currentTargetFrame);
        m_targetSprite.PauseAnim();
        // Frame count of the target sprite's current animation; UpdateTarget spreads focus over
        // frames 0..count-1.
        m_numTargetFrames = m_targetSprite.GetCurAnim().GetFrameCount();
        m_previousRandTarget = -1;
        m_currentRandTarget = -1;

        // Bird stuff
        m_seenBird1 = false;
        m_seenBird2 = false;

    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        m_clickArea = null;
        m_arrowSprite = null;
        m_targetSprite = null;
        m_findLocation = null;

        m_topMask = null;
        m_bottomMask = null;
        m_leftMask = null;
        m_rightMask = null;

        m_scrollClickAudioClip = null;

        m_panorama = null;
    }

    public override void ShowMicroGame(Station station, Customer customer)
    {
        base.ShowMicroGame(station, customer);

        // The cast throws unless the current game mode is a GameModeDestinationSightSeeing, whose
        // panorama prefab is pooled here.
        GameModeDestinationSightSeeing gameMode = (GameModeDestinationSightSeeing)ScreenManager.Instance.CurrentScreen.GameMode;
        
        // Position and scale are reset every round, whether the panorama is new or reused.
        if (m_panorama == null && gameMode.m_panorama != null)
        {
            m_panorama = ObjectPoolManager.Instance.CreatePooled(gameMode.m_panorama.gameObject).GetComponent<MicroGameSightSeeingPanorama>();
            m_panorama.transform.parent = this.transform;
        }

        if (m_panorama != null)
        {
            m_panorama.transform.localScale = new UnityEngine.Vector3(m_panoramaScale, m_panoramaScale, 1.0f);
            m_panorama.transform.localPosition = UnityEngine.Vector3.zero;
        }

        m_confirmButton.gameObject.SetActiveRecursively(false);

        // All smoothing states and velocities are zeroed so no motion carries over from the last
        // round.
        m_xJitterTimer = 0.0f;
        m_yJitterTimer = 0.0f;
        m_xJitterVelocity = 0.0f;
        m_yJitterVelocity = 0.0f;
        m_xJitter = 0.0f;
        m_yJitter = 0.0f;
        m_xDesiredJitter = 0.0f;
        m_yDesiredJitter = 0.0f;

        m_desiredScrollPosition = UnityEngine.Vector3.zero;
        m_desiredScrollVelocity = UnityEngine.Vector3.zero;
        m_scrollPosition = UnityEngine.Vector3.zero;
        m_scrollVelocity = UnityEngine.Vector3.zero;

        m_arrowAngle = 0.0f;
        m_arrowAngleVelocity = 0.0f;
        m_desiredArrowAngle = 0.0f;

        m_isDragging = false;

        // Loop until we finally find a target that didn't show up last round.
        while (true)
        {
            // Random.Range with integer bounds excludes the upper bound, so every index of
            // m_targets can be drawn.
            m_currentRandTarget = UnityEngine.Random.Range(0, m_panorama.m_targets.Length);
            if (m_currentRandTarget != m_previousRandTarget)
            {
                break;
            }
        }

        m_previousRandTarget = m_currentRandTarget;

        // Authored positions are unscaled: a target at (100, 40) with scale 1.5 becomes (150, 60).
        m_findLocationPosition = m_panorama.m_targets[m_currentRandTarget].m_targetPosition * m_panoramaScale;

        int startPosition = UnityEngine.Random.Range(0, m_panorama.m_targets[m_currentRandTarget].m_startPositions.Length);
        // Setting both the current and desired scroll starts the view at this point without
        // easing.
        m_desiredScrollPosition = m_scrollPosition = m_panorama.m_targets[m_currentRandTarget].m_startPositions[startPosition] * m_panoramaScale;

        // Negated because the panorama moves opposite to the point being viewed.
        m_scrollPosition *= -1.0f;
        m_desiredScrollPosition *= -1.0f;
        // The click reference starts here so no click sounds at once.
        m_lastClickScrollPosition = m_desiredScrollPosition;

        // The arrow starts transparent and marked hidden; UpdateArrow fades it in while the view
        // is far from the target.
        m_arrowSprite.renderer.material.color = new UnityEngine.Color(0.5f, 0.5f, 0.5f, 0.0f);
        m_isArrowVisible = false;

        m_targetSprite.renderer.material.color = new UnityEngine.Color(0.5f, 0.5f, 0.5f, 1.0f);

        // Both focus values restart at zero each round.
        m_focus = 0.0f;

        m_bigFootFocus = 0.0f;
        

        m_currentTargetFrame = 0;
        m_targetSprite.PlayAnim(0, m_currentTargetFrame);
        m_targetSprite.PauseAnim();

        if (m_tutorialActive)
        {
            ShowTutorialWindow(m_tutorialInfoPanels[0]);
        }
        else
        {
            m_tutorialRoot.gameObject.SetActiveRecursively(false);
        }
    }

    private void ButtonInputDelegate(ref POINTER_INFO pointerInfo)
    {
        if (pointerInfo.evt == POINTER_INFO.INPUT_EVENT.TAP && pointerInfo.targetObj == m_confirmButton)
        {
            ConfirmButtonPressed();
        }
    }

    /// <summary>
    /// Input and jitter advance only while Running, but scrolling and the arrow keep easing in any
    /// state; the focus and completion checks in UpdateTarget run only while Running.
    /// </summary>
    public override void Update()
    {
        base.Update();

        if (m_state == State.Running)
        {
            UpdateInput();
            UpdateJitter();
        }

        UpdateScrolling();
        UpdateArrow();

        if (m_state == State.Running)
        {
            UpdateTarget();
        }
    }

	/// <summary>
	/// Called by a confirm tap or by UpdateTarget when a focus value fills.
	/// </summary>
	public void ConfirmButtonPressed()
	{
        m_confirmButton.gameObject.SetActiveRecursively(false);

        // Target indices 0 and 4 count as the two birds; each flag stays set once set.
        if (m_currentRandTarget == 0)
        {
            m_seenBird1 = true;
        }

        if (m_currentRandTarget == 4)
        {
            m_seenBird2 = true;
        }

        // Needs Location2, the GrandCanyon destination and both birds seen, and is skipped once
        // unlocked.
        if (Game.CurrentLocation == Global.LocationType.Location2 && Game.CurrentFlightDestination == Global.FlightDestinationType.GrandCanyon &&
            m_seenBird1 && m_seenBird2 && !TrophyManager.Instance.IsTrophyUnlocked(TrophyManager.TrophyType.Trophy14_Location02_BirdWatcher))
        {
            TrophyManager.Instance.UnlockTrophy(TrophyManager.TrophyType.Trophy14_Location02_BirdWatcher);
        }

        if (m_tutorialActive && m_tutorialRoot != null)
        {
            ProfileManager.PlayerProfile currentPlayerProfile = ProfileManager.Instance.CurrentPlayerProfile;
            currentPlayerProfile.SetHasSeenTutorial(Global.TutorialType.MicroGameSightSeeing,true);

            m_tutorialRoot.gameObject.SetActiveRecursively(false);
            m_tutorialActive = false;
        }

        // Set the final result for the microgame.
        m_finalResult = Customer.EmotionType.Like;

        // Close the microgame.
        CloseMicroGame();
	}

    public override void WindowClosed()
    {
        base.WindowClosed();
    }

    /// <summary>
    /// Each axis timer counts down by frame time. When it expires, it draws a new hold of 0.25..0.5
    /// s and a goal in -60..60. A 3 s smooth time makes the jitter creep toward each goal, which is
    /// usually replaced before it is reached.
    /// </summary>
    public void UpdateJitter()
    {
        m_xJitterTimer -= UnityEngine.Time.deltaTime;
        if (m_xJitterTimer <= 0.0f)
        {
            m_xJitterTimer = UnityEngine.Random.Range(0.25f, 0.5f);
            m_xDesiredJitter = UnityEngine.Random.Range(-60.0f, 60.0f);
        }

        m_yJitterTimer -= UnityEngine.Time.deltaTime;
        if (m_yJitterTimer <= 0.0f)
        {
            m_yJitterTimer = UnityEngine.Random.Range(0.25f, 0.5f);
            m_yDesiredJitter = UnityEngine.Random.Range(-60.0f, 60.0f);
        }

        m_xJitter = UnityEngine.Mathf.SmoothDamp(m_xJitter, m_xDesiredJitter, ref m_xJitterVelocity, 3.0f);
        m_yJitter = UnityEngine.Mathf.SmoothDamp(m_yJitter, m_yDesiredJitter, ref m_yJitterVelocity, 3.0f);
    }

    public void UpdateScrolling()
    {
        // Both the desired and the displayed positions are clamped to ±1275 in x and ±220 in y.
        float maxScrollX = 1275.0f;
        float maxScrollY = 220.0f;

        if (m_isDragging)
        {
            UnityEngine.Vector3 offset;
            offset = new UnityEngine.Vector3();
            // The offset is the mouse's distance from screen centre, negated. Holding right of
            // centre moves the panorama left, and the view pans right faster the farther the mouse
            // is from centre.
            offset.x = -(UnityEngine.Input.mousePosition.x - UnityEngine.Screen.width / 2);
            offset.y = -(UnityEngine.Input.mousePosition.y - UnityEngine.Screen.height / 2);

            UnityEngine.Vector2 panoramaPosition = new UnityEngine.Vector2(m_panorama.transform.localPosition.x, m_panorama.transform.localPosition.y);
            UnityEngine.Vector2 findTarget = new UnityEngine.Vector2(-m_findLocationPosition.x, -m_findLocationPosition.y);
            UnityEngine.Vector2 findTargetVector = findTarget - panoramaPosition;

            // Speed drops near the target: factor = 0.01 + distance/500, clamped to 1. It is full
            // from about 495 units, 0.21 at 100 units and 0.01 on target.
            float distance = findTargetVector.magnitude;
            // From 0.0f to 1.0f
            float scaleDamping = UnityEngine.Mathf.Clamp01(0.01f + distance / 500.0f);

            offset *= scaleDamping;

            // Chasing the current position plus the offset keeps the view moving as long as the
            // mouse is held off centre; smooth time 0.075 s.
            m_desiredScrollPosition.x = UnityEngine.Mathf.SmoothDamp(
                m_desiredScrollPosition.x,
                m_scrollPosition.x + offset.x,
                ref m_desiredScrollVelocity.x,
                0.075f);

            m_desiredScrollPosition.y = UnityEngine.Mathf.SmoothDamp(
                m_desiredScrollPosition.y,
                m_scrollPosition.y + offset.y,
                ref m_desiredScrollVelocity.y,
                0.075f);

            if (m_desiredScrollPosition.x < -maxScrollX)
            {
                m_desiredScrollPosition.x = -maxScrollX;
            }

            if (m_desiredScrollPosition.x > maxScrollX)
            {
                m_desiredScrollPosition.x = maxScrollX;
            }

            if (m_desiredScrollPosition.y < -maxScrollY)
            {
                m_desiredScrollPosition.y = -maxScrollY;
            }

            if (m_desiredScrollPosition.y > maxScrollY)
            {
                m_desiredScrollPosition.y = maxScrollY;
            }
        }

        // The current position eases after the desired one, so the view keeps settling after a
        // drag ends.
        m_scrollPosition.x = UnityEngine.Mathf.SmoothDamp(
            m_scrollPosition.x,
            m_desiredScrollPosition.x,
            ref m_scrollVelocity.x,
            0.075f);

        m_scrollPosition.y = UnityEngine.Mathf.SmoothDamp(
            m_scrollPosition.y,
            m_desiredScrollPosition.y,
            ref m_scrollVelocity.y,
            0.075f);

        // Jitter is added only to the displayed position, not to the scroll state, then clamped
        // again so it cannot go past the limits.
        UnityEngine.Vector3 currentScrollPosition = new UnityEngine.Vector3(
            m_scrollPosition.x + m_xJitter,
            m_scrollPosition.y + m_yJitter,
            0.0f);

        if (currentScrollPosition.x < -maxScrollX)
        {
            currentScrollPosition.x = -maxScrollX;
        }

        if (currentScrollPosition.x > maxScrollX)
        {
            currentScrollPosition.x = maxScrollX;
        }

        if (currentScrollPosition.y < -maxScrollY)
        {
            currentScrollPosition.y = -maxScrollY;
        }

        if (currentScrollPosition.y > maxScrollY)
        {
            currentScrollPosition.y = maxScrollY;
        }

        if (m_panorama != null)
        {
            m_panorama.transform.localPosition = currentScrollPosition;
        }

        // Draws the marker at the target's spot on the panorama: panorama position plus scaled
        // target position.
        m_findLocation.transform.localPosition = currentScrollPosition + m_findLocationPosition;

        // A click sounds each time the desired position has moved more than 100 units from the
        // last click point; comparing squared lengths avoids a square root.
        if (UnityEngine.Vector3.SqrMagnitude(m_desiredScrollPosition - m_lastClickScrollPosition) > 100.0f * 100.0f)
        {
            m_lastClickScrollPosition = m_desiredScrollPosition;
            AudioManager.Instance.Play(m_scrollClickAudioClip, this.transform);
        }
    }

    public void UpdateInput()
    {
        if (m_state == State.Running)
        {
            if (m_isDragging == false)
            {
                BaseGameScreen currentScreen = (BaseGameScreen)ScreenManager.Instance.CurrentScreen;

                // The press must not be over a UI control, and the first pick hit must be the
                // click area.
                if (UnityEngine.Input.GetMouseButtonDown(0))
                {
                    UnityEngine.RaycastHit[] hitArray = currentScreen.Pick(Game.Instance.GUICamera, UnityEngine.Input.mousePosition, 32768);

                    if (hitArray.Length > 0 && UIManager.instance.MouseOverUIControl == false &&
                        hitArray[0].transform.gameObject == m_clickArea.gameObject)
                    {
                        m_isDragging = true;
                    }
                }
            }
            else
            {
                // Dragging ends as soon as the left button is not held.
                if (UnityEngine.Input.GetMouseButton(0) == false)
                {
                    m_isDragging = false;
                }
            }
        }
    }

    public void UpdateArrow()
    {
        // This vector equals the negated on-screen marker position, and its length is the distance
        // from centring the target.
        UnityEngine.Vector2 panoramaPosition = new UnityEngine.Vector2(m_panorama.transform.localPosition.x, m_panorama.transform.localPosition.y);
        UnityEngine.Vector2 findTarget = new UnityEngine.Vector2(-m_findLocationPosition.x, -m_findLocationPosition.y);
        UnityEngine.Vector2 findTargetVector = findTarget - panoramaPosition;

        // Atan2(x, -y) makes the arrow point at the marker. A marker straight above gives the
        // vector (0, -d), angle 0, and the arrow at (0, 110). A marker to the right gives -90°,
        // placing the arrow at (110, 0).
        m_desiredArrowAngle = (UnityEngine.Mathf.Atan2(findTargetVector.x, -findTargetVector.y)) * 180.0f / UnityEngine.Mathf.PI;

        // SmoothDampAngle turns the shorter way, so crossing ±180 does not spin the arrow around.
        m_arrowAngle = UnityEngine.Mathf.SmoothDampAngle(m_arrowAngle, m_desiredArrowAngle, ref m_arrowAngleVelocity, 0.25f);
        UnityEngine.Quaternion rotation = UnityEngine.Quaternion.AngleAxis(m_arrowAngle, UnityEngine.Vector3.forward);
        UnityEngine.Vector3 arrowPosition = rotation * new UnityEngine.Vector3(0.0f, 110.0f, 0.0f);

        m_arrowSprite.transform.rotation = rotation;
        m_arrowSprite.transform.localPosition = arrowPosition;

        // Within 100 units the arrow fades out, otherwise it fades in, over 0.25 s; Stop cancels
        // any fade still running.
        float distance = findTargetVector.magnitude;
        if (distance < 100.0f)
        {
            if (m_isArrowVisible)
            {
                m_isArrowVisible = false;
                iTween.Stop(m_arrowSprite.gameObject);
                iTween.ColorTo(m_arrowSprite.gameObject, iTween.Hash(
                    "r", 0.5f,
                    "g", 0.5f,
                    "b", 0.5f,
                    "a", 0.0f,
                    "time", 0.25f));
            }
        }
        else
        {
            if (m_isArrowVisible == false)
            {
                m_isArrowVisible = true;
                iTween.Stop(m_arrowSprite.gameObject);
                iTween.ColorTo(m_arrowSprite.gameObject, iTween.Hash(
                    "r", 0.5f,
                    "g", 0.5f,
                    "b", 0.5f,
                    "a", 1.0f,
                    "time", 0.25f));
            }
        }
    }

    public void UpdateTarget()
    {
        UnityEngine.Vector2 panoramaPosition = new UnityEngine.Vector2(m_panorama.transform.localPosition.x, m_panorama.transform.localPosition.y);
        UnityEngine.Vector2 findTarget = new UnityEngine.Vector2(-m_findLocationPosition.x, -m_findLocationPosition.y);
        UnityEngine.Vector2 findTargetVector = findTarget - panoramaPosition;

        float distance = findTargetVector.magnitude;

        // Focus rises 20 per second within 100 units, filling in 0.05 s, and drains 0.2 per second
        // outside, emptying in 5 s.
        if (distance < 100.0f)
        {
            m_focus += 20.0f * UnityEngine.Time.deltaTime;

            if (m_focus > 1.0f)
            {
                m_focus = 1.0f;
            }
        }
        else
        {
            m_focus -= 0.2f * UnityEngine.Time.deltaTime;

            if (m_focus < 0.0f)
            {
                m_focus = 0.0f;
            }
        }

        // With 5 frames, focus 0.6 gives (int)(4*0.6) = 2; full focus gives the last index 4.
        int currentFrame = (int)((m_numTargetFrames - 1) * m_focus);

        if (currentFrame > m_numTargetFrames - 1)
        {
            currentFrame = m_numTargetFrames - 1;
        }

        if (currentFrame != m_currentTargetFrame)
        {
            m_currentTargetFrame = currentFrame;
            m_targetSprite.PlayAnim(0, m_currentTargetFrame);
            m_targetSprite.PauseAnim();
        }

        // At full focus, dragging stops and the desired scroll centres the target so the view
        // settles there; then the round completes.
        if (m_focus >= 1.0f)
        {
            m_isDragging = false;
            m_desiredScrollPosition.x = -m_findLocationPosition.x;
            m_desiredScrollPosition.y = -m_findLocationPosition.y;
            ConfirmButtonPressed();
        }

        // A second spot, checked only at Location3 with the RockyMountains destination and only
        // until its trophy is unlocked. Its fixed panorama position is compared as is, without the
        // scale or negation used for targets.
        if (Game.CurrentLocation == Global.LocationType.Location3 && Game.CurrentFlightDestination == Global.FlightDestinationType.RockyMountains &&
            !TrophyManager.Instance.IsTrophyUnlocked(TrophyManager.TrophyType.Trophy24_Location03_Bigfoot))
        {
            UnityEngine.Vector2 BigfootPosition = new UnityEngine.Vector2 (600,190);
            findTargetVector = BigfootPosition - panoramaPosition;

            distance = findTargetVector.magnitude;

            if (distance < 100.0f)
            {
                // Fills at a third per second, so it needs about 3 s within 100 units; it drains
                // at 0.2 per second.
                m_bigFootFocus += 0.33333334f * UnityEngine.Time.deltaTime;

                if (m_bigFootFocus > 1.0f)
                {
                    m_bigFootFocus = 1.0f;
                }
            }
            else
            {
                m_bigFootFocus -= 0.2f * UnityEngine.Time.deltaTime;

                if (m_bigFootFocus < 0.0f)
                {
                    m_bigFootFocus = 0.0f;
                }
            }


            // Reaching the spot unlocks the trophy and also completes the round through
            // ConfirmButtonPressed.
            if (m_bigFootFocus >= 1.0f)
            {
                m_isDragging = false;
                m_desiredScrollPosition.x = BigfootPosition.x;
                m_desiredScrollPosition.y = BigfootPosition.y;
                TrophyManager.Instance.UnlockTrophy(TrophyManager.TrophyType.Trophy24_Location03_Bigfoot);
                ConfirmButtonPressed();
            }
        }
    }
} // MicroGameSightSeeing
