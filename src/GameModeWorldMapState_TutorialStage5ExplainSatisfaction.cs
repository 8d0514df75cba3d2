using System;
using UnityEngine;

/// <summary>
/// Satisfaction step. It marks the step as seen, shows its overlay, and moves to the back-to-agency
/// step when the player taps the overlay's first button.
/// </summary>
public class GameModeWorldMapState_TutorialStage5ExplainSatisfaction : GameModeWorldMapState
{
	#region Interface

    //#################################################################
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="name"> Name of the state </param>
    /// <param name="gameStateController"> gameModelController for the state to use </param>
    //#################################################################
    public GameModeWorldMapState_TutorialStage5ExplainSatisfaction( string name, GameStateController gameStateController ) : base( name, gameStateController ) { }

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
		// The step is marked as seen on entry, before the player taps.
		ProfileManager.PlayerProfile profile = ProfileManager.Instance.CurrentPlayerProfile;
		//Setup delegates for continuing the tutorial
		worldMapRoot.m_stage05_ExplainSatisfaction.m_buttons[0].SetInputDelegate(ButtonInputDelegate);
		//Set HasSeenTutorial to true
		profile.SetHasSeenTutorial(Global.TutorialType.WorldMapExplainSatisfaction, true);
		//Render the tutorial
		gameModeWorldMap.ShowTutorialGroup(worldMapRoot.m_stage05_ExplainSatisfaction, true);
		//Change render queue for the satisfaction badge
		int baseRenderQueue = ScreenManager.Instance.m_fullScreenDarknessLayer.renderer.material.renderQueue;
		
		// All three bar arrows are hidden. Each is a sibling of its bar, and a missing
		// "ActiveArrow" child makes the .gameObject access throw.
		GameObject baseObj = worldMapRoot.m_worldMapInterfaceScreen.m_worldMapLogBook.m_excitementProgressBar.transform.parent.FindChild("ActiveArrow").gameObject;
		baseObj.SetActiveRecursively(false);
		baseObj = worldMapRoot.m_worldMapInterfaceScreen.m_worldMapLogBook.m_appealProgressBar.transform.parent.FindChild("ActiveArrow").gameObject;
		baseObj.SetActiveRecursively(false);
		baseObj = worldMapRoot.m_worldMapInterfaceScreen.m_worldMapLogBook.m_satisfactionProgressBar.transform.parent.FindChild("ActiveArrow").gameObject;
		baseObj.SetActiveRecursively(false);
		
		// Only the satisfaction badge is raised here. The other badges keep whatever order earlier
		// steps left them at.
		baseObj = worldMapRoot.m_worldMapInterfaceScreen.m_worldMapLogBook.m_satisfactionProgressBar.transform.FindChild("Badge").gameObject;
		RenderQueue rq = baseObj.GetComponent<RenderQueue>();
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

        // Every pointer event is ignored except a tap on m_buttons[0].
        if(pointerInfo.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            if(pointerInfo.targetObj == worldMapRoot.m_stage05_ExplainSatisfaction.m_buttons[0])
            {
                AudioManager.Instance.PlayDefaultButtonClick();
                // This must match the registered name of the back-to-agency state.
                m_gameMode.GameStateController.ChangeState("TutorialStage6BackToAgency", null, null);
            }
        }
	}
}
