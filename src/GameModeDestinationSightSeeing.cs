/*
 * Sets up the sightseeing destination mode on the base GameMode. It holds the tuning values its
 * visitors read: caps on open requests, a cap on sights per visitor, time ranges, satisfaction
 * rates and the satisfaction controller prefab. Awake builds five named states on the shared
 * m_gameStateController, and Update advances that controller every frame. Lost lives are passed on
 * to the destination screen's top bar.
 */
using UnityEngine;

public class GameModeDestinationSightSeeing : GameMode
{
	public int m_maxPictureRequests = 3;
	public int m_maxSightseeingRequests = 6;
	public int m_maxInfoRequests = 2;
	/// <summary>
	/// Number of sightseeing services one visitor can receive before it stops asking for more at
	/// Photograph and Viewfinder stations; Waiting and Info stations do not check it.
	/// </summary>
	public int m_maxSightsSeen = 2;

	public int m_maxCustomersForStage = 15;
	public int m_maxActiveCustomers = 6;
	public float m_minCustomerSpawnTime = 2.0f;
	public float m_maxCustomerSpawnTime = 5.0f;
	public float m_minCustomerDecisionTime = 4.0f;
	public float m_maxCustomerDecisionTime = 8.0f;

	public float m_serviceSatisfactionBoost = 0.1f;
	public float m_satisfactionFillDuration = 40;
	public float m_satisfactionDrainDuration = 60;
	/// <summary>
	/// Each visitor instantiates this prefab in its own Awake, so it must be assigned before any
	/// visitor appears.
	/// </summary>
	public GameObject m_satisfactionControllerPrefab;

	public MicroGameSightSeeingPanorama m_panorama;
	public int m_cameraBackgroundFrameNumber;

	protected GameModeDestinationSightSeeingState_Intro m_sightSeeingStateIntro;
	protected GameModeDestinationSightSeeingState_InGame m_sightSeeingStateInGame;
	protected GameModeDestinationSightSeeingState_GameOver m_sightSeeingStateGameOver;

	protected GameModeDestinationSightSeeingState_GenericTutorial m_sightSeeingStateGenericTutorial;

	protected GameModeDestinationSightSeeingState_Failed m_sightSeeingStateFailed;

	public override void Awake()
	{
		base.Awake();

		// Each state gets its name and the shared controller; after this the fields only hold the
		// states, and nothing else in this class calls them.
		m_sightSeeingStateIntro = new GameModeDestinationSightSeeingState_Intro("Intro", m_gameStateController);
		m_sightSeeingStateInGame = new GameModeDestinationSightSeeingState_InGame("InGame", m_gameStateController);
		m_sightSeeingStateGameOver = new GameModeDestinationSightSeeingState_GameOver("GameOver", m_gameStateController);
		m_sightSeeingStateGenericTutorial = new GameModeDestinationSightSeeingState_GenericTutorial("GenericTutorial", m_gameStateController);
		m_sightSeeingStateFailed = new GameModeDestinationSightSeeingState_Failed("Failed", m_gameStateController);
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		m_satisfactionControllerPrefab = null;
		m_panorama = null;
		m_sightSeeingStateIntro = null;
		m_sightSeeingStateInGame = null;
		m_sightSeeingStateGameOver = null;
	}

	// Use this for initialization
	public override void Start()
	{
		base.Start();
	}

	// Update is called once per frame
	public virtual void Update()
	{
		// Per-frame work is left entirely to the state controller and whichever state it is in.
		m_gameStateController.Update();
	}

	public override void LoseLife(GameObject fromGameObject)
	{
		// The direct cast throws InvalidCastException unless the current screen is a
		// DestinationScreen, so this mode must only run under that screen.
		DestinationRoot destinationRoot = ((DestinationScreen)ScreenManager.Instance.CurrentScreen).DestinationRoot;
		destinationRoot.m_destinationTopInterfaceBar.LoseLife(fromGameObject);
	}
}
