using UnityEngine;

/// <summary>
/// The sightseeing round: visitors arrive at the waiting spots until the day ends and then ask to
/// see the sights, take pictures and get information.
/// </summary>
public class GameModeDestinationSightSeeingState_InGame : GameModeDestinationSightSeeingState
{
	private float m_customerSpawnTimer = 0;
	private int m_numCustomersSpawned = 0;

	public GameModeDestinationSightSeeingState_InGame( string name, GameStateController gameStateController ) : base( name, gameStateController )
	{
	}

	public override void Enter( object param1, object param2 )
	{
		DestinationRoot destinationRoot = ((DestinationScreen)ScreenManager.Instance.CurrentScreen).DestinationRoot;
		if ( destinationRoot != null )
		{
			destinationRoot.m_gameStartNotifierWindow.ShowWindow( false );
			destinationRoot.m_destinationTopInterfaceBar.ShowClock( true );
		}
		CharacterManager.Player.ReadyToAcceptTasks = true;
		CharacterManager.Player.MotionController.ChangeState( "Cheer" );
		DayManager.ClockCountdownEnabled = true;

		m_customerSpawnTimer = 1.0f;
		m_numCustomersSpawned = 0;
	}

	public override void Exit()
	{
	}

	public override void Update()
	{
		bool endOfDay = DayManager.EndOfDay;

		DestinationRoot destinationRoot = ((DestinationScreen)ScreenManager.Instance.CurrentScreen).DestinationRoot;
		int numLivesRemaining = destinationRoot.m_destinationTopInterfaceBar.NumLivesRemaining;

		if ( !endOfDay )
		{
			SpawnInCustomers();
		}

		// The day ends once every visitor has gone and nothing is being dragged.
		if ( ( CharacterManager.NumActiveCustomers <= 0 ) && endOfDay && ( numLivesRemaining > 0 ) && ( ((BaseGameScreen)ScreenManager.Instance.CurrentScreen).DraggingObject == null ) )
		{
			m_gameMode.GameStateController.ChangeState( "GameOver" );
		}

		if ( numLivesRemaining <= 0 )
		{
			m_gameMode.GameStateController.ChangeState( "Failed" );
		}
		else if ( Global.CheatEnabled() )
		{
			if ( Input.GetKeyDown( KeyCode.F1 ) )
			{
				m_gameMode.GameStateController.ChangeState( "GameOver" );
			}
			if ( Input.GetKeyDown( KeyCode.F2 ) )
			{
				destinationRoot.m_destinationTopInterfaceBar.AddToSatisfaction( 10000, destinationRoot.m_destinationTopInterfaceBar.gameObject );
				m_gameMode.GameStateController.ChangeState( "GameOver" );
			}
		}
	}

	private void SpawnInCustomers()
	{
		GameModeDestinationSightSeeing destinationSightSeeing = (GameModeDestinationSightSeeing)m_gameMode;

		if ( m_numCustomersSpawned >= destinationSightSeeing.m_maxCustomersForStage )
		{
			return;
		}

		m_customerSpawnTimer -= Time.deltaTime;
		if ( ( m_customerSpawnTimer <= 0 ) && ( CharacterManager.NumActiveCustomers < destinationSightSeeing.m_maxActiveCustomers ) )
		{
			if ( SpawnInCustomer() )
			{
				m_customerSpawnTimer = Random.Range( destinationSightSeeing.m_minCustomerSpawnTime, destinationSightSeeing.m_maxCustomerSpawnTime );
			}
			else
			{
				m_customerSpawnTimer = 2.0f;
			}
		}
	}

	private bool SpawnInCustomer()
	{
		Station waitingStation = StationManager.Instance.FindRandomAvailableStationOfType( Station.StationType.Waiting, Character.CharacterType.Customer );
		if ( waitingStation == null )
		{
			return false;
		}

		Character customer = CharacterManager.Instance.GetNextCharacterToSpawn( CharacterManager.Instance.CustomerSpawnData );

		Character newCharacter = null;
		if ( customer != null )
		{
			newCharacter = CharacterManager.Instance.SpawnCharacter( CharacterManager.Instance.CustomerSpawnData, customer );
		}

		if ( newCharacter == null )
		{
			return false;
		}

		if ( newCharacter is Customer )
		{
			GameModeDestinationSightSeeing destinationSightSeeing = (GameModeDestinationSightSeeing)m_gameMode;

			Customer newActiveCustomer = (Customer)newCharacter;
			GameModeDestinationSightSeeingCustomer destinationSightSeeingCustomer = newCharacter.gameObject.GetComponent<GameModeDestinationSightSeeingCustomer>();
			// A pooled character keeps its component; ObjectPoolReset clears its per-visit state.
			if ( destinationSightSeeingCustomer == null )
			{
				destinationSightSeeingCustomer = newActiveCustomer.gameObject.AddComponent<GameModeDestinationSightSeeingCustomer>();
				destinationSightSeeingCustomer.Customer = newActiveCustomer;
			}
			newActiveCustomer.GameModeCustomer = destinationSightSeeingCustomer;
			destinationSightSeeingCustomer.ObjectPoolReset();

			destinationSightSeeingCustomer.m_minCustomerDecisionTime = destinationSightSeeing.m_minCustomerDecisionTime;
			destinationSightSeeingCustomer.m_maxCustomerDecisionTime = destinationSightSeeing.m_maxCustomerDecisionTime;
			destinationSightSeeingCustomer.m_serviceSatisfactionBoost = destinationSightSeeing.m_serviceSatisfactionBoost;

			newActiveCustomer.OverrideDefaultServices = true;
			newActiveCustomer.ClearDesiredServices();
			newActiveCustomer.AddDesiredService( ServicesManager.ServiceType.None );

			PathNode startNode = newActiveCustomer.Path.GetRandomSpawnStartNode();
			newActiveCustomer.transform.position = startNode.Position;

			newActiveCustomer.MotionController.ChangeState( "Idle" );
			newActiveCustomer.BrainController.ChangeState( "MoveToStation", waitingStation );

			if ( destinationSightSeeingCustomer.SatisfactionController != null )
			{
				destinationSightSeeingCustomer.SatisfactionController.Owner = newActiveCustomer;
				// Each visitor starts at half satisfaction.
				destinationSightSeeingCustomer.SatisfactionController.SetSatisfaction( .5f );
				destinationSightSeeingCustomer.SatisfactionController.FillDuration = destinationSightSeeing.m_satisfactionFillDuration;
				destinationSightSeeingCustomer.SatisfactionController.DrainDuration = destinationSightSeeing.m_satisfactionDrainDuration;
			}
		}
		m_numCustomersSpawned++;
		return true;
	}
}
