using UnityEngine;

/// <summary>
/// The dance round, as at the beach: the dance micro-game plays the song while dancers arrive on the
/// floor; each hit or miss moves the dancers' satisfaction, and they leave when it fills or empties.
/// </summary>
public class GameModeDestinationDanceState_InGame : GameModeDestinationBeachState_InGame
{
	public GameModeDestinationDanceState_InGame( string name, GameStateController gameStateController ) : base( name, gameStateController )
	{
	}

	protected override void StartRound()
	{
		GameModeDestinationDance destinationDance = (GameModeDestinationDance)m_gameMode;
		DanceGame.ShowMicroGame( null, null );
		DanceGame.PlaySong( destinationDance.m_danceMicroGameSongInfo, destinationDance.m_danceMicroGameAudioClip, destinationDance.m_correctActionSatisfactionGain, destinationDance.m_incorrectActionSatisfactionLoss );
	}

	/// <summary>
	/// Dancers only leave while the song gives hits or misses, so once it is over the day ends with
	/// the clock even if some are still dancing; GameOver sends them home.
	/// </summary>
	protected override bool IsRoundOver()
	{
		MicroGameDance.TimeLine timeLine = DanceGame.m_timeLine;
		bool songFinished = ( timeLine.m_actionInfos == null || timeLine.m_currentActionInfo >= timeLine.m_actionInfos.Length ) && ( DanceGame.NumActiveActions <= 0 );
		return base.IsRoundOver() || songFinished;
	}

	private MicroGameDance DanceGame
	{
		get { return ((DestinationTypeDanceRoot)((DestinationScreen)ScreenManager.Instance.CurrentScreen).DestinationTypeRoot).m_microGameDance; }
	}

	protected override void SpawnInCustomers()
	{
		GameModeDestinationDance destinationDance = (GameModeDestinationDance)m_gameMode;
		SpawnInCustomers( destinationDance.m_maxCustomersForStage, destinationDance.m_maxActiveCustomers, destinationDance.m_minCustomerSpawnTime, destinationDance.m_maxCustomerSpawnTime );
	}

	protected override bool SpawnInCustomer( Character characterTemplate )
	{
		Station danceStation = StationManager.Instance.FindRandomAvailableStationOfType( Station.StationType.Waiting, Character.CharacterType.Customer );
		GameModeDestinationDanceCustomer destinationDanceCustomer;
		if ( danceStation == null || !SpawnCustomer( danceStation, out destinationDanceCustomer ) )
		{
			return false;
		}

		if ( destinationDanceCustomer != null )
		{
			// ObjectPoolReset clears a pooled dancer's leaving state.
			destinationDanceCustomer.ObjectPoolReset();
			if ( destinationDanceCustomer.SatisfactionController != null )
			{
				destinationDanceCustomer.SatisfactionController.Owner = destinationDanceCustomer.Customer;
				// Each dancer starts at half satisfaction, which only the dance game's hits and misses
				// change.
				destinationDanceCustomer.SatisfactionController.SetSatisfaction( .5f );
				destinationDanceCustomer.SatisfactionController.FillAutomaticallyBasedOnDesiredService = false;
			}
		}
		return true;
	}
}
