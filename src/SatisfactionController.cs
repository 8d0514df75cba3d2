/*
 * Drives one satisfaction meter: a fill sprite whose height and UVs follow a value kept between 0
 * and 1, shown and hidden by a small fade state machine. Each Update first advances any fade,
 * then, while automatic filling is on, decides from the owner (a Customer, or a Station's customer
 * occupants) whether the meter fills or drains and moves the value by frame time, with draining
 * scaled by difficulty. It then retints the heart when filling and draining switch, resizes the
 * fill, and shows, pulses or clears warning balloons on the relevant customers while a draining
 * value is low. Show and Hide only set the fade state; Update carries out the fade.
 */
using UnityEngine;

public class SatisfactionController : Base
{
    /// <summary>
    /// Beginner's multiplier of 0 stops draining entirely; Expert drains faster, so a 60 second
    /// drain empties in about 38.7 seconds.
    /// </summary>
    public const float BEGINNER_TIME_MULTIPLIER = 0.0f;
    public const float CASUAL_TIME_MULTIPLIER = 1.0f;
    public const float EXPERT_TIME_MULTIPLIER = 1.55f;

    /// <summary>
    /// Show moves to FadingIn, which becomes FadedIn at full opacity; Hide moves to FadingOut,
    /// which becomes FadedOut and deactivates the object.
    /// </summary>
    public enum State
    {
        FadedOut,
        FadingIn,
        FadedIn,
        FadingOut,
    }

    /// <summary>
    /// Recomputed every frame while automatic filling is on; otherwise only the SatisfactionState
    /// setter changes it.
    /// </summary>
    public enum SatisfactionStateType
    {
        FillingUp,
        Draining,
    }

    public Transform    m_foregroundObject;
    public Transform    m_backgroundObject;
    public EffectGroup  m_satisfactionGainEffectGroup;

    /// <summary>
    /// Only Customer and Station owners affect the fill decision and the warnings; any other owner
    /// leaves the meter filling.
    /// </summary>
    private Object             m_owner;

    private PackedSprite        m_sprite;
    private PackedSprite        m_foregroundSprite;
    private PackedSprite        m_backgroundSprite;

    private State               m_state;
    private SatisfactionStateType  m_satisfactionState;
    private SatisfactionStateType  m_previousSatisfactionState;
    /// <summary>
    /// Fade progress from 0 to 1 shared by fading in and out, so reversing mid-fade continues from
    /// the current opacity.
    /// </summary>
    private float               m_fadeT;
    
    private Color               m_color;
    private Color               m_startColor;
    private Color               m_endColor;

    private Color               m_heartColor;
    private Color               m_heartStartColor;
    private Color               m_heartEndColor;
    private float               m_satisfaction;

    /// <summary>
    /// Full-frame UVs captured in Awake; each frame the fill rect's height is scaled down from
    /// this.
    /// </summary>
    private Rect                m_defaultUVRect;
    private Rect                m_fillUVRect;
    private Vector3             m_fillOffset;

    /// <summary>
    /// Fill size at full satisfaction, set to 40 by 34 in Awake.
    /// </summary>
    private float               m_fillWidthInPixels;
    private float               m_fillHeightInPixels;

    /// <summary>
    /// Latch so ShowWarning is called only when the warning condition starts or stops holding.
    /// </summary>
    private bool                m_showingWarning;
    /// <summary>
    /// At a multiplier of 1 the meter fills from empty to full in 40 seconds and drains from full
    /// to empty in 60.
    /// </summary>
    private float               m_fillDurationInSeconds                     = 40f;
    private float               m_drainDurationInSeconds                    = 60f;
    private bool                m_fillAutomaticallyBasedOnDesiredService    = true;

    public override void Awake()
    {
        base.Awake();

        // Requires a PackedSprite on this object and on both assigned foreground and background
        // objects.
        m_sprite                    = gameObject.GetComponent<PackedSprite>();
        m_foregroundSprite          = m_foregroundObject.gameObject.GetComponent<PackedSprite>();
        m_backgroundSprite          = m_backgroundObject.gameObject.GetComponent<PackedSprite>();

        m_defaultUVRect             = m_sprite.DefaultFrame.uvs;        
        m_fillUVRect                = m_defaultUVRect;

        m_fillOffset                = Vector3.zero;
        m_fillWidthInPixels         = 40f;
        m_fillHeightInPixels        = 34f;

        m_satisfaction              = 0.0f;
        m_showingWarning            = false;

        // Start and end colours differ only in alpha, so fading changes opacity and leaves tint
        // alone.
        m_color                     = m_startColor  = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        m_endColor                  = new Color(1.0f, 1.0f, 1.0f, 1.0f);

        m_heartColor                = m_heartStartColor     = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        m_heartEndColor             = new Color(1.0f, 1.0f, 1.0f, 1.0f);

        m_state                     = State.FadedOut;

        m_fadeT                     = 0.0f;
        m_color                     = m_startColor;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        m_foregroundObject          = null;
        m_backgroundObject          = null;
        m_satisfactionGainEffectGroup = null;
        m_owner                     = null;
        m_sprite                    = null;
        m_foregroundSprite          = null;
        m_backgroundSprite          = null;
    }

    // Use this for initialization
    public override void Start()
    {
        base.Start();
    }

    public void ObjectPoolReset()
    {
        // Restores a white heart, faded-out and filling state, then deactivates the object;
        // satisfaction value, owner and durations keep whatever they held.
        m_heartStartColor.r = m_heartEndColor.r = 1.0f;
        m_heartStartColor.g = m_heartEndColor.g = 1.0f;
        m_heartStartColor.b = m_heartEndColor.b = 1.0f;

        m_state             = State.FadedOut;
        m_satisfactionState = SatisfactionStateType.FillingUp;
        m_previousSatisfactionState = SatisfactionStateType.FillingUp;
        m_fadeT             = 0.0f;

        m_color             = m_startColor;
        m_heartColor        = m_heartStartColor;
        m_showingWarning    = false;

        m_sprite.SetColor(m_heartColor);
        m_foregroundSprite.SetColor(m_color);
        m_backgroundSprite.SetColor(m_color);

        gameObject.SetActiveRecursively(false);
    }

    // Update is called once per frame
    public void Update()
    {
        float satisfactionTimeMultiplier            = 1.0f;
        // Difficulty is read from the current profile every frame, so a change takes effect
        // immediately.
        Global.DifficultyType currentDifficulty     = ProfileManager.Instance.CurrentPlayerProfile.Difficulty;

        switch (m_state)
        {
            case State.FadingIn:
                // A rate of 5 per second makes a full fade take 0.2 seconds; the clamp keeps the
                // lerp within its endpoints.
                m_fadeT += Time.deltaTime * 5.0f;
                if (m_fadeT > 1.0f)
                {
                    m_fadeT = 1.0f;
                }

                m_heartColor    = Color.Lerp(m_heartStartColor, m_heartEndColor, m_fadeT);
                m_color         = Color.Lerp(m_startColor, m_endColor, m_fadeT);

                m_sprite.SetColor(m_heartColor);
                m_foregroundSprite.SetColor(m_color);
                m_backgroundSprite.SetColor(m_color);

                // The state switches only after the colours for full opacity have been applied on
                // this frame.
                if (m_fadeT >= 1.0f)
                {
                    m_state         = State.FadedIn;
                }
                
                break;
            case State.FadingOut:
                m_fadeT -= Time.deltaTime * 5.0f;
                if (m_fadeT < 0.0f)
                {
                    m_fadeT = 0.0f;
                }

                m_heartColor    = Color.Lerp(m_heartStartColor, m_heartEndColor, m_fadeT);
                m_color         = Color.Lerp(m_startColor, m_endColor, m_fadeT);

                m_sprite.SetColor(m_heartColor);
                m_foregroundSprite.SetColor(m_color);
                m_backgroundSprite.SetColor(m_color);

                if (m_fadeT <= 0.0f)
                {
                    // An inactive object no longer gets Update calls, so the meter sleeps until
                    // Show reactivates it.
                    gameObject.SetActiveRecursively(false);
                    m_state = State.FadedOut;
                }

                break;
        }

        if (m_fillAutomaticallyBasedOnDesiredService == true)
        {
            // Defaults to filling each frame; a single customer wanting a service, the owner or
            // any Station occupant, switches it to draining.
            m_satisfactionState = SatisfactionStateType.FillingUp;
            if (m_owner is Customer)
            {
                Customer customer = (Customer)m_owner;
                if (customer.DesiredService != ServicesManager.ServiceType.None)
                {
                    m_satisfactionState = SatisfactionStateType.Draining;
                }
            }
            else if (m_owner is Station)
            {
                Station station = (Station)m_owner;
                System.Collections.Generic.List<Character> occupants = station.CustomerOccupants;
                foreach (Character character in occupants)
                {
                    // Every Station occupant is cast to Customer.
                    if (((Customer)character).DesiredService != ServicesManager.ServiceType.None)
                    {
                        m_satisfactionState = SatisfactionStateType.Draining;
                        break;
                    }
                }
            }

            // Filling and draining pause while a window has focus.
            if (InterfaceManager.DoesWindowAlreadyHaveFocus == false)
            {
                // Case order does not matter here; every difficulty other than Beginner and Expert
                // uses the casual multiplier.
                switch (currentDifficulty)
                {
                    case Global.DifficultyType.Beginner:
                        satisfactionTimeMultiplier *= BEGINNER_TIME_MULTIPLIER;
                        break; 
                    default:
                        satisfactionTimeMultiplier *= CASUAL_TIME_MULTIPLIER;
                        break;
                    case Global.DifficultyType.Expert:
                        satisfactionTimeMultiplier *= EXPERT_TIME_MULTIPLIER;
                        break;
                }                

                // The value only moves once fully faded in, so it holds still while hidden or
                // fading.
                if (m_state == State.FadedIn)
                {
                    if (m_satisfactionState == SatisfactionStateType.FillingUp)
                    {
                        // A zero duration skips the division and leaves the value still in that
                        // direction.
                        if (m_fillDurationInSeconds != 0.0f)
                        {
                            // Filling ignores difficulty: at 60 frames per second and 40 seconds,
                            // each frame adds 1/2400.
                            Satisfaction += (1.0f / m_fillDurationInSeconds) * Time.deltaTime;
                        }
                    }
                    else
                    {
                        if (m_drainDurationInSeconds != 0.0f)
                        {
                            // Draining uses the difficulty multiplier: on Expert with 60 seconds,
                            // each frame at 60 fps removes 1.55/3600.
                            Satisfaction -= (1.0f / m_drainDurationInSeconds) * (Time.deltaTime * satisfactionTimeMultiplier);
                        }
                    }
                }
            }
        }

        // Change color to match new state
        if (m_satisfactionState != m_previousSatisfactionState)
        {
            // The start and end tints are set equal, so the fade lerp still only varies alpha;
            // draining gives the heart a green tint of 0.5, 1, 0.5.
            if (m_satisfactionState == SatisfactionStateType.FillingUp)
            {
                m_heartStartColor.r = m_heartEndColor.r = 1.0f;
                m_heartStartColor.g = m_heartEndColor.g = 1.0f;
                m_heartStartColor.b = m_heartEndColor.b = 1.0f;

                m_heartColor = Color.Lerp(m_heartStartColor, m_heartEndColor, m_fadeT);
                m_sprite.SetColor(m_heartColor);
            }
            else
            {
                m_heartStartColor.r = m_heartEndColor.r = 0.5f;
                m_heartStartColor.g = m_heartEndColor.g = 1.0f;
                m_heartStartColor.b = m_heartEndColor.b = 0.5f;

                m_heartColor = Color.Lerp(m_heartStartColor, m_heartEndColor, m_fadeT);
                m_sprite.SetColor(m_heartColor);
            }
        }

        // Example: satisfaction 0.5 gives height 17 and an offset of -(34-17)/2 = -8.5, moving the
        // fill down by half the height it lost.
        float heightToUse       = m_fillHeightInPixels * m_satisfaction;
        m_sprite.SetSize(m_fillWidthInPixels, heightToUse);
        m_fillOffset.y          = -((m_fillHeightInPixels - heightToUse) / 2.0f);
        m_sprite.SetOffset(m_fillOffset);

        // UV height shrinks in proportion to the size, so the texture is cropped rather than
        // squashed.
        m_fillUVRect.height     = m_defaultUVRect.height * m_satisfaction;
        m_sprite.SetUVs(m_fillUVRect);
        
        // Saved for next frame's comparison that decides whether to retint the heart.
        m_previousSatisfactionState = m_satisfactionState;

        // Show Warning
        if (m_showingWarning == false)
        {
            // Warning shows at or below 0.2 while draining, never on Beginner, where nothing
            // drains.
            if ((m_satisfactionState == SatisfactionStateType.Draining) && (m_satisfaction <= 0.2f) && (currentDifficulty != Global.DifficultyType.Beginner))
            {
                // Raises the warning on the owning customer, or on every customer occupying the
                // owning station.
                if (m_owner is Customer)
                {
                    Customer customer   = (Customer)m_owner;
                    customer.BalloonController.ShowWarning(true);
                }
                else if (m_owner is Station)
                {
                    Station station = (Station)m_owner;
                    System.Collections.Generic.List<Character> occupants = station.CustomerOccupants;
                    foreach (Character character in occupants)
                    {
                        Customer customer = (Customer)character;
                        customer.BalloonController.ShowWarning(true);
                    }
                }

                m_showingWarning    = true;
            }
        }
        else
        {
            // Clears once any part of the condition fails: filling resumes, the value rises above
            // 0.2, or difficulty becomes Beginner.
            if (((m_satisfactionState == SatisfactionStateType.Draining) && (m_satisfaction <= 0.2f) && (currentDifficulty != Global.DifficultyType.Beginner)) == false)
            {
                if (m_owner is Customer)
                {
                    Customer customer = (Customer)m_owner;
                    customer.BalloonController.ShowWarning(false);
                    // Resets the scale because the pulse below may have left the warning enlarged.
                    customer.BalloonController.WarningSprite.transform.localScale     = Vector3.one;
                }
                else if (m_owner is Station)
                {
                    Station station = (Station)m_owner;
                    System.Collections.Generic.List<Character> occupants = station.CustomerOccupants;
                    foreach (Character character in occupants)
                    {
                        Customer customer = (Customer)character;
                        customer.BalloonController.ShowWarning(false);
                        customer.BalloonController.WarningSprite.transform.localScale     = Vector3.one;
                    }
                }

                m_showingWarning = false;
            }
        }

        if (m_showingWarning == true)
        {
            // The phase is read from CharacterManager, so all warnings pulse together;
            // warningScale stays within 0 to 0.5.
            float warningScale = (Mathf.Abs(Mathf.Sin(CharacterManager.WarningScalePhase * Mathf.PI) * 0.5f));
            // Scale runs from 1 to 1.25; a phase of 0.5 gives warningScale 0.5 and scale 1.25.
            float adjustedScale = 1.0f + (warningScale * 0.5f);
            if (m_owner is Customer)
            {
                Customer customer = (Customer)m_owner;
                customer.BalloonController.WarningSprite.transform.localScale = new Vector3(adjustedScale, adjustedScale, adjustedScale);
            }
            else if (m_owner is Station)
            {
                Station station = (Station)m_owner;
                System.Collections.Generic.List<Character> occupants = station.CustomerOccupants;
                foreach (Character character in occupants)
                {
                    Customer customer = (Customer)character;
                    customer.BalloonController.WarningSprite.transform.localScale = new Vector3(adjustedScale, adjustedScale, adjustedScale);
                }
            }
        }
    }

    public void Show()
    {
        // Activates immediately and starts fading in from the current fade progress.
        gameObject.SetActiveRecursively(true);
        m_state = State.FadingIn;
    }

    public void Hide()
    {
        // Fade out if we're not faded out already
        if (m_state != State.FadedOut)
        {
            // Hiding an already faded-out meter leaves it alone rather than restarting a fade.
            m_state = State.FadingOut;
        }
    }

    /// <summary>
    /// Leaves this meter's value alone; it passes the count to the top bar, which requires the
    /// current screen to be a DestinationScreen.
    /// </summary>
    public void GainSatisfaction(int numToGain, Customer customer)
    {
        ((DestinationScreen)ScreenManager.Instance.CurrentScreen).DestinationRoot.m_destinationTopInterfaceBar.AddToSatisfaction(numToGain, customer.gameObject);

        if (m_satisfactionGainEffectGroup != null)
        {
            // Plays the gain effect at a local offset of 5 on z, parented to the customer's
            // transform.
            ParticleSystemManager.Instance.Play(m_satisfactionGainEffectGroup, new Vector3(0.0f, 0.0f, 5.0f), Quaternion.identity, customer.transform);
        }
    }

    public Object Owner
    {
        get { return m_owner; }
        set { m_owner = value; }
    }

    public void SetSatisfaction(float satisfaction)
    {
        // Clamps to 0 to 1, like the Satisfaction setter: 1.3 becomes 1 and -0.2 becomes 0.
        m_satisfaction      = satisfaction;
        if (m_satisfaction < 0.0f)
        {
            m_satisfaction  = 0.0f;
        }
        if (m_satisfaction > 1.0f)
        {
            m_satisfaction  = 1.0f;
        }
    }

    public float Satisfaction
    {
        get { return m_satisfaction; }
        set
        {
            m_satisfaction = value;
            if (m_satisfaction < 0.0f)
            {
                m_satisfaction = 0.0f;
            }
            if (m_satisfaction > 1.0f)
            {
                m_satisfaction = 1.0f;
            }
        }
    }

    /// <summary>
    /// Setting 0 stops automatic filling; DrainDuration works the same way for draining.
    /// </summary>
    public float FillDuration
    {
        get { return m_fillDurationInSeconds; }
        set { m_fillDurationInSeconds = value; }
    }

    public float DrainDuration
    {
        get { return m_drainDurationInSeconds; }
        set { m_drainDurationInSeconds = value; }
    }

    /// <summary>
    /// When false, Update changes neither the state nor the value, so callers drive
    /// SatisfactionState and Satisfaction themselves.
    /// </summary>
    public bool FillAutomaticallyBasedOnDesiredService
    {
        get { return m_fillAutomaticallyBasedOnDesiredService; }
        set { m_fillAutomaticallyBasedOnDesiredService = value; }
    }

    public SatisfactionStateType SatisfactionState
    {
        get { return m_satisfactionState; }
        set { m_satisfactionState = value; }
    }
}
