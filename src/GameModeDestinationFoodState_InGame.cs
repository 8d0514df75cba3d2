using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The food round: diners arrive and sit at the tables until the day ends, each table keeping one
/// satisfaction meter for the diners sitting at it.
/// </summary>
public class GameModeDestinationFoodState_InGame : GameModeDestinationBeachState_InGame
{
	public GameModeDestinationFoodState_InGame( string name, GameStateController gameStateController ) : base( name, gameStateController )
	{
	}

	protected override void StartRound()
	{
		SetupTableSatisfactionControllers();
	}

	protected override void SpawnInCustomers()
	{
		GameModeDestinationFood destinationFood = (GameModeDestinationFood)m_gameMode;
		SpawnInCustomers( destinationFood.m_maxCustomersForStage, destinationFood.m_maxActiveCustomers, destinationFood.m_minCustomerSpawnTime, destinationFood.m_maxCustomerSpawnTime );
	}

	/// <summary>
	/// Gives every table its satisfaction meter, hidden until the first diner sits down.
	/// </summary>
	private void SetupTableSatisfactionControllers()
	{
		GameModeDestinationFood destinationFood = (GameModeDestinationFood)m_gameMode;

		List<Station> tables = StationManager.Instance.GetStationsOfType( Station.StationType.FoodTable );
		if ( tables == null )
		{
			return;
		}

		foreach ( Station station in tables )
		{
			FoodTableStation table = (FoodTableStation)station;
			if ( table.SatisfactionController != null )
			{
				continue;
			}

			GameObject satisfactionControllerObject = (GameObject)Object.Instantiate( destinationFood.m_satisfactionControllerPrefab );
			satisfactionControllerObject.transform.parent = table.transform;
			satisfactionControllerObject.transform.localPosition = table.m_patienceHeartsPosition;

			SatisfactionController satisfactionController = satisfactionControllerObject.GetComponent<SatisfactionController>();
			// Owned by the table, so it drains while any diner at the table is waiting.
			satisfactionController.Owner = table;
			satisfactionController.FillDuration = destinationFood.m_satisfactionFillDuration;
			satisfactionController.DrainDuration = destinationFood.m_satisfactionDrainDuration;
			satisfactionController.ObjectPoolReset();

			table.SatisfactionController = satisfactionController;
		}
	}

	/// <summary>
	/// Diners get a table of their own until m_desiredNumSingleOccupantTables tables hold a single
	/// diner; after that they join a table where someone already sits, if one has a free seat.
	/// </summary>
	private Station ChooseTable()
	{
		GameModeDestinationFood destinationFood = (GameModeDestinationFood)m_gameMode;

		List<Station> tables = StationManager.Instance.GetStationsOfType( Station.StationType.FoodTable );
		if ( tables == null )
		{
			return null;
		}

		int numSingleOccupantTables = 0;
		List<Station> sharedTables = new List<Station>();
		foreach ( Station table in tables )
		{
			if ( table.NumReservations == 1 )
			{
				numSingleOccupantTables++;
			}
			if ( table.NumReservations > 0 && table.CheckAvailability( Character.CharacterType.Customer ) )
			{
				sharedTables.Add( table );
			}
		}

		if ( numSingleOccupantTables < destinationFood.m_desiredNumSingleOccupantTables || sharedTables.Count <= 0 )
		{
			Station emptyTable = StationManager.Instance.FindAvailableEmptyStationOfType( Station.StationType.FoodTable, Character.CharacterType.Customer );
			if ( emptyTable != null || sharedTables.Count <= 0 )
			{
				return emptyTable;
			}
		}

		return sharedTables[ Random.Range( 0, sharedTables.Count ) ];
	}

	protected override bool SpawnInCustomer( Character characterTemplate )
	{
		Station table = ChooseTable();
		if ( table == null )
		{
			return false;
		}

		GameModeDestinationFoodCustomer destinationFoodCustomer;
		return SpawnCustomer( table, out destinationFoodCustomer );
	}

	/// <summary>
	/// A diner picks its order (ObjectPoolReset, for a pooled diner too) and takes the day's decision
	/// times before it sets off: the order is drawn before its start on the path.
	/// </summary>
	protected override void PrepareCustomer( GameModeCustomer gameModeCustomer )
	{
		GameModeDestinationFood destinationFood = (GameModeDestinationFood)m_gameMode;
		GameModeDestinationFoodCustomer destinationFoodCustomer = (GameModeDestinationFoodCustomer)gameModeCustomer;
		destinationFoodCustomer.ObjectPoolReset();

		destinationFoodCustomer.m_minCustomerDecisionTime = destinationFood.m_minCustomerDecisionTime;
		destinationFoodCustomer.m_maxCustomerDecisionTime = destinationFood.m_maxCustomerDecisionTime;
		destinationFoodCustomer.m_serviceSatisfactionBoost = destinationFood.m_serviceSatisfactionBoost;
	}
}
