using UnityEngine;

/// <summary>
/// Arrival on the world map: saves the profile, waits for the fade-in, then ranks up when all three
/// bars are full, shows pending rank dialogs or tutorial steps, or goes idle.
/// </summary>
public class GameModeWorldMapState_Intro : GameModeWorldMapState
{
	public GameModeWorldMapState_Intro(string name, GameStateController gameStateController)
		: base(name, gameStateController)
	{
	}

	public override void Enter(object param1, object param2)
	{
		// The results of the day, trip or shopping just finished arrive with this screen; saving
		// here keeps them even if the game is not quit cleanly.
		ProfileManager.Instance.WriteProfiles();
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

		ProfileManager.PlayerProfile profile = ProfileManager.Instance.CurrentPlayerProfile;
		RankManager.ServiceRank serviceRank = profile.GetServiceRank(Game.CurrentLocation);

		if (serviceRank < RankManager.ServiceRank.Rank5 &&
			RankManager.GetAppealProgress() >= 1.0f &&
			RankManager.GetSatisfactionProgress() >= 1.0f &&
			RankManager.GetExcitementProgress() >= 1.0f)
		{
			m_gameMode.GameStateController.ChangeState("RankUp", null, null);
		}
		else if (HasDialogsToShow(profile, serviceRank))
		{
			m_gameMode.GameStateController.ChangeState("ShowDialogs", null, null);
		}
		else
		{
			m_gameMode.GameStateController.ChangeState("Idle", null, null);
		}
	}

	/// <summary>
	/// True when ShowDialogs has something to show: an unseen rank sequence for the current rank, or
	/// one of the tutorial steps it starts (same conditions, same order).
	/// </summary>
	private bool HasDialogsToShow(ProfileManager.PlayerProfile profile, RankManager.ServiceRank serviceRank)
	{
		if (!profile.GetHasSeenRankUpSequenceFor(Game.CurrentLocation, serviceRank) &&
			((GameModeWorldMap)m_gameMode).GetRankUpSequence(Game.CurrentLocation, serviceRank) != null)
		{
			return true;
		}

		bool seenBars = profile.GetHasSeenTutorial(Global.TutorialType.WorldMapExplainBars);
		bool seenMoneyEarned = profile.GetHasSeenTutorial(Global.TutorialType.WorldMapExplainMoneyEarned);
		bool seenSatisfaction = profile.GetHasSeenTutorial(Global.TutorialType.WorldMapExplainSatisfaction);
		bool seenPlaneFull = profile.GetHasSeenTutorial(Global.TutorialType.WorldMapPlaneFull);

		if (!seenBars ||
			(seenBars && !seenMoneyEarned && profile.GetMoneyAvailable(Game.CurrentLocation) > 0) ||
			(seenMoneyEarned && !seenSatisfaction && profile.GetLocationData(Game.CurrentLocation).m_appealEarned > 0))
		{
			return true;
		}

		if (seenSatisfaction && !seenPlaneFull)
		{
			for (int i = 0; i < 12; i++)
			{
				ProfileManager.PlayerProfile.FlightData flightData = profile.GetFlightData(Game.CurrentLocation, (Global.FlightDestinationType)i);
				if (flightData != null && flightData.m_numPassengers >= Global.GetMaxPlaneSeats())
				{
					return true;
				}
			}
		}

		return false;
	}
}
