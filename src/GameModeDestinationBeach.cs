using UnityEngine;

/// <summary>
/// Beach level game mode. The public fields are level tuning values read by the beach states, and
/// Update only drives the state controller.
/// </summary>
public class GameModeDestinationBeach : GameMode
{
    // How many suntans the customers can order.
    public int m_maxSuntanRequests = 2;
    
    // How many foods the customers can order.
    public int m_maxFoodRequests = 2;

    // How many seaShells the cusomters can order.
    public int m_maxSeaShellRequests = 2;

    // How many suntan turns the customers can order.
    public int m_maxSuntanTurnRequests = 4;

    // How many pools the customers can order.
    public int m_maxPoolRequests = 2;

    // Maximum number of customers for this stage.
    public int m_maxCustomersForStage = 15;

    // Maximum active customers on screen.
    public int m_maxActiveCustomers = 8;

    // Spawn the customers at a random time between min and max seconds.
    public float m_minCustomerSpawnTime = 2.0f;
    /// <summary>
    /// With the defaults, the delay before each spawn falls between 2 and 5 seconds.
    /// </summary>
    public float m_maxCustomerSpawnTime = 5.0f;

    // Customers make thier decisions between min and max seconds.
    public float m_minCustomerDecisionTime = 6.0f;
    /// <summary>
    /// With the defaults, a decision takes between 6 and 15 seconds.
    /// </summary>
    public float m_maxCustomerDecisionTime = 15f;

    // Satisfaction level boost per service.
    public float m_serviceSatisfactionBoost = 0.1f;

    // Satisfaction fill in seconds.
    public float m_satisfactionFillDuration = 40.0f;

    // Satisfaction drain in seconds.
    public float m_satisfactionDrainDuration = 60.0f;

    // Millie's pool random time in seconds.
    public float m_minPoolTime = 5.0f;
    public float m_maxPoolTime = 15.0f;
    public GameObject m_satisfactionControllerPrefab;
    public AudioClip m_giveDrinkAudioClip;
    public AudioClip m_sunTanTurnAudioClip;

    // For tracking stats.
    public int m_numSeaShellsGiven;

    protected GameModeDestinationBeachState_Intro m_beachStateIntro;
    protected GameModeDestinationBeachState_InGame m_beachStateInGame;
    protected GameModeDestinationBeachState_GameOver m_beachStateGameOver;
    protected GameModeDestinationBeachState_GenericTutorial m_beachStateGenericTutorial;
    protected GameModeDestinationBeachState_BeachTutorial m_beachStateBeachTutorial;
    protected GameModeDestinationBeachState_Failed m_beachStateFailed;


    public override void Awake()
    {
        base.Awake();

        // Reset on every Awake so the sea shell count covers only this level.
        m_numSeaShellsGiven = 0;
        
        m_beachStateIntro = new GameModeDestinationBeachState_Intro("Intro", m_gameStateController);
        m_beachStateInGame = new GameModeDestinationBeachState_InGame("InGame", m_gameStateController);
        m_beachStateGameOver = new GameModeDestinationBeachState_GameOver("GameOver", m_gameStateController);
        m_beachStateGenericTutorial = new GameModeDestinationBeachState_GenericTutorial("GenericTutorial", m_gameStateController);
        m_beachStateBeachTutorial = new GameModeDestinationBeachState_BeachTutorial("BeachTutorial", m_gameStateController);
        m_beachStateFailed = new GameModeDestinationBeachState_Failed("Failed", m_gameStateController);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        m_satisfactionControllerPrefab = null;
        m_giveDrinkAudioClip = null;
        m_sunTanTurnAudioClip = null;
        m_beachStateIntro = null;
        m_beachStateInGame = null;
        m_beachStateGameOver = null;
    }

    public override void Start()
    {
        base.Start();
    }

	public virtual void Update ()
    {
        m_gameStateController.Update();
	}

    public override void LoseLife(GameObject fromGameObject)
    {
        // The current screen must be a DestinationScreen, or the "as" cast gives null and this
        // throws. The lost life is shown on the top interface bar rather than handled through
        // base.
        DestinationRoot destinationRoot = (ScreenManager.Instance.CurrentScreen as DestinationScreen).DestinationRoot;
        destinationRoot.m_destinationTopInterfaceBar.LoseLife(fromGameObject);
    }

}
