/*
 * Sets up the food destination mode. Awake zeroes the served-food counters and builds six named
 * states over the shared m_gameStateController, and Update advances that controller every frame.
 * LoseLife passes a lost life to the top interface bar of the current destination screen.
 * OnDestroy drops the prefab, both food arrays and all six state references.
 */
using UnityEngine;
using System;

public class GameModeDestinationFood : GameMode {

	public GameObject m_satisfactionControllerPrefab;
	public FoodPlateStation.FoodType[] m_foodSequence;
	public FoodInfo[] m_requiredRandomFood;
	public int m_numRequiredItems;
	/// <summary>
	/// These counters are public and reset to zero in Awake, so each instance of this mode starts
	/// counting from nothing.
	/// </summary>
	public int m_numCheeseCakesServed;
	public int m_numChickenServed;
	public int m_numCoffeesServedInARow;

	protected GameModeDestinationFoodState_Intro m_foodStateIntro;
	protected GameModeDestinationFoodState_InGame m_foodStateInGame;
	protected GameModeDestinationFoodState_GameOver m_foodStateGameOver;
	protected GameModeDestinationFoodState_GenericTutorial m_foodStateGenericTutorial;
	protected GameModeDestinationFoodState_FoodTutorial m_foodStateFoodTutorial;
	protected GameModeDestinationFoodState_Failed m_foodStateFailed;
	
	public int m_desiredNumSingleOccupantTables = 2;
	public int m_maxCustomersForStage = 15;
	public int m_maxActiveCustomers = 8;
	public float m_minCustomerSpawnTime = 2.0F;
	public float m_maxCustomerSpawnTime = 5.0F;
	public float m_minCustomerDecisionTime = 6.0F;
	public float m_maxCustomerDecisionTime = 15.0F;
	public float m_serviceSatisfactionBoost = 0.1F;
	public float m_satisfactionFillDuration = 40.0F;
	public float m_satisfactionDrainDuration = 60.0F;
	
	public override void Awake ()
	{
		base.Awake();
		
		m_numCheeseCakesServed = 0;
		m_numChickenServed = 0;
		m_numCoffeesServedInARow = 0;
		
		m_foodStateIntro = new GameModeDestinationFoodState_Intro("Intro", m_gameStateController);
		m_foodStateInGame = new GameModeDestinationFoodState_InGame("InGame", m_gameStateController);
		m_foodStateGameOver = new GameModeDestinationFoodState_GameOver("GameOver", m_gameStateController);
		m_foodStateGenericTutorial = new GameModeDestinationFoodState_GenericTutorial("GenericTutorial", m_gameStateController);
		m_foodStateFoodTutorial = new GameModeDestinationFoodState_FoodTutorial("FoodTutorial", m_gameStateController);
		m_foodStateFailed = new GameModeDestinationFoodState_Failed("Failed", m_gameStateController);
	}

	public override void OnDestroy ()
	{
		base.OnDestroy();

		m_satisfactionControllerPrefab = null;
		m_foodSequence = null;
		m_requiredRandomFood = null;
		m_foodStateIntro = null;
		m_foodStateInGame = null;
		m_foodStateGameOver = null;
		m_foodStateGenericTutorial = null;
		m_foodStateFoodTutorial = null;
		m_foodStateFailed = null;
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
		// Throws InvalidCastException if the current screen is not a DestinationScreen.
		DestinationRoot root = ((DestinationScreen)ScreenManager.Instance.CurrentScreen).DestinationRoot;

		root.m_destinationTopInterfaceBar.LoseLife(fromGameObject);
	}

	/// <summary>
	/// Marked serializable so Unity can show and edit the entries of m_requiredRandomFood in the
	/// inspector. Each entry pairs one food type with the amount required of it.
	/// </summary>
	[System.Serializable]
	public class FoodInfo
	{
		public FoodPlateStation.FoodType m_foodType;
		public int m_requiredAmount;
	}
}
