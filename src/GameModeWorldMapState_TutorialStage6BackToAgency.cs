using UnityEngine;

/// <summary>
/// Back-to-agency step. It brings the active play button and the excitement badge above the
/// darkness. It sets no delegate and no profile flag, so it never changes state by itself.
/// </summary>
public class GameModeWorldMapState_TutorialStage6BackToAgency : GameModeWorldMapState
{
    #region Interface

    //#################################################################
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="name"> Name of the state </param>
    /// <param name="gameStateController"> gameModelController for the state to use </param>
    //#################################################################
    public GameModeWorldMapState_TutorialStage6BackToAgency( string name, GameStateController gameStateController ) : base( name, gameStateController ) { }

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
		gameModeWorldMap.ShowTutorialGroup(worldMapRoot.m_stage06_BackToAgency, true);
		//Change render queue for button
		int baseRenderQueue = ScreenManager.Instance.m_fullScreenDarknessLayer.renderer.material.renderQueue;
		// The inactive play button is hidden, and the active one shown and enabled, only when the
		// active button has a RenderQueue. Otherwise both keep their current state.
		RenderQueue rq = worldMapRoot.m_worldMapInterfaceScreen.m_worldMapLogBook.m_playButtonActive.GetComponent<RenderQueue>();
		if(rq != null)
		{
			rq.SetMaterialRenderQueueOrder(baseRenderQueue + 1);
			worldMapRoot.m_worldMapInterfaceScreen.m_worldMapLogBook.m_playButton.gameObject.SetActiveRecursively(false);
			worldMapRoot.m_worldMapInterfaceScreen.m_worldMapLogBook.m_playButtonActive.gameObject.SetActiveRecursively(true);
			worldMapRoot.m_worldMapInterfaceScreen.m_worldMapLogBook.m_playButtonActive.controlIsEnabled = true;
		}
		
		// The label goes at base + 2 so it draws over its button.
		rq = worldMapRoot.m_worldMapInterfaceScreen.m_worldMapLogBook.m_playButtonActive.transform.FindChild("Label").gameObject.GetComponent<RenderQueue>();
		if(rq != null)
		{
			rq.SetMaterialRenderQueueOrder(baseRenderQueue + 2);
		}
		
		// The excitement badge goes above the darkness and the satisfaction badge below it (base +
		// 1 and base - 1, for example 3001 and 2999).
		GameObject baseObj = worldMapRoot.m_worldMapInterfaceScreen.m_worldMapLogBook.m_excitementProgressBar.transform.FindChild("Badge").gameObject;
		rq = baseObj.GetComponent<RenderQueue>();
		if(rq != null)
		{
			rq.SetMaterialRenderQueueOrder(baseRenderQueue + 1);
		}
		baseObj = worldMapRoot.m_worldMapInterfaceScreen.m_worldMapLogBook.m_satisfactionProgressBar.transform.FindChild("Badge").gameObject;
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
