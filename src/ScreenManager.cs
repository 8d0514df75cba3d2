using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Persistent owner of the current screen. A change fades out (when asked), shuts the current
/// screen down, loads the new screen's level additively and takes that level's Screen as the
/// current one, then fades in. Also places the full-screen darkness layer behind modal windows.
/// </summary>
public class ScreenManager : Base
{
	public enum ScreenType
	{
		None = -1,
		Splash = 0,
		Frontend,
		Story,
		HowToPlay,
		AgencyMap,
		WorldMap,
		InGame,
		InGameTutorial,
		Shop,
		TravelMap,
		Destination,
		MemoryTest1,
	}

	public enum FadeStateType
	{
		FadingOut,
		FadeOutFinished,
		FadingIn,
		FadeInFinished,
	}

	private const float FADE_TIME = 0.5f;

	private static ScreenManager m_instance = null;
	public static ScreenManager Instance
	{
		get
		{
			if (m_instance == null)
			{
				m_instance = FindObjectOfType(typeof(ScreenManager)) as ScreenManager;

				if (m_instance == null)
				{
					GameObject gameObject = new GameObject("ScreenManager");
					m_instance = gameObject.AddComponent<ScreenManager>();
				}
			}

			return m_instance;
		}
	}

	// Set in the boot level: a full-screen quad that darkens everything drawn before it.
	public GameObject m_fullScreenDarknessLayer;

	private Screen m_currentScreen;
	private ScreenType m_currentScreenType;
	private ScreenType m_nextScreenType;
	private bool m_waitingForFadeOut;

	private FadeStateType m_fadeState;
	private float m_fadeTimer;
	private float m_lastRealTime;

	// Sort orders of the modal windows the darkness layer is showing behind, innermost last.
	private List<int> m_darknessSortOrders = new List<int>();

	// The game learns whether its window has focus only through OnApplicationFocus.
	private bool m_hasFocus = true;

	private void OnApplicationQuit()
	{
		m_instance = null;
	}

	private void OnApplicationFocus(bool value)
	{
		m_hasFocus = value;
	}

	public override void Awake()
	{
		base.Awake();

		m_currentScreen = null;
		m_currentScreenType = ScreenType.None;
		m_fadeState = FadeStateType.FadeInFinished;
		m_lastRealTime = Time.realtimeSinceStartup;

		if (m_fullScreenDarknessLayer != null)
		{
			m_fullScreenDarknessLayer.SetActiveRecursively(false);
		}

		DontDestroyOnLoad(gameObject);
	}

	public override void OnDestroy()
	{
		base.OnDestroy();

		m_currentScreen = null;
		m_fullScreenDarknessLayer = null;
	}

	public void Update()
	{
		// Fades run on real time, so they finish while the game is paused.
		float realTime = Time.realtimeSinceStartup;
		float realDeltaTime = realTime - m_lastRealTime;
		m_lastRealTime = realTime;

		if (m_fadeState == FadeStateType.FadingOut || m_fadeState == FadeStateType.FadingIn)
		{
			m_fadeTimer -= realDeltaTime;

			if (m_fadeTimer <= 0.0f)
			{
				m_fadeState = (m_fadeState == FadeStateType.FadingOut) ? FadeStateType.FadeOutFinished : FadeStateType.FadeInFinished;
			}
		}

		if (m_waitingForFadeOut && m_fadeState == FadeStateType.FadeOutFinished)
		{
			ChangeScreen();
		}
	}

	/// <summary>
	/// Asking for the screen that is already current does nothing; callers that want it loaded
	/// again set CurrentScreenType to None first.
	/// </summary>
	public void LoadAndChangeScreen(ScreenType screenType, bool fadeOut = true)
	{
		if (screenType == m_currentScreenType)
		{
			return;
		}

		m_nextScreenType = screenType;

		if (fadeOut)
		{
			m_waitingForFadeOut = true;
			StartFadeOut();
		}
		else
		{
			ChangeScreen();
		}
	}

	private void ChangeScreen()
	{
		m_waitingForFadeOut = false;

		if (m_currentScreen != null)
		{
			m_currentScreen.Shutdown();
		}

		// The old screen stays current until the new level's screen replaces it: its objects are
		// destroyed at the end of this frame and still update until then.
		m_currentScreenType = m_nextScreenType;
		m_darknessSortOrders.Clear();
		HideDarknessLayer();

		// Pauses asked for by the old screen end with it, but not the one a window without focus
		// holds. A level played on its own, without the boot level, has no Game to resume.
		if (FindObjectOfType(typeof(Game)) != null)
		{
			Game.ForceResumeGame();
			Game.ForceResumeAudio();
			if (!m_hasFocus)
			{
				Game.PauseGame();
				Game.PauseAudio();
			}

			// The level's objects read the mode while they wake.
			Game.GameModeType = GameModeTypeOf(m_currentScreenType);
		}

		Application.LoadLevelAdditive(LevelName(m_currentScreenType));
	}

	private static Global.GameModeType GameModeTypeOf(ScreenType screenType)
	{
		switch (screenType)
		{
			case ScreenType.InGame: return Global.GameModeType.Career;
			case ScreenType.InGameTutorial: return Global.GameModeType.CareerTutorial;
			case ScreenType.Shop: return Global.GameModeType.Shop;
			case ScreenType.Destination: return Global.GameModeType.Destination;
			default: return Global.GameModeType.None;
		}
	}

	/// <summary>
	/// Each screen has its own level; destinations have one level per destination type.
	/// </summary>
	private static string LevelName(ScreenType screenType)
	{
		if (screenType == ScreenType.Destination)
		{
			return "Destination" + Game.CurrentDestination.ToString();
		}

		return screenType.ToString();
	}

	private void OnLevelWasLoaded(int level)
	{
		m_currentScreen = FindObjectOfType(typeof(Screen)) as Screen;

		StartFadeIn();
	}

	public void StartFadeOut()
	{
		m_fadeState = FadeStateType.FadingOut;
		m_fadeTimer = FADE_TIME;
	}

	public void StartFadeIn()
	{
		m_fadeState = FadeStateType.FadingIn;
		m_fadeTimer = FADE_TIME;
	}

	/// <summary>
	/// Shows the darkness layer just behind the given window's sort order.
	/// </summary>
	public void ShowDarknessLayer(GameObject window, int sortOrder)
	{
		m_darknessSortOrders.Add(sortOrder);

		PlaceDarknessLayer();
	}

	/// <summary>
	/// Drops the innermost window's darkness; the layer goes back behind the window below it, or
	/// hides when none is left.
	/// </summary>
	public void HideDarknessLayer()
	{
		if (m_darknessSortOrders.Count > 0)
		{
			m_darknessSortOrders.RemoveAt(m_darknessSortOrders.Count - 1);
		}

		PlaceDarknessLayer();
	}

	private void PlaceDarknessLayer()
	{
		if (m_fullScreenDarknessLayer == null)
		{
			return;
		}

		bool show = m_darknessSortOrders.Count > 0;
		m_fullScreenDarknessLayer.SetActiveRecursively(show);

		if (show)
		{
			m_fullScreenDarknessLayer.renderer.material.renderQueue = m_darknessSortOrders[m_darknessSortOrders.Count - 1] - 1;
		}
	}

	public Screen CurrentScreen
	{
		get { return m_currentScreen; }
	}

	public ScreenType CurrentScreenType
	{
		get { return m_currentScreenType; }
		set { m_currentScreenType = value; }
	}

	public FadeStateType FadeState
	{
		get { return m_fadeState; }
	}
}
