using UnityEngine;

/// <summary>
/// <para> Controls the patience balloon for a customer. A balloon sprite with 5 levels of patience leftover, and 5 levels
/// of patience with ice that can be eaten up.
/// When patience runs out, a heart is lost. Can also gain or lose hearts, which changes the visible number of hearts
/// and the excitement. </para>
/// </summary>
public class PatienceController : Base
{
    public enum State
    {
        FadedOut,
        FadingIn,
        FadedIn,
        FadingOut,
    }

    public EffectGroup m_heartLoseEffectGroup;
    public EffectGroup m_heartGainEffectGroup;

    /// <summary>
    /// Beginner scales drain by 0, so patience never runs out and the warning stays hidden.
    /// </summary>
    public const float BEGINNER_TIME_MULTIPLIER = 0.0f;
    public const float CASUAL_TIME_MULTIPLIER = 1.0f;
    public const float EXPERT_TIME_MULTIPLIER = 1.55f;
    public const int MAX_HEARTS = 5;
    public const float WARNING_TIME = 10.0f;
    /// <summary>
    /// Heart count runs from 0 to MAX_HEARTS; frozen hearts are kept at or below it.
    /// </summary>
    private int m_numHeartsRemaining = MAX_HEARTS;
    private float m_patienceTimer = WARNING_TIME;
    private float m_patienceDuration = WARNING_TIME;

    // Private variables
    private Customer m_customer;
    private int m_numFrozenHeartsGiven = 0;
    private PackedSprite m_sprite;
    private State m_state;
    private float m_fadeT;
    private Color m_color;
    private Color m_startColor;
    private Color m_endColor;
    private int m_currentFrame;
    private bool m_showingWarning = false;
    private bool m_addedInitialExcitement = false;

	/// <summary>
	/// Sets colors, start frame and state.
	/// </summary>
	public override void Awake() {
		base.Awake();
		m_sprite = gameObject.GetComponent<PackedSprite>();
		m_color = m_startColor = new Color( 1.0f, 1.0f, 1.0f, 0.0f );
		m_endColor = new Color( 1.0f, 1.0f, 1.0f, 1.0f );
		m_currentFrame = -1;
		m_state = State.FadedOut;
		m_fadeT = 0f;
		m_color = m_startColor;
        m_showingWarning = false;
        m_addedInitialExcitement = false;
        m_numFrozenHeartsGiven = 0;
    }

    public override void OnDestroy() {
        base.OnDestroy();
        m_customer = null;
        m_sprite = null;
        m_heartLoseEffectGroup = null;
        m_heartGainEffectGroup = null;
    }

    public override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Returns the balloon to a hidden, faded-out state for reuse. Hearts and timers are not reset,
    /// so the caller must set them again.
    /// </summary>
    public void ObjectPoolReset()
    {
        m_currentFrame = -1;
        m_state = State.FadedOut;
        m_fadeT = 0f;
        m_color = m_startColor;
        m_showingWarning = false;
        m_addedInitialExcitement = false;
        m_numFrozenHeartsGiven = 0;
        gameObject.SetActiveRecursively(false);
    }

    /// <summary>
    /// Handles the fading in and out of the patience balloon as well as decrementing patience and showing the warning.
    /// </summary>
    public void Update()
    {
        float patienceUsedSlowers = 1.0f;
        Global.DifficultyType difficultyType = ProfileManager.Instance.CurrentPlayerProfile.Difficulty;

        // Fading in and out of the patience balloon.
        switch( m_state ) {
        case State.FadingIn:
            // A rate of 5 per second gives a fade of about 0.2 seconds.
            m_fadeT += Time.deltaTime * 5.0f;
            if( m_fadeT > 1.0f ) {
                m_fadeT = 1.0f;
            }
            m_color = Color.Lerp( m_startColor, m_endColor, m_fadeT );
            m_sprite.SetColor( m_color );
            if( m_fadeT >= 1.0f ) {
                m_state = State.FadedIn;
            }
            break;

        case State.FadingOut:
            m_fadeT -= Time.deltaTime * 5.0f;
            if( m_fadeT < 0.0f ) {
                m_fadeT = 0.0f;
            }
            m_color = Color.Lerp( m_startColor, m_endColor, m_fadeT );
            m_sprite.SetColor( m_color );
            if( m_fadeT <= 0.0f ) {
                gameObject.SetActiveRecursively( false );
                m_state = State.FadedOut;
            }
            break;
        }

        // Use up patience while the balloon is shown.
        int numIceHeartsGiven = m_numFrozenHeartsGiven;
        // Patience drains only while no window has focus, outside the career tutorial, once fully
        // faded in, and while hearts remain.
        if( !InterfaceManager.DoesWindowAlreadyHaveFocus &&
            Game.GameModeType != Global.GameModeType.CareerTutorial &&
            m_state == State.FadedIn && m_numHeartsRemaining > 0 ) {

            if( numIceHeartsGiven > 0 ) {
                // While we are eating our ice, the patience decreases at half speed.
                patienceUsedSlowers = 0.5f;
            }
            else {
                // While we are not eating ice, the patience decreases normally.
                patienceUsedSlowers = 1.0f;
            }

            switch (difficultyType) {
            case Global.DifficultyType.Beginner:
                patienceUsedSlowers *= BEGINNER_TIME_MULTIPLIER;
                break;
            default:
                patienceUsedSlowers *= CASUAL_TIME_MULTIPLIER;
                break;
            case Global.DifficultyType.Expert:
                patienceUsedSlowers *= EXPERT_TIME_MULTIPLIER;
                break;
            }

            // Timer out because we've run out of patience.
            m_patienceTimer -= Time.deltaTime * patienceUsedSlowers;
            // Losing a heart refills the timer, so a single heart is lost each time the timer runs
            // out.
            if( m_patienceTimer <= 0.0f ) {
                LoseHearts( 1 );
            }
        }

        // The sheet holds MAX_HEARTS+1 frames per ice count. Example: 3 hearts left with 1 ice
        // heart gives (5-3)+6*1 = frame 8.
        int frame = ( MAX_HEARTS - m_numHeartsRemaining ) + ( ( MAX_HEARTS + 1 ) * numIceHeartsGiven );
        if( frame != m_currentFrame ) {
            m_currentFrame = frame;
            m_sprite.PlayAnim( 0, m_currentFrame );
            m_sprite.PauseAnim();
        }

        // Display the warning balloon if running out of patience (less than 10 seconds remaining).
        if( m_showingWarning ) {
            // A zero drain rate, as on beginner, hides the warning even when the timer is low.
            if( ( m_patienceTimer > WARNING_TIME ) || ( patienceUsedSlowers <= 0.0f ) ) {
                m_customer.BalloonController.ShowWarning( false );
                m_customer.BalloonController.WarningSprite.transform.localScale = Vector3.one;
                transform.localScale = Vector3.one;
                m_showingWarning = false;
            }
        }
        else if( ( m_patienceTimer < WARNING_TIME ) && ( patienceUsedSlowers > 0.0f ) ) {
            m_customer.BalloonController.ShowWarning( true );
            m_showingWarning = true;
        }

        // If the warning balloon is showing.
        if( m_showingWarning ) {
            // The sine of the shared phase gives a value of 0 to 0.5, so all warning balloons
            // pulse together between scales 1.0 and 1.25.
            float warningScale = Mathf.Abs( Mathf.Sin( CharacterManager.WarningScalePhase * 3.1415927f ) * 0.5f );

            // Resize the warning balloon so it looks like it's shaking.
            float warningSprite = 1.0f + warningScale * 0.5f;
            m_customer.BalloonController.WarningSprite.transform.localScale = new Vector3( warningSprite, warningSprite, warningSprite );

            // Resize the patience balloon so it looks like it's shaking.
            float patienceSprite = 1.0f + warningScale * 0.5f;
            transform.localScale = new Vector3( patienceSprite, patienceSprite, patienceSprite );
        }
    }

    public bool LowPatienceWarning {
        // The threshold of 5 seconds is separate from, and stricter than, WARNING_TIME.
        get { return m_patienceTimer < 5.0f; }
    }

    /// <summary>
    /// No clamping; callers must pass a value from 0 to MAX_HEARTS.
    /// </summary>
    public void SetNumHeartsRemaining( int numHearts ) {
        m_numHeartsRemaining = numHearts;
    }

    public int HeartsRemaining {
        get { return m_numHeartsRemaining; }
    }

    public Customer Customer {
        get { return m_customer; }
        set { m_customer = value; }
    }

    public void SetPatienceDuration( float patienceDuration ) {
        // Sets both the duration and the current timer, so the countdown restarts at full.
        m_patienceTimer = m_patienceDuration = patienceDuration;
    }

    public void Show( Vector3 position ) {
        gameObject.SetActiveRecursively( true );
        // The z offset of 15 places the balloon relative to the given position.
        gameObject.transform.localPosition = position + new Vector3( 0.0f, 0.0f, 15.0f );
        m_state = State.FadingIn;
    }

    public void Hide() {
        if( m_state != State.FadedOut ) {
            m_state = State.FadingOut;
        }
    }

    /// <summary>
    /// Gains hearts up to the maximum, restores patience, plays the gain effect and adds excitement.
    /// </summary>
    public void GainHearts( int numToGain ) {
        // At full hearts nothing happens, so no effect plays and no excitement is added.
        if ( m_numHeartsRemaining >= MAX_HEARTS ) {
            return;
        }
        m_numHeartsRemaining += numToGain;
        if( m_numHeartsRemaining > MAX_HEARTS ) {
            m_numHeartsRemaining =  MAX_HEARTS;
        }
        if( m_numFrozenHeartsGiven > m_numHeartsRemaining ) {
            m_numFrozenHeartsGiven = m_numHeartsRemaining;
        }
        m_patienceTimer = m_patienceDuration;
        if( m_heartGainEffectGroup != null ) {
            ParticleSystemManager.Instance.Play( m_heartGainEffectGroup, new Vector3( 0.0f, 0.0f, 5.0f ), Quaternion.identity, m_customer.transform );
        }
        // Excitement grows by the requested amount even when clamping gained fewer hearts.
        // Example: 4 hearts plus a gain of 3 ends at 5 but adds 3.
        AddExcitement( numToGain );
    }
    /// <summary>
    /// Same as GainHearts without the effect or excitement.
    /// </summary>
    public void GainHeartsOnly( int numToGain ) {
        if ( m_numHeartsRemaining >= MAX_HEARTS ) {
            return;
        }
        m_numHeartsRemaining += numToGain;
        if( m_numHeartsRemaining > MAX_HEARTS ) {
            m_numHeartsRemaining =  MAX_HEARTS;
        }
        if( m_numFrozenHeartsGiven > m_numHeartsRemaining ) {
            m_numFrozenHeartsGiven = m_numHeartsRemaining;
        }
        m_patienceTimer = m_patienceDuration;
    }

    /// <summary>
    /// Loses hearts, eating one ice heart if any are left.
    /// </summary>
    public void LoseHearts( int numToLose ) {
        if( m_numHeartsRemaining <= 0 ) {
            return;
        }
        m_numHeartsRemaining -= numToLose;
        if( m_numHeartsRemaining < 0 ) {
            m_numHeartsRemaining = 0;
        }
        // One ice heart is eaten per call, whatever numToLose is.
        if( m_numFrozenHeartsGiven > 0 ) {
            m_numFrozenHeartsGiven--;
        }
        if( m_numFrozenHeartsGiven > m_numHeartsRemaining ) {
            m_numFrozenHeartsGiven = m_numHeartsRemaining;
        }
        m_patienceTimer = m_patienceDuration;
        if( m_heartLoseEffectGroup != null ) {
            ParticleSystemManager.Instance.Play( m_heartLoseEffectGroup, new Vector3( 0.0f, 0.0f, 5.0f ), Quaternion.identity, m_customer.transform );
        }
        // Excitement drops by the requested amount even when clamping removed fewer hearts.
        RemoveExcitement( numToLose );
    }

    public void ResetPatience() {
        m_patienceTimer = m_patienceDuration;
    }

    /// <summary>
    /// Repeat calls add nothing until ObjectPoolReset or Awake clears the flag.
    /// </summary>
    public void AddInitialExcitement() {
        if( m_addedInitialExcitement ) return;
        m_addedInitialExcitement = true;
        AddExcitement( m_numHeartsRemaining ); // only add initial excitement once - by setting this, calling again won't add excitement
    }

    public void AddExcitement( int value ) {
        // Assumes the current screen is an InGameScreen; on any other screen the cast throws.
        InGameRoot inGameRoot = ((InGameScreen)ScreenManager.Instance.CurrentScreen).InGameRoot;
        inGameRoot.m_inGameTopInterfaceBar.AddToExcitement( value, gameObject);
    }

    public void RemoveExcitement( int value ) {
        InGameRoot inGameRoot = ((InGameScreen)ScreenManager.Instance.CurrentScreen).InGameRoot;
        inGameRoot.m_inGameTopInterfaceBar.AddToExcitement( -value, gameObject);
    }

    /// <summary>
    /// Capped at the hearts remaining, so ice never exceeds the hearts it covers.
    /// </summary>
    public void AddFrozenHeart( int value ) {
        m_numFrozenHeartsGiven += value;
        if( m_numFrozenHeartsGiven > m_numHeartsRemaining ) {
            m_numFrozenHeartsGiven =  m_numHeartsRemaining;
        }
    }

    /// <summary>
    /// Removes all frozen hearts.
    /// </summary>
    public void RemoveAllFrozenHearts() {
        m_numFrozenHeartsGiven = 0;
    }
} // public class PatienceController
