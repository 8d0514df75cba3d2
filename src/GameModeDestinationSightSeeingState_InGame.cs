/*
 * The in-game state for sightseeing reuses the beach round of its base class but takes its spawn
 * limits and visitor tuning from the game mode. That game mode must be a
 * GameModeDestinationSightSeeing, because both spawn overrides cast m_gameMode to it. Each spawn
 * puts a visitor at a random free waiting station, then resets and configures it. StartRound is
 * overridden with an empty body, so the base version is never run from here.
 */
using UnityEngine;

/// <summary>
/// The sightseeing round, as at the beach: visitors arrive at the waiting spots until the day ends
/// and then ask to see the sights, take pictures and get information.
/// </summary>
public class GameModeDestinationSightSeeingState_InGame : GameModeDestinationBeachState_InGame
{
	public GameModeDestinationSightSeeingState_InGame( string name, GameStateController gameStateController ) : base( name, gameStateController )
	{
	}

	protected override void StartRound()
	{
	}

	protected override void SpawnInCustomers()
	{
		GameModeDestinationSightSeeing destinationSightSeeing = (GameModeDestinationSightSeeing)m_gameMode;
		SpawnInCustomers( destinationSightSeeing.m_maxCustomersForStage, destinationSightSeeing.m_maxActiveCustomers, destinationSightSeeing.m_minCustomerSpawnTime, destinationSightSeeing.m_maxCustomerSpawnTime );
	}

	protected override bool SpawnInCustomer( Character characterTemplate )
	{
		Station waitingStation = StationManager.Instance.FindRandomAvailableStationOfType( Station.StationType.Waiting, Character.CharacterType.Customer );
		GameModeDestinationSightSeeingCustomer destinationSightSeeingCustomer;
		// The short-circuit means SpawnCustomer is tried only when a free waiting station was
		// found; in either failing case nothing is configured and false is returned.
		if ( waitingStation == null || !SpawnCustomer( waitingStation, out destinationSightSeeingCustomer ) )
		{
			return false;
		}

		// A spawn that succeeds but yields no visitor still returns true; it just gets none of the
		// settings below.
		if ( destinationSightSeeingCustomer != null )
		{
			GameModeDestinationSightSeeing destinationSightSeeing = (GameModeDestinationSightSeeing)m_gameMode;
			// The pooled visitor is reset first, so the game-mode values copied after it are the
			// ones that remain.
			destinationSightSeeingCustomer.ObjectPoolReset();
			destinationSightSeeingCustomer.m_minCustomerDecisionTime = destinationSightSeeing.m_minCustomerDecisionTime;
			destinationSightSeeingCustomer.m_maxCustomerDecisionTime = destinationSightSeeing.m_maxCustomerDecisionTime;
			destinationSightSeeingCustomer.m_serviceSatisfactionBoost = destinationSightSeeing.m_serviceSatisfactionBoost;

			if ( destinationSightSeeingCustomer.SatisfactionController != null )
			{
				destinationSightSeeingCustomer.SatisfactionController.Owner = destinationSightSeeingCustomer.Customer;
				// Each visitor starts at half satisfaction.
				destinationSightSeeingCustomer.SatisfactionController.SetSatisfaction( .5f );
				destinationSightSeeingCustomer.SatisfactionController.FillDuration = destinationSightSeeing.m_satisfactionFillDuration;
				destinationSightSeeingCustomer.SatisfactionController.DrainDuration = destinationSightSeeing.m_satisfactionDrainDuration;
			}
		}
		return true;
	}
}
