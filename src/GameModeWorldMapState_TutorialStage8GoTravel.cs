/// <summary>
/// Go-travel step. It raises and enables the active travel button and keeps the departures label
/// above the darkness. It sets no delegate and no profile flag, so it never changes state by
/// itself.
/// </summary>
public class GameModeWorldMapState_TutorialStage8GoTravel : GameModeWorldMapState
{
    #region Interface

    //#################################################################
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="name"> Name of the state </param>
    /// <param name="gameStateController"> gameModelController for the state to use </param>
    //#################################################################
    public GameModeWorldMapState_TutorialStage8GoTravel( string name, GameStateController gameStateController ) : base( name, gameStateController ) { }

    //#################################################################
    /// <summary>
    /// Which initialization to do when this state is entered.
    /// </summary>
    /// <param name="param1">Optional param set by previous state</param>
    /// <param name="param2">Optional param set by previous state</param>
    //#################################################################
    public override void Enter( object param1, object param2 )
    {
		// These casts throw unless the world map screen and its GameModeWorldMap mode are current.
		WorldMapRoot worldMapRoot = ((WorldMapScreen)ScreenManager.Instance.CurrentScreen).WorldMapRoot;
		GameModeWorldMap gameModeWorldMap = ((GameModeWorldMap)ScreenManager.Instance.CurrentScreen.GameMode);
		//Render the tutorial
		gameModeWorldMap.ShowTutorialGroup(worldMapRoot.m_stage08_GoTravel, true);
		//Change render queue for button
		int baseRenderQueue = ScreenManager.Instance.m_fullScreenDarknessLayer.renderer.material.renderQueue;

		// Showing and enabling the button happen only when it has a RenderQueue.
		RenderQueue rq = worldMapRoot.m_worldMapInterfaceScreen.m_worldMapLogBook.m_travelButtonActive.GetComponent<RenderQueue>();
		if(rq != null)
		{
			rq.SetMaterialRenderQueueOrder(baseRenderQueue + 1);
			worldMapRoot.m_worldMapInterfaceScreen.m_worldMapLogBook.m_travelButtonActive.gameObject.SetActiveRecursively(true);
			worldMapRoot.m_worldMapInterfaceScreen.m_worldMapLogBook.m_travelButtonActive.controlIsEnabled = true;
		}
		
		// The button label and the departures backing share base + 2. The departures label stays
		// at base + 3 so it draws over its backing.
		rq = worldMapRoot.m_worldMapInterfaceScreen.m_worldMapLogBook.m_travelButtonActive.transform.FindChild("Label").gameObject.GetComponent<RenderQueue>();
		if(rq != null)
		{
			rq.SetMaterialRenderQueueOrder(baseRenderQueue + 2);
		}

		rq = worldMapRoot.m_worldMapInterfaceScreen.m_worldMapLogBook.m_departuresReadyLabel.transform.parent.gameObject.GetComponent<RenderQueue>();
		if(rq != null)
		{
			rq.SetMaterialRenderQueueOrder(baseRenderQueue + 2);
		}
		
		rq = worldMapRoot.m_worldMapInterfaceScreen.m_worldMapLogBook.m_departuresReadyLabel.GetComponent<RenderQueue>();
		if(rq != null)
		{
			rq.SetMaterialRenderQueueOrder(baseRenderQueue + 3);
		}
    }

	//#################################################################
    /// <summary>
    /// Which unintialization to do when this state is exited.
    /// </summary>
    //#################################################################
    public override void Exit()
    {
    }

    //#################################################################
    /// <summary>
    /// Update the state. Called once per frame.
    /// </summary> 
    //#################################################################
    public override void Update()
    {
    }
	#endregion
}
