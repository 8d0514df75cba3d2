/*
 * Plays the rank-up dialogs the player has not yet seen for the current location and rank, then
 * routes to the next tutorial or screen. Enter looks up the sequence through the world-map game
 * mode, and Update steps through a small state machine: ShowNextAction starts an action,
 * ShowingAction waits until that action's dialog object goes inactive, then control returns to
 * ShowNextAction. When no actions remain, or there was no sequence, the sequence is marked seen
 * and the first tutorial whose conditions hold takes over; with no tutorial due, a recent rank-up
 * may lead to the outro story or the agency map. Finished has no case in Update, so the state does
 * nothing further until the controller changes state.
 */
using UnityEngine;

public class GameModeWorldMapState_ShowDialogs : GameModeWorldMapState
{
	private enum SubState
	{
		ShowNextAction,
		ShowingAction,
		Finished
	}

	/// <summary>
	/// Stays null when the sequence was already seen, so the first Update goes straight to the
	/// finishing branch.
	/// </summary>
	private GameModeWorldMap.RankUpSequence m_rankUpSequence;

	private GameModeWorldMapState_ShowDialogs.SubState m_subState;

	/// <summary>
	/// Index of the next action to start; it advances after every action, whether or not it shows a
	/// dialog.
	/// </summary>
	private int m_nextRankUpSequenceActionNumber;

	/// <summary>
	/// Kept so ShowingAction can poll the dialog that ShowNextAction opened.
	/// </summary>
	private GameModeWorldMap.RankUpAction m_currentAction;

	public GameModeWorldMapState_ShowDialogs(string name, GameStateController gameStateController)
		: base(name, gameStateController)
	{
	}

	public override void Enter(object param1, object param2)
	{
		ProfileManager.PlayerProfile currentPlayerProfile = ProfileManager.Instance.CurrentPlayerProfile;
		// Reset on every entry so a sequence from an earlier visit is not replayed.
		this.m_rankUpSequence = null;
		this.m_subState = GameModeWorldMapState_ShowDialogs.SubState.ShowNextAction;
		if (!currentPlayerProfile.GetHasSeenRankUpSequenceFor(Game.CurrentLocation, currentPlayerProfile.GetServiceRank(Game.CurrentLocation)))
		{
			this.m_rankUpSequence = ((GameModeWorldMap)this.m_gameMode).GetRankUpSequence(Game.CurrentLocation, currentPlayerProfile.GetServiceRank(Game.CurrentLocation));
			this.m_nextRankUpSequenceActionNumber = 0;
		}
	}

	public override void Exit()
	{
	}

	public override void Update()
	{
		switch (this.m_subState)
		{
		case GameModeWorldMapState_ShowDialogs.SubState.ShowNextAction:
			// Example: with a three-action sequence, indices 0, 1 and 2 are started in turn, and
			// the fourth pass through here takes the else branch.
			if (this.m_rankUpSequence != null && this.m_nextRankUpSequenceActionNumber < this.m_rankUpSequence.m_actions.Length)
			{
				this.m_subState = GameModeWorldMapState_ShowDialogs.SubState.ShowingAction;
				this.m_currentAction = this.m_rankUpSequence.m_actions[this.m_nextRankUpSequenceActionNumber];
				if (this.m_currentAction.m_actionType == GameModeWorldMap.RankUpActionType.ShowDialog)
				{
					// An empty string leaves that part of the dialog unchanged; any other value is
					// passed through TextManager.GetText before being set.
					if (this.m_currentAction.m_headerString != string.Empty)
					{
						this.m_currentAction.m_dialog.SetHeaderString(TextManager.Instance.GetText(this.m_currentAction.m_headerString));
					}
					if (this.m_currentAction.m_body1String != string.Empty)
					{
						this.m_currentAction.m_dialog.SetBody1String(TextManager.Instance.GetText(this.m_currentAction.m_body1String));
					}
					if (this.m_currentAction.m_body2String != string.Empty)
					{
						this.m_currentAction.m_dialog.SetBody2String(TextManager.Instance.GetText(this.m_currentAction.m_body2String));
					}
					if (this.m_currentAction.m_imageAnimationName != string.Empty)
					{
						this.m_currentAction.m_dialog.PlayImageAnimation(this.m_currentAction.m_imageAnimationName, this.m_currentAction.m_imageAnimationFrame);
					}
					if (this.m_currentAction.m_imageAnimationName2 != string.Empty)
					{
						this.m_currentAction.m_dialog.PlayImageAnimation2(this.m_currentAction.m_imageAnimationName2, this.m_currentAction.m_imageAnimationFrame2);
					}
					// The window is opened only after all its text and animations are set.
					this.m_currentAction.m_dialog.ShowWindow(true);
				}
				this.m_nextRankUpSequenceActionNumber++;
			}
			else
			{
				// Moving to Finished first makes this branch run only once per entry.
				this.m_subState = GameModeWorldMapState_ShowDialogs.SubState.Finished;
				ProfileManager.PlayerProfile currentPlayerProfile = ProfileManager.Instance.CurrentPlayerProfile;
				// Marking the sequence as seen makes the next Enter for this location and rank
				// skip the lookup.
				currentPlayerProfile.SetHasSeenRankUpSequenceFor(Game.CurrentLocation, currentPlayerProfile.GetServiceRank(Game.CurrentLocation), true);
				int fullFlightCount = 0;
				// A flight counts as full when its passenger count reaches
				// Global.GetMaxPlaneSeats(). Destination types without flight data are skipped.
				for (int i = 0; i < 12; i++)
				{
					ProfileManager.PlayerProfile.FlightData flightData = currentPlayerProfile.GetFlightData(Game.CurrentLocation, (Global.FlightDestinationType)i);
					if (flightData != null && flightData.m_numPassengers >= Global.GetMaxPlaneSeats())
					{
						fullFlightCount++;
					}
				}
				// The tutorials are chained: each later branch requires the previous tutorial to
				// be seen. Example: bars seen, money tutorial unseen, no money available, so no
				// branch matches and control falls to the else.
				if (!currentPlayerProfile.GetHasSeenTutorial(Global.TutorialType.WorldMapExplainBars))
				{
					this.m_gameMode.GameStateController.ChangeState("TutorialStage1ExplainBars", null, null);
				}
				else if (currentPlayerProfile.GetHasSeenTutorial(Global.TutorialType.WorldMapExplainBars) && !currentPlayerProfile.GetHasSeenTutorial(Global.TutorialType.WorldMapExplainMoneyEarned) && currentPlayerProfile.GetMoneyAvailable(Game.CurrentLocation) > 0)
				{
					this.m_gameMode.GameStateController.ChangeState("TutorialStage3MoneyEarned", null, null);
				}
				else if (currentPlayerProfile.GetHasSeenTutorial(Global.TutorialType.WorldMapExplainMoneyEarned) && !currentPlayerProfile.GetHasSeenTutorial(Global.TutorialType.WorldMapExplainSatisfaction) && currentPlayerProfile.GetLocationData(Game.CurrentLocation).m_appealEarned > 0)
				{
					this.m_gameMode.GameStateController.ChangeState("TutorialStage5ExplainSatisfaction", null, null);
				}
				else if (currentPlayerProfile.GetHasSeenTutorial(Global.TutorialType.WorldMapExplainSatisfaction) && !currentPlayerProfile.GetHasSeenTutorial(Global.TutorialType.WorldMapPlaneFull) && fullFlightCount > 0)
				{
					this.m_gameMode.GameStateController.ChangeState("TutorialStage7PlaneFull", null, null);
				}
				else
				{
					// The cast assumes the world map screen is the current screen.
					WorldMapScreen worldMapScreen = (WorldMapScreen)ScreenManager.Instance.CurrentScreen;
					// Without a recent rank-up the player simply stays on the world map.
					if (worldMapScreen.m_justRankedUp)
					{
						// The top rank at Location3 plays the outro. Rank3 or more, which unlocks
						// the next location (Global.IsLocationUnlocked), at a location ordered
						// before Location3 opens the agency map. This relies on the order of the
						// LocationType enum.
						if (currentPlayerProfile.GetServiceRank(Game.CurrentLocation) >= RankManager.ServiceRank.Rank5 && Game.CurrentLocation == Global.LocationType.Location3)
						{
							Game.CurrentStoryType = Global.StoryType.Outro;
							ScreenManager.Instance.LoadAndChangeScreen(ScreenManager.ScreenType.Story, false);
						}
						else if (currentPlayerProfile.GetServiceRank(Game.CurrentLocation) >= RankManager.ServiceRank.Rank3 && Game.CurrentLocation < Global.LocationType.Location3)
						{
							ScreenManager.Instance.LoadAndChangeScreen(ScreenManager.ScreenType.AgencyMap, false);
						}
					}
				}
			}
			break;
		case GameModeWorldMapState_ShowDialogs.SubState.ShowingAction:
			// The dialog counts as closed once its game object is inactive, which is checked
			// through the legacy active property.
			if (!this.m_currentAction.m_dialog.gameObject.active)
			{
				this.m_subState = GameModeWorldMapState_ShowDialogs.SubState.ShowNextAction;
			}
			break;
		}
	}
}
