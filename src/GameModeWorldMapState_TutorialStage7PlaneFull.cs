using System;
using UnityEngine;

/// <summary>
/// Plane full step. It marks the step as seen, lifts the satisfaction badge and the departures
/// label, and moves to the go-travel step when the player taps the overlay's first button. Exit
/// restores nothing.
/// </summary>
public class GameModeWorldMapState_TutorialStage7PlaneFull : GameModeWorldMapState
{
	#region Interface

    //#################################################################
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="name"> Name of the state </param>
    /// <param name="gameStateController"> gameModelController for the state to use </param>
    //#################################################################
    public GameModeWorldMapState_TutorialStage7PlaneFull( string name, GameStateController gameStateController ) : base( name, gameStateController ) { }

    //#################################################################
    /// <summary>
    /// Which initialization to do when this state is entered.
    /// </summary>
    /// <param name="param1">Optional param set by previous state</param>
    /// <param name="param2">Optional param set by previous state</param>
    //#################################################################
    public override void Enter( object param1, object param2 )
    {
		// These casts require a WorldMapScreen to be current and its mode to be a
		// GameModeWorldMap.
		WorldMapRoot worldMapRoot = ((WorldMapScreen)ScreenManager.Instance.CurrentScreen).WorldMapRoot;
		GameModeWorldMap gameModeWorldMap = ((GameModeWorldMap)ScreenManager.Instance.CurrentScreen.GameMode);
		// The step is marked as seen on entry, before any tap.
		ProfileManager.PlayerProfile profile = ProfileManager.Instance.CurrentPlayerProfile;
		//Setup delegates for continuing the tutorial
		worldMapRoot.m_stage07_PlaneFull.m_buttons[0].SetInputDelegate(ButtonInputDelegate);
		//Set HasSeenTutorial to true
		profile.SetHasSeenTutorial(Global.TutorialType.WorldMapPlaneFull, true);
		//Render the tutorial
		gameModeWorldMap.ShowTutorialGroup(worldMapRoot.m_stage07_PlaneFull, true);
		//Change render queue for the satisfaction badge and departures label
		int baseRenderQueue = ScreenManager.Instance.m_fullScreenDarknessLayer.renderer.material.renderQueue;
		
		// The three arrows are siblings of their bars. Each must exist, or the .gameObject access
		// throws.
		GameObject baseObj = worldMapRoot.m_worldMapInterfaceScreen.m_worldMapLogBook.m_excitementProgressBar.transform.parent.FindChild("ActiveArrow").gameObject;
		baseObj.SetActiveRecursively(false);
		baseObj = worldMapRoot.m_worldMapInterfaceScreen.m_worldMapLogBook.m_appealProgressBar.transform.parent.FindChild("ActiveArrow").gameObject;
		baseObj.SetActiveRecursively(false);
		baseObj = worldMapRoot.m_worldMapInterfaceScreen.m_worldMapLogBook.m_satisfactionProgressBar.transform.parent.FindChild("ActiveArrow").gameObject;
		baseObj.SetActiveRecursively(false);
		
		// The travel button is swapped for its active form. This step does not set
		// controlIsEnabled; the go-travel step raises and enables it.
		worldMapRoot.m_worldMapInterfaceScreen.m_worldMapLogBook.m_travelButton.gameObject.SetActiveRecursively(false);
		worldMapRoot.m_worldMapInterfaceScreen.m_worldMapLogBook.m_travelButtonActive.gameObject.SetActiveRecursively(true);
		
		// The satisfaction badge goes one slot above the darkness layer.
		baseObj = worldMapRoot.m_worldMapInterfaceScreen.m_worldMapLogBook.m_satisfactionProgressBar.transform.FindChild("Badge").gameObject;
		RenderQueue rq = baseObj.GetComponent<RenderQueue>();
		if(rq != null)
		{
			rq.SetMaterialRenderQueueOrder(baseRenderQueue + 1);
		}

		// Three layers sit over the darkness: the badge at base + 1, the label's parent at base +
		// 2 and the label at base + 3, so the text draws over its backing.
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

	//Delegate for button functionality
	private void ButtonInputDelegate(ref POINTER_INFO pointerInfo)
	{
		//--Shortcut to the root
		WorldMapRoot worldMapRoot = ((WorldMapScreen)ScreenManager.Instance.CurrentScreen).WorldMapRoot;

        // Only a tap on m_buttons[0] advances. Other events and targets are ignored.
        if(pointerInfo.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            if(pointerInfo.targetObj == worldMapRoot.m_stage07_PlaneFull.m_buttons[0])
            {
                AudioManager.Instance.PlayDefaultButtonClick();
                // This must match the registered name of the go-travel state.
                m_gameMode.GameStateController.ChangeState("TutorialStage8GoTravel", null, null);
            }
        }
	}
}
