using System;
using UnityEngine;

/// <summary>
/// Money earned step. It marks the step as seen, shows its overlay, and moves to the shopping
/// button step when the player taps the overlay's first button. Exit undoes nothing.
/// </summary>
public class GameModeWorldMapState_TutorialStage3MoneyEarned : GameModeWorldMapState
{
	#region Interface

    //#################################################################
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="name"> Name of the state </param>
    /// <param name="gameStateController"> gameModelController for the state to use </param>
    //#################################################################
    public GameModeWorldMapState_TutorialStage3MoneyEarned( string name, GameStateController gameStateController ) : base( name, gameStateController ) { }

    //#################################################################
    /// <summary>
    /// Which initialization to do when this state is entered.
    /// </summary>
    /// <param name="param1">Optional param set by previous state</param>
    /// <param name="param2">Optional param set by previous state</param>
    //#################################################################
    public override void Enter( object param1, object param2 )
    {
		// These casts throw if the current screen is not the world map or its mode is not a
		// GameModeWorldMap.
		WorldMapRoot worldMapRoot = ((WorldMapScreen)ScreenManager.Instance.CurrentScreen).WorldMapRoot;
		GameModeWorldMap gameModeWorldMap = ((GameModeWorldMap)ScreenManager.Instance.CurrentScreen.GameMode);
		// The profile is marked on entry, so the step counts as seen even if the player leaves
		// before tapping.
		ProfileManager.PlayerProfile profile = ProfileManager.Instance.CurrentPlayerProfile;
		//Setup delegates for continuing the tutorial
		worldMapRoot.m_stage03_MoneyEarned.m_buttons[0].SetInputDelegate(ButtonInputDelegate);
		//Set HasSeenTutorial to true
		profile.SetHasSeenTutorial(Global.TutorialType.WorldMapExplainMoneyEarned, true);
		
		//Render the tutorial
		gameModeWorldMap.ShowTutorialGroup(worldMapRoot.m_stage03_MoneyEarned, true);
		//Change render queue for the bar badges
		int baseRenderQueue = ScreenManager.Instance.m_fullScreenDarknessLayer.renderer.material.renderQueue;
		
		// Both arrows are siblings of their bars. A missing "ActiveArrow" child makes FindChild
		// return null and the .gameObject access throw.
		GameObject baseObj = worldMapRoot.m_worldMapInterfaceScreen.m_worldMapLogBook.m_excitementProgressBar.transform.parent.FindChild("ActiveArrow").gameObject;
		baseObj.SetActiveRecursively(false);
		baseObj = worldMapRoot.m_worldMapInterfaceScreen.m_worldMapLogBook.m_appealProgressBar.transform.parent.FindChild("ActiveArrow").gameObject;
		baseObj.SetActiveRecursively(false);
		// Both shopping buttons are hidden here. The shopping step shows and enables only the
		// active one.
		baseObj = worldMapRoot.m_worldMapInterfaceScreen.m_worldMapLogBook.m_shoppingButton.gameObject;
		baseObj.SetActiveRecursively(false);
		baseObj = worldMapRoot.m_worldMapInterfaceScreen.m_worldMapLogBook.m_shoppingButtonActive.gameObject;
		baseObj.SetActiveRecursively(false);
		
		// The excitement and appeal badges are lifted one slot above the darkness layer. The
		// satisfaction badge keeps whatever order an earlier step gave it.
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

        // Only a tap on m_buttons[0] advances, so the overlay must hold at least one button.
        if(pointerInfo.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            if(pointerInfo.targetObj == worldMapRoot.m_stage03_MoneyEarned.m_buttons[0])
            {
                AudioManager.Instance.PlayDefaultButtonClick();
                // This must match the name the shopping button state is registered under.
                m_gameMode.GameStateController.ChangeState("TutorialStage4ExplainShoppingButton", null, null);
            }
        }
	}
}
