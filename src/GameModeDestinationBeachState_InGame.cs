using UnityEngine;

public class GameModeDestinationBeachState_InGame : GameModeDestinationBeachState
{
	/// <summary>
	/// Counts down in seconds; the next guest may spawn only once it reaches zero or below.
	/// </summary>
	private float m_customerSpawnTimer = 0;
	/// <summary>
	/// Rises only on a successful spawn, so failed attempts never use up the stage's guest quota.
	/// </summary>
	private int m_numCustomersSpawned = 0;

	public GameModeDestinationBeachState_InGame( string name, GameStateController gameStateController ) : base( name, gameStateController )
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

		//Setup Timers
		m_customerSpawnTimer = 1.0f;

		//Variable setup.
		m_numCustomersSpawned = 0;

		StartRound();
	}

	/// <summary>
	/// What the destination readies as its round starts: at the beach, the hint pointing at the bar.
	/// </summary>
	protected virtual void StartRound()
	{
		ProfileManager.PlayerProfile currentProfile = ProfileManager.Instance.CurrentPlayerProfile;
		if ( !currentProfile.GetHasSeenTutorial( Global.TutorialType.DestinationBeachStartSlush ) )
		{
			DestinationTypeBeachRoot destinationTypeRoot = (DestinationTypeBeachRoot)((DestinationScreen)ScreenManager.Instance.CurrentScreen).DestinationTypeRoot;
			destinationTypeRoot.m_startSlushTutorial.gameObject.SetActiveRecursively( true );
		}
	}

	public override void Exit()
	{
	}

	public override void Update()
	{
		// Read once so that spawning and the end checks agree within the same frame.
		bool endOfDay = DayManager.EndOfDay;

		DestinationRoot destinationRoot = ((DestinationScreen)ScreenManager.Instance.CurrentScreen).DestinationRoot;
		int numLivesRemaining = destinationRoot.m_destinationTopInterfaceBar.NumLivesRemaining;

		if ( !endOfDay )
		{
			SpawnInCustomers();
		}

		// Ends the day only when the round is over and nothing is being dragged, so an object in
		// hand is not cut off.
		if ( IsRoundOver() && endOfDay && ( numLivesRemaining > 0 ) && ( ((BaseGameScreen)ScreenManager.Instance.CurrentScreen).DraggingObject == null ) )
		{
			m_gameMode.GameStateController.ChangeState( "GameOver" );
		}

		// Failed takes priority because GameOver above needs lives left; the cheat keys only work
		// while lives remain.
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
				// Adds satisfaction before ending, so the tally shows a high score.
				destinationRoot.m_destinationTopInterfaceBar.AddToSatisfaction( 10000, destinationRoot.m_destinationTopInterfaceBar.gameObject );
				m_gameMode.GameStateController.ChangeState( "GameOver" );
			}
		}
	}

	/// <summary>
	/// Whether the day may end once the clock has run out: when every guest has gone.
	/// </summary>
	protected virtual bool IsRoundOver()
	{
		return CharacterManager.NumActiveCustomers <= 0;
	}

	protected virtual void SpawnInCustomers()
	{
		GameModeDestinationBeach destinationBeach = (GameModeDestinationBeach)m_gameMode;
		SpawnInCustomers( destinationBeach.m_maxCustomersForStage, destinationBeach.m_maxActiveCustomers, destinationBeach.m_minCustomerSpawnTime, destinationBeach.m_maxCustomerSpawnTime );
	}

	protected void SpawnInCustomers( int maxCustomersForStage, int maxActiveCustomers, float minCustomerSpawnTime, float maxCustomerSpawnTime )
	{
		// Once the stage quota is reached no more guests arrive, even before the day ends.
		if ( m_numCustomersSpawned >= maxCustomersForStage )
		{
			return;
		}

		m_customerSpawnTimer -= Time.deltaTime;
		// While active guests are at the cap the timer stays below zero, so a spawn is tried every
		// frame until a slot frees up.
		if ( ( m_customerSpawnTimer <= 0 ) && ( CharacterManager.NumActiveCustomers < maxActiveCustomers ) )
		{
			int area = Random.Range( 0, CharacterManager.Instance.m_customerSpawnInfo.Length );
			if ( SpawnInCustomer( CharacterManager.Instance.m_customerSpawnInfo[area].m_character ) )
			{
				m_numCustomersSpawned++;
				m_customerSpawnTimer = Random.Range( minCustomerSpawnTime, maxCustomerSpawnTime );
			}
			else
			{
				// A failed spawn retries after a fixed 2 seconds instead of a random interval.
				m_customerSpawnTimer = 2.0f;
			}
		}
	}

	protected virtual bool SpawnInCustomer( Character characterTemplate )
	{
		// A free umbrella is checked first, so no character is taken when there is nowhere to send
		// it.
		Station randomStationType = StationManager.Instance.FindAvailableStationOfType( Station.StationType.BeachUmbrella, Character.CharacterType.Customer );
		if ( randomStationType == null )
		{
			return false;
		}

		GameModeDestinationBeachCustomer destinationBeachCustomer;
		if ( !SpawnCustomer( randomStationType, out destinationBeachCustomer ) )
		{
			return false;
		}

		if ( destinationBeachCustomer != null )
		{
			GameModeDestinationBeach destinationBeach = (GameModeDestinationBeach)m_gameMode;

			if ( destinationBeachCustomer.SatisfactionController != null )
			{
				destinationBeachCustomer.SatisfactionController.Owner = destinationBeachCustomer.Customer;
				// Each guest starts at half satisfaction.
				destinationBeachCustomer.SatisfactionController.SetSatisfaction( .5f );
				destinationBeachCustomer.SatisfactionController.FillDuration = destinationBeach.m_satisfactionFillDuration;
				destinationBeachCustomer.SatisfactionController.DrainDuration = destinationBeach.m_satisfactionDrainDuration;
			}

			//Set the time to make a decision from here so we can inspect it in the editor.
			destinationBeachCustomer.m_minCustomerDecisionTime = destinationBeach.m_minCustomerDecisionTime;
			destinationBeachCustomer.m_maxCustomerDecisionTime = destinationBeach.m_maxCustomerDecisionTime;
			destinationBeachCustomer.m_serviceSatisfactionBoost = destinationBeach.m_serviceSatisfactionBoost;
			destinationBeachCustomer.m_minPoolTime = destinationBeach.m_minPoolTime;
			destinationBeachCustomer.m_maxPoolTime = destinationBeach.m_maxPoolTime;
		}
		return true;
	}

	/// <summary>
	/// Spawns the next guest at the start of its path and sends it to the station, wanting nothing
	/// yet, with the destination's part T (added the first time; a pooled guest keeps it), readied by
	/// PrepareCustomer before the guest sets off. False when no guest could be spawned; a spawned
	/// character that is not a Customer still counts, with no part.
	/// </summary>
	protected bool SpawnCustomer<T>( Station station, out T gameModeCustomer ) where T : GameModeCustomer
	{
		gameModeCustomer = null;

		//Attempt to get an active customer to place back if it's done with the cycle.
		Character customer = CharacterManager.Instance.GetNextCharacterToSpawn( CharacterManager.Instance.CustomerSpawnData );

		Character newCharacter = null;
		if ( customer != null )
		{
			newCharacter = CharacterManager.Instance.SpawnCharacter( CharacterManager.Instance.CustomerSpawnData, customer );
		}

		//If no customer could be assigned return out.
		if ( newCharacter == null )
		{
			return false;
		}

		if ( newCharacter is Customer )
		{
			Customer newActiveCustomer = (Customer)newCharacter;
			gameModeCustomer = newCharacter.gameObject.GetComponent<T>();
			if ( gameModeCustomer == null )
			{
				gameModeCustomer = newActiveCustomer.gameObject.AddComponent<T>();
				gameModeCustomer.Customer = newActiveCustomer;
			}
			newActiveCustomer.GameModeCustomer = gameModeCustomer;
			PrepareCustomer( gameModeCustomer );

			// Replaces the default services with a single None entry.
			newActiveCustomer.OverrideDefaultServices = true;
			newActiveCustomer.ClearDesiredServices();
			newActiveCustomer.AddDesiredService( ServicesManager.ServiceType.None );

			PathNode startNode = newActiveCustomer.Path.GetRandomSpawnStartNode();
			newActiveCustomer.transform.position = startNode.Position;

			newActiveCustomer.MotionController.ChangeState( "Idle" );
			newActiveCustomer.BrainController.ChangeState( "MoveToStation", station );
		}
		return true;
	}

	/// <summary>
	/// What the destination readies in a guest's part as SpawnCustomer gives it, before the guest
	/// sets off: the beach's guest is reset (its other settings are readied once spawned).
	/// </summary>
	protected virtual void PrepareCustomer( GameModeCustomer gameModeCustomer )
	{
		GameModeDestinationBeachCustomer destinationBeachCustomer = gameModeCustomer as GameModeDestinationBeachCustomer;
		if ( destinationBeachCustomer != null )
		{
			// ObjectPoolReset clears a pooled guest's per-visit state.
			destinationBeachCustomer.ObjectPoolReset();
		}
	}
}
