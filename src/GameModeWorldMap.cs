/*
 * Runs the world map game mode. Awake builds the intro, idle, rank-up, dialog and eight tutorial
 * state objects, each given a name and the inherited m_gameStateController, and Update ticks that
 * controller once per frame. The class also holds inspector-set data: rank-up sequences grouped by
 * location, each a list of dialog actions, plus effect and audio assets. GetRankUpSequence finds
 * the sequence for a location and new rank. ShowTutorialGroup swaps which tutorial group is on
 * screen, hiding the previous one first.
 */
using UnityEngine;
using System;

public class GameModeWorldMap : GameMode
{
	#region Public Member Variables
	/// <summary>
	/// Created in Awake and handed the shared controller.
	/// </summary>
	protected GameModeWorldMapState_Intro		m_worldMapStateIntro = null;
	protected GameModeWorldMapState_Idle		m_worldMapStateIdle = null;
	protected GameModeWorldMapState_RankUp		m_worldMapStateRankUp = null;
	protected GameModeWorldMapState_ShowDialogs	m_worldMapStateShowDialogs = null;
	
	protected GameModeWorldMapState_TutorialStage1ExplainBars					m_worldMapStateTutorialStage1ExplainBars = null;
	protected GameModeWorldMapState_TutorialStage2ExplainAgencyButton			m_worldMapStateTutorialStage2ExplainAgencyButton = null;
	protected GameModeWorldMapState_TutorialStage3MoneyEarned					m_worldMapStateTutorialStage3MoneyEarned = null;
	protected GameModeWorldMapState_TutorialStage4ExplainShoppingButton			m_worldMapStateTutorialStage4ExplainShoppingButton = null;
	protected GameModeWorldMapState_TutorialStage5ExplainSatisfaction			m_worldMapStateTutorialStage5ExplainSatisfaction = null;
	protected GameModeWorldMapState_TutorialStage6BackToAgency					m_worldMapStateTutorialStage6BackToAgency = null;
	protected GameModeWorldMapState_TutorialStage7PlaneFull						m_worldMapStateTutorialStage7PlaneFull = null;
	protected GameModeWorldMapState_TutorialStage8GoTravel						m_worldMapStateTutorialStage8GoTravel = null;
	
	/// <summary>
	/// Must be assigned before GetRankUpSequence is called, because that method loops over it
	/// without a null check.
	/// </summary>
	public RankUpLocation[]						m_rankUpLocations = null;
	public GameObject							m_rankUpStarAddEffect = null;
	public AudioClip							m_barDrainLoopAudioClip = null;
	public AudioClip							m_badgeSpawnAudioClip = null;
	public AudioClip							m_badgeLandAudioClip = null;
	public AudioClip							m_badgeFlipAudioClip = null;
	public AudioClip							m_badgeBuildAudioClip = null;
	
	/// <summary>
	/// Remembers the group on screen so the next ShowTutorialGroup call can hide it first.
	/// </summary>
	private InGameTutorialGroup					m_currentTutorialGroup = null;

	public enum RankUpActionType
	{
		ShowDialog,
	};
	[Serializable]
	public class RankUpAction
	{
		public RankUpActionType				m_actionType;
		public string						m_headerString = string.Empty;
		public string 						m_body1String = string.Empty;
		public string						m_body2String = string.Empty;
		public WorldMapRankUpDialog			m_dialog;
		public string						m_imageAnimationName = "default";
		public int							m_imageAnimationFrame = -1;
		public string						m_imageAnimationName2 = "default";
		public int							m_imageAnimationFrame2 = -1;
		
		~RankUpAction()
		{
			m_dialog = null;
			m_headerString = null;
			m_body1String = null;
			m_body2String = null;
			m_imageAnimationName = null;
			m_imageAnimationName2 = null;
		}
	};
	
	[Serializable]
	public class RankUpSequence
	{
		public RankManager.ServiceRank		m_newRank;
		public RankUpAction[]				m_actions;
		
		~RankUpSequence()
		{
			m_actions = null;
		}
	};
	
	[Serializable]
	public class RankUpLocation
	{
		public Global.LocationType			m_location;
		public RankUpSequence[]				m_rankUpSequences;
	};
	#endregion
	
	#region Unity Overrides
	public override void Awake()
	{
		base.Awake();

		// base.Awake() runs first, so whatever the base class prepares is in place before the
		// controller is passed to each state.
		m_worldMapStateIntro = new GameModeWorldMapState_Intro("Intro", m_gameStateController);
		m_worldMapStateIdle = new GameModeWorldMapState_Idle("Idle", m_gameStateController);
		m_worldMapStateRankUp = new GameModeWorldMapState_RankUp("RankUp", m_gameStateController);
		m_worldMapStateShowDialogs = new GameModeWorldMapState_ShowDialogs("ShowDialogs", m_gameStateController);
		
		m_worldMapStateTutorialStage1ExplainBars = new GameModeWorldMapState_TutorialStage1ExplainBars("TutorialStage1ExplainBars", m_gameStateController);
		m_worldMapStateTutorialStage2ExplainAgencyButton = new GameModeWorldMapState_TutorialStage2ExplainAgencyButton("TutorialStage2ExplainAgencyButton", m_gameStateController);
		m_worldMapStateTutorialStage3MoneyEarned = new GameModeWorldMapState_TutorialStage3MoneyEarned("TutorialStage3MoneyEarned", m_gameStateController);
		m_worldMapStateTutorialStage4ExplainShoppingButton = new GameModeWorldMapState_TutorialStage4ExplainShoppingButton("TutorialStage4ExplainShoppingButton", m_gameStateController);
		m_worldMapStateTutorialStage5ExplainSatisfaction = new GameModeWorldMapState_TutorialStage5ExplainSatisfaction("TutorialStage5ExplainSatisfaction", m_gameStateController);
		m_worldMapStateTutorialStage6BackToAgency = new GameModeWorldMapState_TutorialStage6BackToAgency("TutorialStage6BackToAgency", m_gameStateController);
		m_worldMapStateTutorialStage7PlaneFull = new GameModeWorldMapState_TutorialStage7PlaneFull("TutorialStage7PlaneFull", m_gameStateController);
		m_worldMapStateTutorialStage8GoTravel = new GameModeWorldMapState_TutorialStage8GoTravel("TutorialStage8GoTravel", m_gameStateController);
	}
	
	public override void OnDestroy()
	{
		base.OnDestroy();
		
		m_rankUpLocations = null;
		m_rankUpStarAddEffect = null;
		m_barDrainLoopAudioClip = null;
		m_badgeSpawnAudioClip = null;
		m_badgeLandAudioClip = null;
		m_badgeFlipAudioClip = null;
		m_badgeBuildAudioClip = null;
		
		// The tutorial state fields are not cleared here.
		m_worldMapStateIntro = null;
		m_worldMapStateIdle = null;
		m_worldMapStateRankUp = null;
		m_worldMapStateShowDialogs = null;
	}

	public override void Start()
	{
		base.Start();
	}
	
	public virtual void Update()
	{
		// Subclasses that override Update must call this base version, or the state controller
		// stops being ticked.
		m_gameStateController.Update();
	}
	#endregion
	
	#region Public Methods
	/// <summary>
	/// Searches location entries in array order and returns the first sequence whose new rank
	/// matches. A location listed twice is checked in every entry until a match is found. For
	/// example, entries [A: no match, A: match] return the second entry's sequence. Returns null
	/// when nothing matches. That includes a location with no entries.
	/// </summary>
	public RankUpSequence GetRankUpSequence(Global.LocationType location, RankManager.ServiceRank serviceRank)
	{
		foreach (RankUpLocation rankUpLocation in m_rankUpLocations)
		{
			if (rankUpLocation.m_location == location)
			{
				foreach (RankUpSequence rankUpSequence in rankUpLocation.m_rankUpSequences)
				{
					if (rankUpSequence.m_newRank == serviceRank)
					{
						return rankUpSequence;
					}
				}
			}
		}
		
		return null;
	}
	
	public void ShowTutorialGroup(InGameTutorialGroup group, bool modal)
	{
		// The UnityEngine.Object bool conversion treats a destroyed group as false, so a group
		// that was already destroyed is skipped.
		if (m_currentTutorialGroup)
		{
			// The old group's whole hierarchy is hidden even when the same group is passed again.
			// Its windows and arrows are then shown again below.
			m_currentTutorialGroup.gameObject.SetActiveRecursively(false);
		}
		
		// Passing null hides the current group and leaves no group on screen.
		m_currentTutorialGroup = group;
		
		if (m_currentTutorialGroup != null)
		{
			foreach (InGameTutorialInfoWindow infoWindow in m_currentTutorialGroup.m_infoWindows)
			{
				// The modal flag is passed unchanged to every info window in the group.
				infoWindow.ShowWindow(modal);
			}
			
			foreach (PackedSprite arrow in m_currentTutorialGroup.m_arrows)
			{
				// Arrows have no show method of their own, so their game objects are switched on
				// directly, children included.
				arrow.gameObject.SetActiveRecursively(true);
			}
		}
	}
	#endregion
}
