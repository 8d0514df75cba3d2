/*
 * Keeps one persistent Game object holding global state: the current location, destination, story
 * and mode values, the pause counters, an unscaled frame delta and the screen resolution. Start
 * requests a 1024x768 window. Update then steps through a boot sequence that waits for windowed
 * mode, applies the profile's resolution and loads the splash screen. After boot, each Update
 * turns the pause counters into real pausing of time, animation pumps and audio.
 */
using UnityEngine;

public class Game : Base
{
    private enum RunState
    {
        ChangeToWindowedMode,
        DetermineDesktopResolution,
        ChooseBestResolution,
        Running,
    }
    
    // Instance
    private static Game m_instance = null;
    /// <summary>
    /// On first use this looks up an existing Game in the scene, and creates one on a new object if
    /// none is found. Any static accessor below can therefore create a Game as a side effect.
    /// </summary>
    public static Game Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = FindObjectOfType(typeof(Game)) as Game;
                
                if (m_instance == null)
                {
                    GameObject go = new GameObject("Game");
                    m_instance = go.AddComponent<Game>();
                }
            }
            
            return m_instance;
        }
    }

    private void OnApplicationQuit()
    {
        m_instance = null;
    }

    // Common components
    public Camera m_gameCamera;
    public Camera m_guiCamera;
    /// <summary>
    /// Awake creates this camera with depth -1000, so it renders before the other cameras, and with
    /// cullingMask 0, so it draws no objects. Only its clear of the full viewport remains.
    /// </summary>
    private Camera m_backgroundCamera;
    
    private Global.LocationType     m_currentLocation;
    private Global.DestinationType  m_currentDestination;
    private Global.FlightDestinationType m_currentFlightDestination;
    private Global.GameModeType     m_gameModeType;
    private Global.StoryType        m_currentStoryType;

    // Variables never set to null after OnDestroy()
    private int     m_isGamePausedStack;
    /// <summary>
    /// Written only by UpdateRunStateRunning. It records whether pausing is already applied, so
    /// timeScale and the animation pumps change once per transition rather than every frame.
    /// </summary>
    private bool    m_isGamePaused;

    private int     m_isAudioPausedStack;
    private bool    m_isAudioPaused;

    private AspectUtility m_aspectUtility;

    /// <summary>
    /// Real-time clock values, unaffected by Time.timeScale, so RealDeltaTime keeps advancing while
    /// the game is paused.
    /// </summary>
    private float   m_lastRealTime;
    private float   m_deltaTime;
    
    private bool    m_loadedTutorialFromHowToPlay;

    private Resolution m_desktopResolution;
    
    public override void Awake()
    {
        base.Awake();
        
        m_desktopResolution = UnityEngine.Screen.currentResolution;
        Debug.Log("Desktop resolution: (" + m_desktopResolution.width + "x" + m_desktopResolution.height + ") " + m_desktopResolution.refreshRate.ToString() + "hz");

        Application.runInBackground = true;
        Input.multiTouchEnabled = true;

        if (m_backgroundCamera == null)
        {
            GameObject cameraGO = new GameObject("BackgroundCam", typeof(Camera));
            m_backgroundCamera = cameraGO.camera;
            m_backgroundCamera.depth = -1000.0f;
            m_backgroundCamera.backgroundColor = Color.black;
            m_backgroundCamera.cullingMask = 0;
            m_backgroundCamera.rect = new Rect(0.0f, 0.0f, 1.0f, 1.0f);
            m_backgroundCamera.depthTextureMode = DepthTextureMode.None;
        }

        Application.runInBackground = true;

        m_loadedTutorialFromHowToPlay = false;

        // Seeding the last time here makes the first RealDeltaTime the time since Awake, not since
        // startup.
        m_lastRealTime = Time.realtimeSinceStartup;
        m_deltaTime = 0.0f;

        // A Game made by Instance, outside the boot level, has no GUI camera and no aspect utility.
        if (m_guiCamera != null)
        {
            m_aspectUtility = m_guiCamera.GetComponent<AspectUtility>();
        }

        m_isGamePausedStack = 0;
        m_isGamePaused = false;

        m_isAudioPausedStack = 0;
        m_isAudioPaused = false;

        m_currentLocation = Global.LocationType.Location1;
        m_currentDestination = Global.DestinationType.Beach;
        m_currentFlightDestination = Global.FlightDestinationType.None;
        m_gameModeType = Global.GameModeType.None;
        m_currentStoryType = Global.StoryType.None;

        // The object survives scene loads, so the counters and current values persist across
        // screens.
        DontDestroyOnLoad(gameObject);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        m_gameCamera = null;
        m_guiCamera = null;

        m_backgroundCamera = null;
        
        m_aspectUtility = null;
        
        m_instance = null;
    }

    public override void Start()
    {
        base.Start();

        Debug.Log("Save data folder [" + ProfileManager.PathForDocumentsFile() + "]");
        
        // Requests a 1024x768 window. The boot states in Update wait until Screen.fullScreen
        // reports false.
        UnityEngine.Screen.SetResolution(1024, 768, false);

        m_runState = RunState.ChangeToWindowedMode;
    }

    // Static methods
    public static void PauseGame()
    {
        // Each call adds one level. Pausing takes effect at the next Update in the Running state,
        // so calls made during boot pause only once boot ends.
        Instance.m_isGamePausedStack += 1;
    }

    public static void ResumeGame()
    {
        // Removes one level, clamped at zero. Example: two PauseGame calls then one ResumeGame
        // leave 1, so the game stays paused. A second call reaches 0 and Update resumes; a third
        // leaves it at 0.
        Instance.m_isGamePausedStack -= 1;

        if (Instance.m_isGamePausedStack < 0)
            Instance.m_isGamePausedStack = 0;
    }

    public static void ForceResumeGame()
    {
        // Drops every outstanding level at once, so the next Running update resumes however many
        // pauses were pushed.
        Instance.m_isGamePausedStack = 0;
    }

    public static void PauseAudio()
    {
        Instance.m_isAudioPausedStack += 1;
    }

    public static void ResumeAudio()
    {
        Instance.m_isAudioPausedStack -= 1;

        if (Instance.m_isAudioPausedStack < 0)
            Instance.m_isAudioPausedStack = 0;
    }
    
    public static void ForceResumeAudio()
    {
        Instance.m_isAudioPausedStack = 0;
    }
    
    // Cache whether the game is running or not, and only pause/resume
    //      the appropriate parts once, as needed.
    // Required to do this since child concrete screens can also pause the game,
    //      if it receives a call to pause, and they are currently not paused,
    //      it will do so, and require just as many resume calls to unpause it
    //      as there were calls to pause it

    void OnApplicationFocus(bool value)
    {
        // Losing focus pushes one game and one audio level, and regaining it pops one of each.
        // Pauses pushed by screens therefore stay in force after focus returns.
        if (value == false)
        {
            PauseGame();
            PauseAudio();
        }
        else
        {
            ResumeGame();
            ResumeAudio();
        }
    }

    private RunState m_runState;
    void Update()
    {
        // update the delta time
        float currentRealTime = Time.realtimeSinceStartup;
        // Taken from realtimeSinceStartup, so the value is in unscaled seconds and does not shrink
        // under the near-zero timeScale used while paused.
        m_deltaTime = currentRealTime - m_lastRealTime;
        m_lastRealTime = currentRealTime;

        // Boot advances at most one step per frame: ChangeToWindowedMode,
        // DetermineDesktopResolution, ChooseBestResolution, then Running for good.
        switch(m_runState)
        {
            case RunState.ChangeToWindowedMode:
                UpdateRunStateChangeToWindowedMode();
                break;

            case RunState.DetermineDesktopResolution:
                UpdateRunStateDetermineDesktopResolution();
                break;

            case RunState.ChooseBestResolution:
                UpdateRunStateChooseBestResolution();
                break;

            case RunState.Running:
                UpdateRunStateRunning();
                break;

            default:
                break;
        }
    }

    void UpdateRunStateChangeToWindowedMode()
    {
        if (UnityEngine.Screen.fullScreen == false)
        {
            m_runState = RunState.DetermineDesktopResolution;
        }
    }

    void UpdateRunStateDetermineDesktopResolution()
    {
        if (UnityEngine.Screen.fullScreen == false)
        {
            // Reads the current resolution while windowed, replacing the value captured in Awake,
            // before applying the profile's choice, which may switch back to full screen.
            m_desktopResolution = UnityEngine.Screen.currentResolution;

            SetScreenResolution();

            m_runState = RunState.ChooseBestResolution;
        }
    }

    void UpdateRunStateChooseBestResolution()
    {
        // The resolution was already applied in the previous step. This step only loads the splash
        // screen, one frame later, and enters Running.
        ScreenManager.Instance.LoadAndChangeScreen(ScreenManager.ScreenType.Splash, false);
        m_runState = RunState.Running;
    }

    void UpdateRunStateRunning()
    {
        // globally pause animations
        if (m_isGamePaused == false)
        {
            // Pausing happens only when the stack goes from empty to non-empty: time is scaled to
            // near zero and both animation pumps stop.
            if (Instance.m_isGamePausedStack != 0)
            {
                m_isGamePaused = true;

                Time.timeScale = 0.00000001f;
                EZAnimator.StopAnimationPump();
                SpriteAnimationPump.StopAnimationPump();
            }
        }
        else
        {
            // Resumes only once the stack is back to zero, restoring a time scale of 1 and
            // restarting the pumps through their instances.
            if (Instance.m_isGamePausedStack == 0)
            {
                m_isGamePaused = false;

                Time.timeScale = 1.0f;
                EZAnimator.instance.StartAnimationPump();
                SpriteAnimationPump.Instance.StartAnimationPump();
            }
        }

        // globally pause audio
        if (m_isAudioPaused == false)
        {
            // Audio follows the same pattern: the manager is paused once when the audio stack
            // becomes non-zero, and resumed once when the stack returns to zero.
            if (Instance.m_isAudioPausedStack != 0)
            {
                m_isAudioPaused = true;

                AudioManager.Instance.Pause();
            }
        }
        else
        {
            if (Instance.m_isAudioPausedStack == 0)
            {
                m_isAudioPaused = false;

                AudioManager.Instance.Resume();
            }
        }
    }

    public void SetScreenResolution()
    {
        Resolution desiredResolution;

        // Uses the full-screen flag stored in the profile, not the current screen state. It asks
        // Global for the best full-screen or windowed resolution for a 1024x768 target, including
        // the refresh rate.
        bool usingFullScreen = ProfileManager.Instance.FullScreen;

        if (usingFullScreen)
        {
            desiredResolution = Global.GetBestFullScreenResolution(1024, 768);
        }
        else
        {
            desiredResolution = Global.GetBestWindowedResolution(1024, 768);
        }

        UnityEngine.Screen.SetResolution(desiredResolution.width, desiredResolution.height, usingFullScreen, desiredResolution.refreshRate);
    }

    // Accessors
    public static Global.LocationType CurrentLocation 
    { 
        // These static accessors go through Instance, so they create a Game if none exists yet.
        get { return Instance.m_currentLocation; }
        set { Instance.m_currentLocation = value; }
    }
    public static Global.DestinationType CurrentDestination
    { 
        get { return Instance.m_currentDestination; }
        set { Instance.m_currentDestination = value; }
    }
    public static Global.FlightDestinationType CurrentFlightDestination
    { 
        get { return Instance.m_currentFlightDestination; }
        set { Instance.m_currentFlightDestination = value; }
    }
    public static Global.GameModeType GameModeType
    { 
        get { return Instance.m_gameModeType; }
        set { Instance.m_gameModeType = value; }
    }
    public static Global.StoryType CurrentStoryType
    { 
        get { return Instance.m_currentStoryType; }
        set { Instance.m_currentStoryType = value; }
    }

    public Camera GameCamera
    {
        get { return m_gameCamera; }
    }
    public Camera GUICamera
    {
        get { return m_guiCamera; }
    }

    public static AspectUtility AspectUtility
    {
        get { return Instance.m_aspectUtility; }
    }
    public static float RealDeltaTime
    {
        // Unscaled seconds between the last two Game updates; 0 until the first Update.
        get { return Instance.m_deltaTime; }
    }

    public static bool LoadedTutorialFromHowToPlay
    {
        get { return Instance.m_loadedTutorialFromHowToPlay; }
        set { Instance.m_loadedTutorialFromHowToPlay = value; }
    }

    public bool FullScreen
    {
        get { return UnityEngine.Screen.fullScreen; }
        set 
        {
            // Asking for the current mode does nothing, so the profile is written only on a real
            // change. The new mode is saved before the resolution switch is requested.
            if ( UnityEngine.Screen.fullScreen == value )
                return;

            ProfileManager.Instance.FullScreen = value;
            ProfileManager.Instance.WriteProfiles();

            Resolution desiredResolution;
            if (value)
            {
                desiredResolution = Global.GetBestFullScreenResolution(1024, 768);
            }
            else
            {
                desiredResolution = Global.GetBestWindowedResolution(1024, 768);
            }

            UnityEngine.Screen.SetResolution(desiredResolution.width, desiredResolution.height, value, desiredResolution.refreshRate);
        }
    }

    public Resolution DesktopResolution
    {
        get
        {
            return m_desktopResolution;
        }
        set { m_desktopResolution = value; }
    }
}
