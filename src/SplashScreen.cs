using System.IO;
using UnityEngine;

/// <summary>
/// Shows an optional portal image from the data folder, fades it out, then shows the developer
/// splash before loading the front end.
/// </summary>
public class SplashScreen : Screen
{
	private enum State
	{
		ShowingPortalSplash,
		FadingOutPortalSplash,
		ShowingDeveloperSplash,
		ChangingToFrontEnd
	}

	private SplashRoot m_splashRoot             = null;

	private Texture2D m_portalSplashTexture     = null;
	private WWW       m_portalSplashRequest     = null;

	private State     m_state;
	private float     m_timer;

	#region Screen Overrriden Functions and Properties

	override public void Awake()
	{
		base.Awake();

		string portalSplashPathName = Application.dataPath + System.IO.Path.DirectorySeparatorChar + "splash.jpg";

		m_state = State.ShowingDeveloperSplash;
		m_timer = 4.0f;

		// by default we show our own developer texture (with a 4 second timeout)
		SplashRoot.m_splashSprite.renderer.material.mainTexture = SplashRoot.m_developerTexture;

		if (File.Exists(portalSplashPathName))
		{
			m_portalSplashRequest = new WWW("file://" + portalSplashPathName);

			// The size is given as 1024 and RGB24 here, but LoadImageIntoTexture may resize it to
			// the file's image, which Update copies in once the request is done.
			m_portalSplashTexture = new Texture2D(1024, 1024, TextureFormat.RGB24, false);

			// The portal splash replaces the default start, so the developer splash follows only
			// after it fades out.
			m_state = State.ShowingPortalSplash;
			m_timer = 4.0f;

			SplashRoot.m_splashSprite.renderer.material.mainTexture = m_portalSplashTexture;
		}

		// remember the nodes to be destroyed
		m_nodesToDestroyOnShutdown.Add("SplashRoot");
	}

	override public void OnDestroy()
	{
		base.OnDestroy();

		m_splashRoot = null;

		if (m_portalSplashRequest != null) m_portalSplashRequest.Dispose();
		if (m_portalSplashTexture != null) Destroy(m_portalSplashTexture);

		m_portalSplashRequest = null;
		m_portalSplashTexture = null;
	}

	override public void Start()
	{
		base.Start();
	}

	override public void Shutdown()
	{
		// do this first, so we don't listen to anymore updates
		base.Shutdown();
	}

	public void Update()
	{
		m_timer -= Time.deltaTime;

		if (m_portalSplashRequest != null && m_portalSplashRequest.isDone)
		{
			m_portalSplashRequest.LoadImageIntoTexture(m_portalSplashTexture);
			m_portalSplashRequest.Dispose();
			m_portalSplashRequest = null;
		}

		switch (m_state)
		{
		case State.ShowingPortalSplash:
			if (Input.GetMouseButton(0) == true || Input.GetMouseButton(1) == true)
			{
				// Clicks skip a splash only once the fade-in has finished and at least 2 of its 4
				// seconds have gone.
				if (ScreenManager.Instance.FadeState == ScreenManager.FadeStateType.FadeInFinished && m_timer <= 2.0f)
				{
					m_timer = 0.0f;
				}
			}

			if (m_timer <= 0)
			{
				m_state = State.FadingOutPortalSplash;

				ScreenManager.Instance.StartFadeOut();
			}
			break;

		case State.FadingOutPortalSplash:
			if (ScreenManager.Instance.FadeState == ScreenManager.FadeStateType.FadeOutFinished)
			{
				ScreenManager.Instance.StartFadeIn();

				// Restarts the 4 s timer for the developer splash as it fades in.
				m_timer = 4;

				SplashRoot.m_splashSprite.renderer.material.mainTexture = SplashRoot.m_developerTexture;

				m_state = State.ShowingDeveloperSplash;
			}
			break;

		case State.ShowingDeveloperSplash:
			if (Input.GetMouseButton(0) == true || Input.GetMouseButton(1) == true)
			{
				if (ScreenManager.Instance.FadeState == ScreenManager.FadeStateType.FadeInFinished && m_timer <= 2.0f)
				{
					m_timer = 0.0f;
				}
			}

			if (m_timer <= 0)
			{
				// Moving to ChangingToFrontEnd means no case matches in later frames, so the load
				// is requested only once.
				m_state = State.ChangingToFrontEnd;

				ScreenManager.Instance.LoadAndChangeScreen(ScreenManager.ScreenType.Frontend, false);
			}
			break;
		}
	}
	#endregion

	#region Properties

	public SplashRoot SplashRoot
	{
		get
		{
			// use this instead of a cached inspector press, got to make sure we are looking at the correct screen
			if (m_splashRoot == null) m_splashRoot  = FindObjectOfType(typeof(SplashRoot)) as SplashRoot;

			return m_splashRoot;
		}
	}
	#endregion
}
