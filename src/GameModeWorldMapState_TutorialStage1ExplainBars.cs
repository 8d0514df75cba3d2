using System;
using UnityEngine;

/// <summary>
/// First tutorial step. It marks the step as seen, shows the bars overlay, and moves to the agency
/// button step when the player taps the overlay's first button. Exit restores nothing, so anything
/// hidden or reordered here stays that way in the next step.
/// </summary>
public class GameModeWorldMapState_TutorialStage1ExplainBars : GameModeWorldMapState
{
	#region Interface

    //#################################################################
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="name"> Name of the state </param>
    /// <param name="gameStateController"> gameModelController for the state to use </param>
    //#################################################################
    public GameModeWorldMapState_TutorialStage1ExplainBars( string name, GameStateController gameStateController ) : base( name, gameStateController ) { }

    //#################################################################
    /// <summary>
    /// Which initialization to do when this state is entered.
    /// </summary>
    /// <param name="param1">Optional param set by previous state</param>
    /// <param name="param2">Optional param set by previous state</param>
    //#################################################################
    public override void Enter( object param1, object param2 )
    {
		// These casts throw unless the current screen is a WorldMapScreen and its game mode is a
		// GameModeWorldMap. param1 and param2 are not used.
		WorldMapRoot worldMapRoot = ((WorldMapScreen)ScreenManager.Instance.CurrentScreen).WorldMapRoot;
		GameModeWorldMap gameModeWorldMap = ((GameModeWorldMap)ScreenManager.Instance.CurrentScreen.GameMode);
		// This profile is marked as having seen the step on entry, before any tap, so the step
		// counts as seen even if the player never taps on.
		ProfileManager.PlayerProfile profile = ProfileManager.Instance.CurrentPlayerProfile;
		//Setup delegates for continuing the tutorial
		worldMapRoot.m_stage01_ExplainBars.m_buttons[0].SetInputDelegate(ButtonInputDelegate);
		//Set HasSeenTutorial to true
		profile.SetHasSeenTutorial(Global.TutorialType.WorldMapExplainBars, true);
		//Render the tutorial
		gameModeWorldMap.ShowTutorialGroup(worldMapRoot.m_stage01_ExplainBars, true);
		//Change render queue for ExplainBar UI
		int baseRenderQueue = ScreenManager.Instance.m_fullScreenDarknessLayer.renderer.material.renderQueue;
		
		// The arrow is a sibling of the bar and is found through the bar's parent. If there is no
		// "ActiveArrow" child, FindChild returns null and the .gameObject access throws.
		// SetActiveRecursively hides the arrow's children too.
		GameObject baseObj = worldMapRoot.m_worldMapInterfaceScreen.m_worldMapLogBook.m_excitementProgressBar.transform.parent.FindChild("ActiveArrow").gameObject;
		baseObj.SetActiveRecursively(false);
		
		// Both play buttons are hidden here. The agency button step later shows and enables only
		// the active one.
		baseObj = worldMapRoot.m_worldMapInterfaceScreen.m_worldMapLogBook.m_playButton.gameObject;
		baseObj.SetActiveRecursively(false);
		baseObj = worldMapRoot.m_worldMapInterfaceScreen.m_worldMapLogBook.m_playButtonActive.gameObject;
		baseObj.SetActiveRecursively(false);
		
		// Each badge is put one queue slot after the full-screen darkness layer so it draws on top
		// of it. For example, darkness at 3000 puts the badges at 3001. A badge with no
		// RenderQueue component keeps its order and stays darkened.
		baseObj = worldMapRoot.m_worldMapInterfaceScreen.m_worldMapLogBook.m_excitementProgressBar.transform.FindChild("Badge").gameObject;
		RenderQueue rq = baseObj.GetComponent<RenderQueue>();
		if(rq != null)
		{
			rq.SetMaterialRenderQueueOrder(baseRenderQueue + 1);
		}
		baseObj = worldMapRoot.m_worldMapInterfaceScreen.m_worldMapLogBook.m_appealProgressBar.transform.FindChild("Badge").gameObject;
		rq = baseObj.GetComponent<RenderQueue>();
		if(rq != null)
		{
			rq.SetMaterialRenderQueueOrder(baseRenderQueue + 1);
		}
		baseObj = worldMapRoot.m_worldMapInterfaceScreen.m_worldMapLogBook.m_satisfactionProgressBar.transform.FindChild("Badge").gameObject;
		rq = baseObj.GetComponent<RenderQueue>();
		if(rq != null)
		{
			rq.SetMaterialRenderQueueOrder(baseRenderQueue + 1);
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

        // Only a tap on the overlay's first button advances. Other pointer events and other
        // targets are ignored, and the click sound plays before the state changes.
        if(pointerInfo.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            if(pointerInfo.targetObj == worldMapRoot.m_stage01_ExplainBars.m_buttons[0])
            {
                AudioManager.Instance.PlayDefaultButtonClick();
                // This must match the name the next state is registered under in the controller.
                m_gameMode.GameStateController.ChangeState("TutorialStage2ExplainAgencyButton", null, null);
            }
        }
	}
}
