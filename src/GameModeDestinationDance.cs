/*
 * Sets up the dance destination mode. Awake builds six named states, each handed the shared
 * m_gameStateController, and Update advances that controller once per frame. LoseLife passes a
 * lost life on to the top interface bar of the current destination screen. The public tuning
 * values are only declared here; nothing in this class reads them.
 */
using UnityEngine;

public class GameModeDestinationDance : GameMode {

	public GameObject m_satisfactionControllerPrefab;
	public AudioClip m_danceMicroGameAudioClip;
	public TextAsset m_danceMicroGameSongInfo;

	/// <summary>
	/// Each state is created once in Awake, from a name string and the shared controller.
	/// </summary>
	protected GameModeDestinationDanceState_Intro m_danceStateIntro;
	protected GameModeDestinationDanceState_InGame m_danceStateInGame;
	protected GameModeDestinationDanceState_GameOver m_danceStateGameOver;
	protected GameModeDestinationDanceState_GenericTutorial m_danceStateGenericTutorial;
	protected GameModeDestinationDanceState_DanceTutorial m_danceStateDanceTutorial;
	protected GameModeDestinationDanceState_Failed m_danceStateFailed;
	
	public int m_maxCustomersForStage = 15;
	public int m_maxActiveCustomers = 8;
	public float m_minCustomerSpawnTime = 2.0F;
	public float m_maxCustomerSpawnTime = 5.0F;
	public float m_minCustomerDecisionTime = 6.0F;
	public float m_maxCustomerDecisionTime = 15.0F;
	public float m_correctActionSatisfactionGain = 0.1F;
	public float m_incorrectActionSatisfactionLoss = 0.1F;

	public override void Awake ()
	{
		// This class never assigns m_gameStateController, so base.Awake must run before the states
		// below are built with it.
		base.Awake();

		m_danceStateIntro = new GameModeDestinationDanceState_Intro("Intro", m_gameStateController);
		m_danceStateInGame = new GameModeDestinationDanceState_InGame("InGame", m_gameStateController);
		m_danceStateGameOver = new GameModeDestinationDanceState_GameOver("GameOver", m_gameStateController);
		m_danceStateGenericTutorial = new GameModeDestinationDanceState_GenericTutorial("GenericTutorial", m_gameStateController);
		m_danceStateDanceTutorial = new GameModeDestinationDanceState_DanceTutorial("DanceTutorial", m_gameStateController);
		m_danceStateFailed = new GameModeDestinationDanceState_Failed("Failed", m_gameStateController);
	}
	
	public override void OnDestroy ()
	{
		base.OnDestroy();
		
		m_satisfactionControllerPrefab = null;
		
		m_danceStateIntro = null;
		m_danceStateInGame = null;
		m_danceStateGameOver = null;
	}

	public override void Start ()
	{
		base.Start();	
	}

	public virtual void Update()
	{
		m_gameStateController.Update();
	}
	
	public override void LoseLife(GameObject fromGameObject)
	{
		// The cast throws InvalidCastException if the current screen is not a DestinationScreen,
		// so this only works while a destination screen is showing.
		DestinationRoot root = ((DestinationScreen)ScreenManager.Instance.CurrentScreen).DestinationRoot;
		
		root.m_destinationTopInterfaceBar.LoseLife(fromGameObject);
	}
}
