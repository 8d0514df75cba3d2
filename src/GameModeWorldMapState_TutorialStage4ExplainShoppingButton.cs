using UnityEngine;

/// <summary>
/// Shopping button step. It raises and enables the active shopping button. No delegate or profile
/// flag is set here, so this class never changes state by itself.
/// </summary>
public class GameModeWorldMapState_TutorialStage4ExplainShoppingButton : GameModeWorldMapState
{
    #region Interface

    //#################################################################
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="name"> Name of the state </param>
    /// <param name="gameStateController"> gameModelController for the state to use </param>
    //#################################################################
    public GameModeWorldMapState_TutorialStage4ExplainShoppingButton( string name, GameStateController gameStateController ) : base( name, gameStateController ) { }

    //#################################################################
    /// <summary>
    /// Which initialization to do when this state is entered.
    /// </summary>
    /// <param name="param1">Optional param set by previous state</param>
    /// <param name="param2">Optional param set by previous state</param>
    //#################################################################
    public override void Enter( object param1, object param2 )
    {
		WorldMapRoot worldMapRoot = ((WorldMapScreen)ScreenManager.Instance.CurrentScreen).WorldMapRoot;
		GameModeWorldMap gameModeWorldMap = ((GameModeWorldMap)ScreenManager.Instance.CurrentScreen.GameMode);
		//Render the tutorial
		gameModeWorldMap.ShowTutorialGroup(worldMapRoot.m_stage04_ExplainShoppingButton, true);
		//Change render queue for button
		int baseRenderQueue = ScreenManager.Instance.m_fullScreenDarknessLayer.renderer.material.renderQueue;
		// The button is shown and enabled only when it has a RenderQueue. Without one it stays
		// hidden, as the money step left it.
		RenderQueue rq = worldMapRoot.m_worldMapInterfaceScreen.m_worldMapLogBook.m_shoppingButtonActive.GetComponent<RenderQueue>();
		if(rq != null)
		{
			rq.SetMaterialRenderQueueOrder(baseRenderQueue + 1);
			worldMapRoot.m_worldMapInterfaceScreen.m_worldMapLogBook.m_shoppingButtonActive.gameObject.SetActiveRecursively(true);
			worldMapRoot.m_worldMapInterfaceScreen.m_worldMapLogBook.m_shoppingButtonActive.controlIsEnabled = true;
		}
		
		// The label at base + 2 draws over its button at base + 1.
		rq = worldMapRoot.m_worldMapInterfaceScreen.m_worldMapLogBook.m_shoppingButtonActive.transform.FindChild("Label").gameObject.GetComponent<RenderQueue>();
		if(rq != null)
		{
			rq.SetMaterialRenderQueueOrder(baseRenderQueue + 2);
		}
		
		// The excitement badge drops below the darkness (base - 1). The appeal badge keeps any
		// order an earlier step gave it.
		GameObject baseObj = worldMapRoot.m_worldMapInterfaceScreen.m_worldMapLogBook.m_excitementProgressBar.transform.FindChild("Badge").gameObject;
		rq = baseObj.GetComponent<RenderQueue>();
		if(rq != null)
		{
			rq.SetMaterialRenderQueueOrder(baseRenderQueue - 1);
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
