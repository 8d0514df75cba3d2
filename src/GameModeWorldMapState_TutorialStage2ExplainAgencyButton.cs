using UnityEngine;

/// <summary>
/// Agency button step. It raises the active play button above the darkness and enables it. It sets
/// no input delegate and no profile flag, so this class never changes state by itself.
/// </summary>
public class GameModeWorldMapState_TutorialStage2ExplainAgencyButton : GameModeWorldMapState
{
    #region Interface

    //#################################################################
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="name"> Name of the state </param>
    /// <param name="gameStateController"> gameModelController for the state to use </param>
    //#################################################################
    public GameModeWorldMapState_TutorialStage2ExplainAgencyButton( string name, GameStateController gameStateController ) : base( name, gameStateController ) { }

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
		gameModeWorldMap.ShowTutorialGroup(worldMapRoot.m_stage02_ExplainAgencyButton, true);
		//Change render queue for button
		int baseRenderQueue = ScreenManager.Instance.m_fullScreenDarknessLayer.renderer.material.renderQueue;
		// Showing and enabling the button happen inside the null check, so a button without a
		// RenderQueue stays hidden, as the bars step left it.
		RenderQueue rq = worldMapRoot.m_worldMapInterfaceScreen.m_worldMapLogBook.m_playButtonActive.GetComponent<RenderQueue>();
		if(rq != null)
		{
			rq.SetMaterialRenderQueueOrder(baseRenderQueue + 1);
			worldMapRoot.m_worldMapInterfaceScreen.m_worldMapLogBook.m_playButtonActive.gameObject.SetActiveRecursively(true);
			worldMapRoot.m_worldMapInterfaceScreen.m_worldMapLogBook.m_playButtonActive.controlIsEnabled = true;
		}
		
		// The label goes one slot above its button (base + 2) so it draws over it, for example
		// 3002 over 3001.
		rq = worldMapRoot.m_worldMapInterfaceScreen.m_worldMapLogBook.m_playButtonActive.transform.FindChild("Label").gameObject.GetComponent<RenderQueue>();
		if(rq != null)
		{
			rq.SetMaterialRenderQueueOrder(baseRenderQueue + 2);
		}
		
		// Putting these badges one slot before the darkness layer (base - 1) darkens them again
		// after the bars step raised them.
		GameObject baseObj = worldMapRoot.m_worldMapInterfaceScreen.m_worldMapLogBook.m_appealProgressBar.transform.FindChild("Badge").gameObject;
		rq = baseObj.GetComponent<RenderQueue>();
		if(rq != null)
		{
			rq.SetMaterialRenderQueueOrder(baseRenderQueue - 1);
		}
		baseObj = worldMapRoot.m_worldMapInterfaceScreen.m_worldMapLogBook.m_satisfactionProgressBar.transform.FindChild("Badge").gameObject;
		rq = baseObj.GetComponent<RenderQueue>();
		if(rq != null)
		{
			rq.SetMaterialRenderQueueOrder(baseRenderQueue - 1);
		}
		baseObj = worldMapRoot.m_worldMapInterfaceScreen.m_worldMapLogBook.m_excitementProgressBar.transform.FindChild("Badge").gameObject;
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
