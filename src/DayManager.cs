/*
 * Runs a per-day countdown and, optionally, drives the scene's ambient light from three colour
 * curves. A lazily created singleton holds the state: Awake turns the inspector minutes and
 * seconds into a total, Update subtracts frame time while the countdown is enabled and keeps a
 * remaining-time factor in 0..1, and the light fade advances only while counting, over twice the
 * day length. Static properties expose enabling, end-of-day and the factor.
 */
using UnityEngine;

public class DayManager : Base {
    
    private static DayManager m_instance = null;
    /// <summary>
    /// Finds an existing DayManager in the scene, or creates a GameObject carrying one if none
    /// exists.
    /// </summary>
    public static DayManager Instance {
        get {
            if (m_instance == null) {
                m_instance = FindObjectOfType(typeof(DayManager)) as DayManager;
                if (m_instance == null) {
                    GameObject singletonGameObject = new GameObject("DayManager");
                    m_instance = singletonGameObject.AddComponent<DayManager>();
                }
            }
            return m_instance;
        }
    }
    
    void OnApplicationQuit() {
        m_instance = null;
    }        
    
    public AnimationCurve m_ambientLightR;
    public AnimationCurve m_ambientLightG;
    public AnimationCurve m_ambientLightB;
    public bool m_animateAmbientLight;
    
    public float m_minutes;
    public float m_seconds;
    /// <summary>
    /// Starts at 1 so the division in Update is defined before Awake sets the real total.
    /// </summary>
    private float m_totalTimeInSeconds = 1.0f; //Set the value to 1.0 so we don't divide by zero.
    private float m_timeRemainingInSeconds = 1.0f;
    private float m_timeRemainingFactor = 1.0f;
    
    private bool m_clockCountdownEnabled = false;
    
    // Ambient Light related
    private Color m_ambientLight;
    private float m_ambientLightFadeTotalTimeInSeconds;
    private float m_ambientLightFadeTime = 0.0f;
    
    public DayManager() {
        
    }
    
    public override void Awake() {
        
        base.Awake();
        
        m_ambientLight = Color.white;
        
        m_clockCountdownEnabled = false;
        // Example: m_minutes = 2 and m_seconds = 30 give 150 s, so the light fade spans 300 s.
        m_timeRemainingInSeconds = m_totalTimeInSeconds = (m_minutes * 60.0f ) + m_seconds;
        m_ambientLightFadeTotalTimeInSeconds = m_totalTimeInSeconds * 2.0f;
    }
        
    public override void OnDestroy() {
        base.OnDestroy();
        
        m_ambientLightR = null;    
        m_ambientLightG = null;    
        m_ambientLightB = null;    
     
		m_instance = null;
    }
    
    public void Update() {
                
        if (m_clockCountdownEnabled) {
            m_timeRemainingInSeconds -= Time.deltaTime;
            if (m_timeRemainingInSeconds < 0.0f) {
                m_timeRemainingInSeconds = 0.0f;
            }
            // Example: 75 s left of 150 gives 0.5; the clamps keep the factor within 0..1.
            m_timeRemainingFactor =  m_timeRemainingInSeconds / m_totalTimeInSeconds;
            if (m_timeRemainingFactor < 0.0f) {
                m_timeRemainingFactor = 0.0f;
            }
            if (m_timeRemainingFactor > 1.0f) {
                m_timeRemainingFactor = 1.0f;
            }
        }
                        
        /*
         *  AMBIENT LIGHT
         */        
        if (m_animateAmbientLight) {
            
            // The light fade only advances while the countdown runs, so pausing the clock freezes
            // the lighting too.
            if (m_clockCountdownEnabled) {
                m_ambientLightFadeTime += Time.deltaTime;
            }
            
            // Because the fade spans twice the day, the curves are evaluated only up to about 0.5
            // by the time the clock reaches zero.
            float percentage = Mathf.Clamp01(m_ambientLightFadeTime / m_ambientLightFadeTotalTimeInSeconds);
            
            // All three curves must be assigned whenever m_animateAmbientLight is set; each
            // channel is clamped to 0..1.
            m_ambientLight.r = Mathf.Clamp01(m_ambientLightR.Evaluate(percentage));    
            m_ambientLight.g = Mathf.Clamp01(m_ambientLightG.Evaluate(percentage));    
            m_ambientLight.b = Mathf.Clamp01(m_ambientLightB.Evaluate(percentage));    
     
		    RenderSettings.ambientLight = m_ambientLight;
        }    
    }
    
    public static bool ClockCountdownEnabled {
        get {
            return Instance.m_clockCountdownEnabled;
        }
        set {
            Instance.m_clockCountdownEnabled = value;
        }
    }
    
    /// <summary>
    /// Becomes true once the countdown has been clamped to zero.
    /// </summary>
    public static bool EndOfDay {
        get {
            return (Instance.m_timeRemainingInSeconds <= 0.0f);
        }
    }
    
    public static float TimeRemainingFactor {
        get {
            return Instance.m_timeRemainingFactor;
        }
    }   
   
}
