using UnityEngine;

/// <summary>
/// The dance round: the dance micro-game plays the song while dancers arrive on the floor; each hit
/// or miss moves the dancers' satisfaction, and they leave when it fills or empties.
/// </summary>
public class GameModeDestinationDanceState_InGame : GameModeDestinationDanceState
{
	private float m_customerSpawnTimer = 0;
	private int m_numCustomersSpawned = 0;

	public GameModeDestinationDanceState_InGame( string name, GameStateController gameStateController ) : base( name, gameStateController )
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

		GameModeDestinationDance destinationDance = (GameModeDestinationDance)m_gameMode;
		MicroGameDance microGameDance = DanceGame;
		microGameDance.ShowMicroGame( null, null );
		microGameDance.PlaySong( destinationDance.m_danceMicroGameSongInfo, destinationDance.m_danceMicroGameAudioClip, destinationDance.m_correctActionSatisfactionGain, destinationDance.m_incorrectActionSatisfactionLoss );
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

		// Dancers only leave while the song gives hits or misses, so once it is over the day ends
		// with the clock even if some are still dancing; GameOver sends them home.
		bool danceOver = ( CharacterManager.NumActiveCustomers <= 0 ) || IsSongFinished();

		if ( danceOver && endOfDay && ( numLivesRemaining > 0 ) && ( ((BaseGameScreen)ScreenManager.Instance.CurrentScreen).DraggingObject == null ) )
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

	private MicroGameDance DanceGame
	{
		get { return ((DestinationTypeDanceRoot)((DestinationScreen)ScreenManager.Instance.CurrentScreen).DestinationTypeRoot).m_microGameDance; }
	}

	/// <summary>
	/// True once every note of the song has been added to the timeline and judged.
	/// </summary>
	private bool IsSongFinished()
	{
		MicroGameDance.TimeLine timeLine = DanceGame.m_timeLine;
		return ( timeLine.m_actionInfos == null || timeLine.m_currentActionInfo >= timeLine.m_actionInfos.Length ) && ( DanceGame.NumActiveActions <= 0 );
	}

	private void SpawnInCustomers()
	{
		GameModeDestinationDance destinationDance = (GameModeDestinationDance)m_gameMode;

		if ( m_numCustomersSpawned >= destinationDance.m_maxCustomersForStage )
		{
			return;
		}

		m_customerSpawnTimer -= Time.deltaTime;
		if ( ( m_customerSpawnTimer <= 0 ) && ( CharacterManager.NumActiveCustomers < destinationDance.m_maxActiveCustomers ) )
		{
			if ( SpawnInCustomer() )
			{
				m_customerSpawnTimer = Random.Range( destinationDance.m_minCustomerSpawnTime, destinationDance.m_maxCustomerSpawnTime );
			}
			else
			{
				m_customerSpawnTimer = 2.0f;
			}
		}
	}

	private bool SpawnInCustomer()
	{
		Station danceStation = StationManager.Instance.FindRandomAvailableStationOfType( Station.StationType.Waiting, Character.CharacterType.Customer );
		if ( danceStation == null )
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
			Customer newActiveCustomer = (Customer)newCharacter;
			GameModeDestinationDanceCustomer destinationDanceCustomer = newCharacter.gameObject.GetComponent<GameModeDestinationDanceCustomer>();
			// A pooled character keeps its component; ObjectPoolReset clears its leaving state.
			if ( destinationDanceCustomer == null )
			{
				destinationDanceCustomer = newActiveCustomer.gameObject.AddComponent<GameModeDestinationDanceCustomer>();
				destinationDanceCustomer.Customer = newActiveCustomer;
			}
			newActiveCustomer.GameModeCustomer = destinationDanceCustomer;
			destinationDanceCustomer.ObjectPoolReset();

			newActiveCustomer.OverrideDefaultServices = true;
			newActiveCustomer.ClearDesiredServices();
			newActiveCustomer.AddDesiredService( ServicesManager.ServiceType.None );

			PathNode startNode = newActiveCustomer.Path.GetRandomSpawnStartNode();
			newActiveCustomer.transform.position = startNode.Position;

			newActiveCustomer.MotionController.ChangeState( "Idle" );
			newActiveCustomer.BrainController.ChangeState( "MoveToStation", danceStation );

			if ( destinationDanceCustomer.SatisfactionController != null )
			{
				destinationDanceCustomer.SatisfactionController.Owner = newActiveCustomer;
				// Each dancer starts at half satisfaction, which only the dance game's hits and misses
				// change.
				destinationDanceCustomer.SatisfactionController.SetSatisfaction( .5f );
				destinationDanceCustomer.SatisfactionController.FillAutomaticallyBasedOnDesiredService = false;
			}
		}
		m_numCustomersSpawned++;
		return true;
	}
}
