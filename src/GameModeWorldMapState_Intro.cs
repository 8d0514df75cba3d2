using UnityEngine;

/// <summary>
/// Arrival on the world map: waits for the fade-in, then ranks up when all three bars are full, or
/// else shows the pending rank dialogs and tutorial steps.
/// </summary>
public class GameModeWorldMapState_Intro : GameModeWorldMapState
{
	public GameModeWorldMapState_Intro(string name, GameStateController gameStateController)
		: base(name, gameStateController)
	{
	}

	public override void Enter(object param1, object param2)
	{
	}

	public override void Exit()
	{
	}

	public override void Update()
	{
		// The rank-up animation and the tutorial overlays wait until the screen has faded in. By then
		// the log book has run its Start and shows the current bars.
		if (ScreenManager.Instance.FadeState != ScreenManager.FadeStateType.FadeInFinished)
		{
			return;
		}

		if (ProfileManager.Instance.CurrentPlayerProfile.GetServiceRank(Game.CurrentLocation) < RankManager.ServiceRank.Rank5 &&
			RankManager.GetAppealProgress() >= 1.0f &&
			RankManager.GetSatisfactionProgress() >= 1.0f &&
			RankManager.GetExcitementProgress() >= 1.0f)
		{
			m_gameMode.GameStateController.ChangeState("RankUp", null, null);
		}
		else
		{
			// Shows an unseen rank sequence or the next tutorial step, if any; with neither it has
			// nothing to do, as Idle would.
			m_gameMode.GameStateController.ChangeState("ShowDialogs", null, null);
		}
	}
}
