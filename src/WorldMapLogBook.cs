/*
 * Builds the world map log book panel for the current location: money, service rank stars, header,
 * count of full flights, three progress bars with glint effects on completed ones, and which of
 * the play, shopping and travel buttons is shown in its highlighted form. Awake routes every
 * button to one tap handler and Start calls SetupContents once. SetupContents is public and
 * destroys its earlier glints first, so it can be run again to refresh the panel. Each option has
 * a plain and an Active button plus an arrow, and SetupContents turns off the one of each pair
 * that is not wanted.
 */
using UnityEngine;
using System;

public class WorldMapLogBook : Base
{
	public UIButton m_playButton;
	public UIButton m_playButtonActive;
	public PackedSprite m_playArrow;
	
	public UIButton m_shoppingButton;
	public UIButton m_shoppingButtonActive;
	public PackedSprite m_shoppingArrow;

	public UIButton m_travelButton;
	public UIButton m_travelButtonActive;
	public PackedSprite m_travelArrow;
	
	public BMTextMesh m_locationHeaderLabel;
	public BMTextMesh m_locationMoneyEarnedLabel;
 	public BMTextMesh m_departuresReadyLabel;
    public ProgressBarAdvanced m_appealProgressBar;
    public ProgressBarAdvanced m_satisfactionProgressBar;
    public ProgressBarAdvanced m_excitementProgressBar;
	public GameObject m_progressBarGlintPrefab;
	
	/// <summary>
	/// Indexed 0 to 4 by SetupContents; fewer than five entries would throw
	/// IndexOutOfRangeException there.
	/// </summary>
	public PackedSprite[] m_serviceRankStar;
	
	public PackedSprite m_agencyImage;
	
	public UIButton m_trophiesButton;

	/// <summary>
	/// Glint effects started by SetupContents on bars at full progress; held so the next call can
	/// destroy them, and null when none is running.
	/// </summary>
	private GameObject m_appealParticleSystem;
	private GameObject m_satisfactionParticleSystem;
	private GameObject m_excitementParticleSystem;
    
	public override void Awake ()
	{
		base.Awake();
		
		m_appealParticleSystem = null;
		m_satisfactionParticleSystem = null;
		m_excitementParticleSystem = null;
		
		m_playButton.SetInputDelegate(ButtonInputDelegate);
		m_playButtonActive.SetInputDelegate(ButtonInputDelegate);
		
		m_shoppingButton.SetInputDelegate(ButtonInputDelegate);
		m_shoppingButtonActive.SetInputDelegate(ButtonInputDelegate);

		m_travelButton.SetInputDelegate(ButtonInputDelegate);
		m_travelButtonActive.SetInputDelegate(ButtonInputDelegate);
		
		m_trophiesButton.SetInputDelegate(ButtonInputDelegate);
	}
	
	public override void OnDestroy()
	{
		base.OnDestroy();
		
		m_playButton = null;
		m_playButtonActive = null;
		m_playArrow = null;
		m_shoppingButton = null;
		m_shoppingButtonActive = null;
		m_shoppingArrow = null;
		m_travelButton = null;
		m_travelButtonActive = null;
		m_travelArrow = null;
		m_locationHeaderLabel = null;
		m_locationMoneyEarnedLabel = null;
		m_departuresReadyLabel = null;
		m_appealProgressBar = null;
		m_satisfactionProgressBar = null;
		m_excitementProgressBar = null;
		m_progressBarGlintPrefab = null;
		m_serviceRankStar = null;
		m_agencyImage = null;
		m_trophiesButton = null;
		
		m_appealParticleSystem = null;
		m_satisfactionParticleSystem = null;
		m_excitementParticleSystem = null;
	}
	
	public override void Start ()
	{
		base.Start();
        
        SetupContents();
	}
	
    // Input Delegates
    //
    
    private void ButtonInputDelegate(ref POINTER_INFO pointerInfo)
    {
        // Only taps are handled; the plain and Active button of each option lead to the same
        // action, so either can be the one left visible.
        if(pointerInfo.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            if(pointerInfo.targetObj == m_playButton || pointerInfo.targetObj == m_playButtonActive)
			{
				AudioManager.Instance.PlayDefaultButtonClick();
				
				ProfileManager.PlayerProfile profile = ProfileManager.Instance.CurrentPlayerProfile;
				
				// At Location1 with the career tutorial unseen, play opens the in-game tutorial
				// screen instead of the game, marking it as not launched from how-to-play.
				if(Game.CurrentLocation == Global.LocationType.Location1 && !profile.GetHasSeenTutorial(Global.TutorialType.Career))
				{
					Game.LoadedTutorialFromHowToPlay = false;
					
					Game.CurrentLocation = Global.LocationType.Location1;
			
					ScreenManager.Instance.LoadAndChangeScreen(ScreenManager.ScreenType.InGameTutorial);
				}
				else
				{
					ScreenManager.Instance.LoadAndChangeScreen(ScreenManager.ScreenType.InGame);
				}
			}
			else if(pointerInfo.targetObj == m_shoppingButton || pointerInfo.targetObj == m_shoppingButtonActive)
			{
				AudioManager.Instance.PlayDefaultButtonClick();
				
				ScreenManager.Instance.LoadAndChangeScreen(ScreenManager.ScreenType.Shop);
			}
			else if(pointerInfo.targetObj == m_travelButton || pointerInfo.targetObj == m_travelButtonActive)
			{
				AudioManager.Instance.PlayDefaultButtonClick();
				
      			ScreenManager.Instance.LoadAndChangeScreen(ScreenManager.ScreenType.TravelMap);
			}
			else if(pointerInfo.targetObj == m_trophiesButton)
			{
				AudioManager.Instance.PlayDefaultButtonClick();
				
				// Direct cast: the current screen must be a WorldMapScreen, otherwise
				// InvalidCastException is thrown; the trophy shelf then opens as a modal window.
				WorldMapScreen worldMapScreen = (WorldMapScreen)ScreenManager.Instance.CurrentScreen;
				worldMapScreen.WorldMapRoot.m_trophyShelfDialog.ShowWindow(true);
			}
        }
    }
	
	public void SetupContents()
	{
		// Destroy glints from any earlier call so repeated calls do not stack effects on the
		// badges.
		if(m_appealParticleSystem != null)
		{
			GameObject.Destroy(m_appealParticleSystem);
			m_appealParticleSystem = null;
		}
		
		if(m_satisfactionParticleSystem != null)
		{
			GameObject.Destroy(m_satisfactionParticleSystem);
			m_satisfactionParticleSystem = null;
		}
		
		if(m_excitementParticleSystem != null)
		{
			GameObject.Destroy(m_excitementParticleSystem);
			m_excitementParticleSystem = null;
		}
		
		// Hide each option's button group first; the code below turns back on only the parts that
		// apply.
		m_playButton.transform.parent.gameObject.SetActiveRecursively(false);
		m_shoppingButton.transform.parent.gameObject.SetActiveRecursively(false);
		m_travelButton.transform.parent.gameObject.SetActiveRecursively(false);
		
		ProfileManager.PlayerProfile profile = ProfileManager.Instance.CurrentPlayerProfile;
		
		// Money at this location; it also drives hasMoney below, which needs 1000 or more.
		int moneyEarned = profile.GetMoneyAvailable(Game.CurrentLocation);
		m_locationMoneyEarnedLabel.Text = Global.ToMoneyString(moneyEarned);
		
		// Service Rank
        ProfileManager.PlayerProfile.LocationData locationData = profile.GetLocationData(Game.CurrentLocation);
		// Stars 0 through the rank value get anim 0 paused on frame 1, the rest frame 0; for
		// example a rank of 2 puts stars 0, 1 and 2 on frame 1 and stars 3 and 4 on frame 0.
		for(int i = 0; i < 5; ++i)
		{
			if(i <= (int)locationData.m_serviceRank)
			{
				m_serviceRankStar[i].PlayAnim(0, 1);
                m_serviceRankStar[i].PauseAnim();
			}
			else
			{
				m_serviceRankStar[i].PlayAnim(0, 0);
                m_serviceRankStar[i].PauseAnim();
			}
		}
		
        // Location index plus one, padded to two digits, picks the header text key: index 0 gives
        // STR_HEADER_AGENCY_01, index 9 gives STR_HEADER_AGENCY_10.
        int locationAndOne = (int)Game.CurrentLocation + 1;
		m_locationHeaderLabel.Text = TextManager.Instance.GetText("STR_HEADER_AGENCY_" + (locationAndOne).ToString("D2"));
		
		// Departures Ready
		int departuresReady = 0;
		// Checks the 12 destination values for this location; a flight counts as ready when it
		// exists and its passengers reach the maximum plane seats.
		for(int i = 0; i < 12; ++i)
		{
			ProfileManager.PlayerProfile.FlightData flightData = profile.GetFlightData(Game.CurrentLocation, (Global.FlightDestinationType)i);
			if (flightData != null && flightData.m_numPassengers >= Global.GetMaxPlaneSeats())
			{
				departuresReady++;
			}
		}
		
		m_departuresReadyLabel.Text = departuresReady.ToString();
				
		// Bar Badges Progress and Feedback
        float appealProgress = RankManager.GetAppealProgress();
        float satisfactionProgress = RankManager.GetSatisfactionProgress();
        float excitementProgress = RankManager.GetExcitementProgress();
		
		GameObject badgeGameObject;
		RenderQueue renderQueueScript;
		int renderQueueValue;
		
		// A bar at 1.0 or more gets a glint started at its Badge child and parented to it, so the
		// effect follows the badge.
		if(appealProgress >= 1.0f)
		{
			badgeGameObject = m_appealProgressBar.transform.FindChild("Badge").gameObject;
			if(badgeGameObject != null)
			{
				renderQueueScript = badgeGameObject.gameObject.GetComponent<RenderQueue>();
				renderQueueValue = renderQueueScript.GetRenderQueueValue();
				
				m_appealParticleSystem = ParticleSystemManager.Instance.StartSystem(m_progressBarGlintPrefab, badgeGameObject.transform.position, Quaternion.identity, badgeGameObject.transform);
				ParticleRenderer[] particleRenderers = m_appealParticleSystem.gameObject.GetComponentsInChildren<ParticleRenderer>();
				foreach(ParticleRenderer particleRenderer in particleRenderers)
				{
					// Each particle renderer goes one below the badge's render queue so it is
					// drawn before the badge; a badge at 3000 gives particles 2999.
					particleRenderer.material.renderQueue = renderQueueValue - 1;
				}
			}
		}
		
		if(satisfactionProgress >= 1.0f)
		{
			badgeGameObject = m_satisfactionProgressBar.transform.FindChild("Badge").gameObject;
			if(badgeGameObject != null)
			{
				renderQueueScript = badgeGameObject.gameObject.GetComponent<RenderQueue>();
				renderQueueValue = renderQueueScript.GetRenderQueueValue();
				
				m_satisfactionParticleSystem = ParticleSystemManager.Instance.StartSystem(m_progressBarGlintPrefab, badgeGameObject.transform.position, Quaternion.identity, badgeGameObject.transform);
				ParticleRenderer[] particleRenderers = m_satisfactionParticleSystem.gameObject.GetComponentsInChildren<ParticleRenderer>();
				foreach(ParticleRenderer particleRenderer in particleRenderers)
				{
					particleRenderer.material.renderQueue = renderQueueValue - 1;
				}
			}
		}

		if(excitementProgress >= 1.0f)
		{
			badgeGameObject = m_excitementProgressBar.transform.FindChild("Badge").gameObject;
			if(badgeGameObject != null)
			{
				renderQueueScript = badgeGameObject.gameObject.GetComponent<RenderQueue>();
				renderQueueValue = renderQueueScript.GetRenderQueueValue();
				
				m_excitementParticleSystem = ParticleSystemManager.Instance.StartSystem(m_progressBarGlintPrefab, badgeGameObject.transform.position, Quaternion.identity, badgeGameObject.transform);
				ParticleRenderer[] particleRenderers = m_excitementParticleSystem.gameObject.GetComponentsInChildren<ParticleRenderer>();
				foreach(ParticleRenderer particleRenderer in particleRenderers)
				{
					particleRenderer.material.renderQueue = renderQueueValue - 1;
				}
			}
		}
		
		// Exactly one of these three flags ends up true: the appeal and satisfaction flags are set
		// only by the checks below, the second only when the first is unset, and excitement is the
		// fallback when neither is.
		bool isHighestBarTheExcitement = false;
		bool isHighestBarTheSatisfaction = false;
		bool isHighestBarTheAppeal = false;
	
		bool hasDepartures = departuresReady > 0;
		bool hasMoney = moneyEarned >= 1000;

		// With a ready departure and satisfaction under 1.0, satisfaction below appeal or below
		// excitement sets isHighestBarTheAppeal, which later highlights the travel button; for
		// example satisfaction 0.4 and appeal 0.6 set it.
		if(hasDepartures && satisfactionProgress < 1.0f)
		{
			if(satisfactionProgress < appealProgress)
			{
				isHighestBarTheAppeal = true;
			}
			
			if(satisfactionProgress < excitementProgress)
			{
				isHighestBarTheAppeal = true;
			}
		}
		
		// Checked only when the first flag is unset: with at least 1000 money and appeal under
		// 1.0, appeal below either other bar sets isHighestBarTheSatisfaction, which later
		// highlights the shopping button.
		if(!isHighestBarTheAppeal && hasMoney && appealProgress < 1.0f)
		{
			if(appealProgress < excitementProgress)
			{
				isHighestBarTheSatisfaction = true;
			}
			if(appealProgress < satisfactionProgress)
			{
				isHighestBarTheSatisfaction = true;
			}
		}
		
		// Default case, for example no ready departures and under 1000 money: the play button is
		// highlighted.
		if(!isHighestBarTheAppeal && !isHighestBarTheSatisfaction)
		{
			isHighestBarTheExcitement = true;
		}

		// This recursive activation comes before the deactivations below; reversing them would
		// undo those if the play buttons lie under this parent.
		m_excitementProgressBar.transform.parent.gameObject.SetActiveRecursively(true);

		if(!isHighestBarTheExcitement)
		{
			m_playButtonActive.gameObject.SetActiveRecursively(false);
			m_playArrow.gameObject.SetActiveRecursively(false);
		}
		else
		{
			m_playButton.gameObject.SetActiveRecursively(false);
		}
		
		// With shopping unlocked the highlighted or plain shopping button stays per the flag; when
		// locked, both buttons and the arrow are turned off while the appeal bar group is still
		// shown.
		if (profile.ShoppingUnlocked)
		{
			m_appealProgressBar.transform.parent.gameObject.SetActiveRecursively(true);
		
			if(!isHighestBarTheSatisfaction)
			{
				m_shoppingButtonActive.gameObject.SetActiveRecursively(false);
				m_shoppingArrow.gameObject.SetActiveRecursively(false);
			}
			else
			{
				m_shoppingButton.gameObject.SetActiveRecursively(false);
			}
		}
		else
		{
			m_appealProgressBar.transform.parent.gameObject.SetActiveRecursively(true);
			m_shoppingButtonActive.gameObject.SetActiveRecursively(false);
			m_shoppingButton.gameObject.SetActiveRecursively(false);
			m_shoppingArrow.gameObject.SetActiveRecursively(false);
		}
		
		// Same pattern for travel and the satisfaction bar group, keyed on isHighestBarTheAppeal.
		if (profile.DestinationTravelUnlocked)
		{
			m_satisfactionProgressBar.transform.parent.gameObject.SetActiveRecursively(true);
		
			if(!isHighestBarTheAppeal)
			{
				m_travelButtonActive.gameObject.SetActiveRecursively(false);
				m_travelArrow.gameObject.SetActiveRecursively(false);
			}
			else
			{
				m_travelButton.gameObject.SetActiveRecursively(false);
			}
		}
		else
		{
			m_satisfactionProgressBar.transform.parent.gameObject.SetActiveRecursively(true);
			m_travelButtonActive.gameObject.SetActiveRecursively(false);
			m_travelButton.gameObject.SetActiveRecursively(false);
			m_travelArrow.gameObject.SetActiveRecursively(false);
		}
		
		// With no full flights, the whole departures counter group is hidden.
		if(departuresReady <= 0)
		{
			m_departuresReadyLabel.transform.parent.gameObject.SetActiveRecursively(false);
		}
		
		m_appealProgressBar.SetValue(appealProgress, 0, true);
		m_satisfactionProgressBar.SetValue(satisfactionProgress, 0, true);
		m_excitementProgressBar.SetValue(excitementProgress, 0, true);
		
		
        // The agency image shows the frame numbered by the location index, then pauses so it stays
        // on that frame.
        m_agencyImage.PlayAnim(0, (int)Game.CurrentLocation);
        m_agencyImage.PauseAnim();
        
        
		// Runs the trophy unlock check tied to the log book on every call, after all display
		// values are set.
		TrophyManager.Instance.UnlockTrophies(TrophyManager.UnlockType.WorldMapLogBookStart);
	}
}
