/*
 * Plays the end-of-visit results window for a destination. On show it writes the visit's progress
 * into the player profile, then counts up customers served, then customers lost, then fills the
 * satisfaction bar, one after another. When the last count ends it reveals a continue button that
 * returns to the world map. ShowWindow reads the totals from the current DestinationScreen's top
 * interface bar and builds one TallyController per value. Update runs a small state machine that
 * starts each tally when the previous one reports IsFinished. The satisfaction phase adds a
 * looping fill sound whose pitch rises with progress and a particle system that tracks the bar's
 * fill edge, and both are torn down when that tally ends.
 */
using UnityEngine;

[AddComponentMenu("Screens/UI/Destination Tally Screen")]
[System.Serializable]
public class DestinationTallyScreen : Window
{
	/// <summary>
	/// Kept hidden until the satisfaction tally finishes, so the player cannot leave before the
	/// count-up ends.
	/// </summary>
	public UIButton m_continueButton = null;
	public ProgressBarAdvanced m_satisfactionProgressBar = null;
	/// <summary>
	/// Shown once, when satisfaction reaches a full bar; its active state also serves as the
	/// "already shown" flag in Update.
	/// </summary>
	public BMTextMesh m_satisfactionProgressBarMaxedLabel = null;
	public BMTextMesh m_customersServedLabel = null;
	public BMTextMesh m_customersLostLabel = null;
	public AudioClip m_tallyAudioClip = null;
	public AudioClip m_barFillLoopAudioClip = null;
	public AudioClip m_barFillAudioClip = null;
	public GameObject m_barFillParticleSystemPrefab = null;
	public GameObject m_progressBarGlintPrefab = null;
	public PackedSprite m_progressBarIcon = null;

	enum TallyState
	{
		TallyCustomersServed,
		TallyCustomersLost,
		TallySatisfaction,
		Finished,
	}
	/// <summary>
	/// Current phase of the sequential count-up; a phase is left only when its tally reports
	/// IsFinished.
	/// </summary>
	TallyState m_tallyState = TallyState.TallyCustomersServed;

	TallyController m_satisfactionTally = null;
	TallyController m_customersServedTally = null;
	TallyController m_customersLostTally = null;

	float m_tallyTimer = 0f;

	AudioSource m_barFillLoopAudioSource = null;
	/// <summary>
	/// Set in ShowWindow when the target progress is 1 or more, so the maxed label can still be
	/// shown at the end if the bar never reported a full value during the fill.
	/// </summary>
	bool m_satisfactionMaxed = false;

	/// <summary>
	/// Integer value last read from the running tally; -1 means none yet, so the first value read
	/// in a phase, even 0, plays the tick sound.
	/// </summary>
	int m_lastTallyValue = -1;

	/// <summary>
	/// Exists only while the satisfaction bar fills; it is moved every frame to the fill edge and
	/// stopped when that tally ends.
	/// </summary>
	GameObject m_barFillParticleSystem = null;

	public override void Awake()
	{
		base.Awake();
		m_continueButton.SetInputDelegate( ButtonInputDelegate );
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		m_continueButton = null;
		m_satisfactionProgressBar = null;
		m_satisfactionProgressBarMaxedLabel = null;
		m_customersServedLabel = null;
		m_customersLostLabel = null;
		m_tallyAudioClip = null;
		m_barFillLoopAudioClip = null;
		m_barFillAudioClip = null;
		m_barFillParticleSystemPrefab = null;
		m_progressBarGlintPrefab = null;
		m_progressBarIcon = null;
		m_satisfactionTally = null;
		m_customersServedTally = null;
		m_customersLostTally = null;
		m_barFillLoopAudioSource = null;
		m_barFillParticleSystem = null;
	}

	/// <summary>
	/// Taps on the continue button close this window and load the world map; any other event or
	/// target is ignored.
	/// </summary>
	void ButtonInputDelegate( ref POINTER_INFO pointerInfo )
	{
		if( pointerInfo.evt == POINTER_INFO.INPUT_EVENT.TAP &&
			pointerInfo.targetObj == m_continueButton )
		{
			AudioManager.Instance.PlayDefaultButtonClick();
			CloseWindow();
			ScreenManager.Instance.LoadAndChangeScreen( ScreenManager.ScreenType.WorldMap );
		}
	}
	
	public override void ShowWindow( bool modal )
	{
		base.ShowWindow( modal );

		// Casts without checking, so this window must only be shown while the current screen is a
		// DestinationScreen.
		DestinationRoot destinationRoot = ( (DestinationScreen) ScreenManager.Instance.CurrentScreen ).DestinationRoot;

		ProfileManager.PlayerProfile playerProfile = ProfileManager.Instance.CurrentPlayerProfile;
		ProfileManager.PlayerProfile.LocationData locationData = playerProfile.GetLocationData( Game.CurrentLocation );

		// adjust the destination stage progress
		playerProfile.SetFlightDestinationStageNumber( Game.CurrentLocation, Game.CurrentFlightDestination, playerProfile.GetFlightDestinationStageNumber( Game.CurrentLocation, Game.CurrentFlightDestination ) + 1 );

		// set the satisfaction to where it was before going into the minigame
		float fromSatisfaction = RankManager.GetSatisfactionProgress( destinationRoot.m_destinationTopInterfaceBar.PreviousSatisfaction );
		// RankManager converts both satisfaction values to bar progress; the bar starts at the
		// earlier value and the tally animates it up to this one.
		float toSatisfaction = RankManager.GetSatisfactionProgress( destinationRoot.m_destinationTopInterfaceBar.Satisfaction );

		m_satisfactionMaxed = false;
		// Recorded now because the Finished transition in Update may also need to show the maxed
		// label.
		if( toSatisfaction >= 1f )
		{
			m_satisfactionMaxed = true;
		}
		m_satisfactionProgressBar.SetValue( fromSatisfaction, 0, true );

		// save the satisfaction in the player profile
		locationData.m_satisfactionEarned = destinationRoot.m_destinationTopInterfaceBar.Satisfaction;
		
		// Runs after the stage number and satisfaction are written; the tallies below read their
		// totals from the top interface bar, not from this flight data.
		playerProfile.RemoveFlightData( Game.CurrentLocation, Game.CurrentFlightDestination );


		// -------- TALLY -----------

		m_satisfactionTally = new TallyController( m_satisfactionProgressBar, fromSatisfaction, toSatisfaction, 2f );
		// Each customer count takes 1 second and the satisfaction bar takes 2 seconds; the counts
		// start from 0, while the bar starts from the pre-visit progress.
		m_customersServedTally = new TallyController( m_customersServedLabel, 0f, destinationRoot.m_destinationTopInterfaceBar.CustomersServed, 1f );
		m_customersLostTally = new TallyController( m_customersLostLabel, 0f, destinationRoot.m_destinationTopInterfaceBar.CustomersLost, 1f );

		// Only the first tally is started here; Update starts the others in turn.
		m_tallyState = TallyState.TallyCustomersServed;
		m_customersServedTally.Start();

		m_lastTallyValue = -1;

		// Both stay hidden until Update reveals them: the maxed label when the bar fills, the
		// button when the last tally finishes.
		m_satisfactionProgressBarMaxedLabel.gameObject.SetActiveRecursively( false );
		m_continueButton.gameObject.SetActiveRecursively( false );

		DefaultShowWindowTransition();
	}

	public override void CloseWindow()
	{
		base.CloseWindow();

		DefaultCloseWindowTransition();
	}

	public void Update()
	{
		m_tallyTimer -= Time.deltaTime;
		if( m_tallyTimer < 0f )
		{
			m_tallyTimer = 0f;
		}
		
		// Each counting phase plays the tick clip whenever the integer part of its tally changes,
		// then hands over to the next phase once that tally is finished.
		switch( m_tallyState )
		{
			case TallyState.TallyCustomersServed:
			   if( m_lastTallyValue != (int) m_customersServedTally.GetTallyNumber() )
				{
				   m_lastTallyValue = (int) m_customersServedTally.GetTallyNumber();
					AudioManager.Instance.Play( m_tallyAudioClip, transform );
				}
				
				// Moving to the next phase resets the last value to -1, so the lost count's first
				// value also ticks.
				if( m_customersServedTally.IsFinished )
				{
					m_tallyState = TallyState.TallyCustomersLost;
					m_customersLostTally.Start();
					m_lastTallyValue = -1;
				}
				break;

			case TallyState.TallyCustomersLost:
				if( m_lastTallyValue != (int) m_customersLostTally.GetTallyNumber() )
				{
				   m_lastTallyValue = (int) m_customersLostTally.GetTallyNumber();
					AudioManager.Instance.Play( m_tallyAudioClip, transform );
				}

				if( m_customersLostTally.IsFinished )
				{
					m_tallyState = TallyState.TallySatisfaction;
					m_satisfactionTally.Start();

					// The looping fill sound and the bar particle system exist only for the
					// satisfaction phase.
					m_barFillLoopAudioSource = AudioManager.Instance.PlayLooping( m_barFillLoopAudioClip, transform, 1f, 1f );
					
					// Places the particles at the bar's local position, shifted right by the fill
					// layer's width and down by half its height; the TallySatisfaction case
					// recomputes this every frame.
					Vector3 particleSystemPosition = m_satisfactionProgressBar.transform.localPosition + new Vector3( m_satisfactionProgressBar.m_scrollingFillLayer.m_width, -( m_satisfactionProgressBar.m_scrollingFillLayer.m_height / 2f), 0f );
					m_barFillParticleSystem = ParticleSystemManager.Instance.StartSystem( m_barFillParticleSystemPrefab, particleSystemPosition, Quaternion.identity, transform );
				}
				break;

			case TallyState.TallySatisfaction:
				// Fires at most once per showing, because the label is activated inside and its
				// inactive state is the guard.
				if( m_satisfactionProgressBarMaxedLabel.gameObject.active == false &&
					m_satisfactionProgressBar.GetValue() >= 1f )
				{
					AudioManager.Instance.Play( m_barFillAudioClip, transform );
					m_satisfactionProgressBarMaxedLabel.gameObject.SetActiveRecursively( true );
					
					// the sun glint particle needs to be drawn on top of the progress bar badge
					int progressBarRenderQueueValue = 0;
					// Without a RenderQueue component on the icon, the base value stays 0.
					RenderQueue renderQueue = m_progressBarIcon.GetComponent<RenderQueue>();
					if( renderQueue != null )
					{
						progressBarRenderQueueValue = renderQueue.GetRenderQueueValue();
					}					
					
					// The glint is parented to the icon and then moved to the icon's local origin
					// so that it sits on the badge.
					GameObject glintParticleSystem = ParticleSystemManager.Instance.StartSystem( m_progressBarGlintPrefab, Vector3.zero, Quaternion.identity, m_progressBarIcon.transform );
					
					if( glintParticleSystem != null )
					{
						glintParticleSystem.transform.localPosition = Vector3.zero;
						
						// Every particle renderer under the glint gets its queue set, so a prefab
						// with several renderers is fully covered.
						ParticleRenderer[] particleRenderers = glintParticleSystem.gameObject.GetComponentsInChildren<ParticleRenderer>();
						
						foreach( ParticleRenderer component in particleRenderers )
						{
							// One above the badge's queue value so the glint draws on top of the
							// badge; with no RenderQueue component the value is 1.
							component.material.renderQueue = progressBarRenderQueueValue + 1;
						}
					}					
				}

				if( m_barFillLoopAudioSource != null )
				{
					// Pitch rises from 1 with tally progress: a progress of 0.5 gives 1.375 and a
					// progress of 1 gives 1.75.
					m_barFillLoopAudioSource.pitch = 1f + ( m_satisfactionTally.GetProgress() * 0.75f );
				}

				if( m_barFillParticleSystem != null )
				{
					// Follows the fill edge every frame, using the same offset as when the system
					// was started.
					m_barFillParticleSystem.transform.localPosition = m_satisfactionProgressBar.transform.localPosition + new Vector3( m_satisfactionProgressBar.m_scrollingFillLayer.m_width, -( m_satisfactionProgressBar.m_scrollingFillLayer.m_height / 2f), 0f );
				}
				
				// On completion the loop sound is stopped and its object destroyed, the button is
				// shown and punched, and the particle system is stopped.
				if( m_satisfactionTally.IsFinished )
				{
					m_barFillLoopAudioSource.Stop();
					Destroy( m_barFillLoopAudioSource.gameObject );
					m_barFillLoopAudioSource = null;
					
					m_tallyState = TallyState.Finished;
					m_continueButton.gameObject.SetActiveRecursively( true );
					// Punches the button's scale by 1.1 on each axis over 1 second to draw the
					// eye.
					iTween.PunchScale( m_continueButton.gameObject, iTween.Hash( "x", 1.1f, "y", 1.1f, "z", 1.1f, "time", 1f, "easetype", iTween.EaseType.easeInOutCubic ) );

					if( m_barFillParticleSystem != null )
					{
						ParticleSystemManager.Instance.StopSystem( m_barFillParticleSystem );
						m_barFillParticleSystem = null;
					}
					
					// Covers the case where ShowWindow flagged the target as maxed but the bar
					// never reported a value of 1 or more during the fill.
					if( m_satisfactionProgressBarMaxedLabel.gameObject.active == false &&
						m_satisfactionMaxed == true )
					{
						AudioManager.Instance.Play( m_barFillAudioClip, transform );
						m_satisfactionProgressBarMaxedLabel.gameObject.SetActiveRecursively( true );
						
						// the sun glint particle needs to be drawn on top of the progress bar badge
						int progressBarRenderQueueValue = 0;
						RenderQueue renderQueue = m_progressBarIcon.GetComponent<RenderQueue>();
						if( renderQueue != null )
						{
							progressBarRenderQueueValue = renderQueue.GetRenderQueueValue();
						}					
						
						GameObject glintParticleSystem = ParticleSystemManager.Instance.StartSystem( m_progressBarGlintPrefab, Vector3.zero, Quaternion.identity, m_progressBarIcon.transform );
						
						if( glintParticleSystem != null )
						{
							glintParticleSystem.transform.localPosition = Vector3.zero;
							
							ParticleRenderer[] particleRenderers = glintParticleSystem.gameObject.GetComponentsInChildren<ParticleRenderer>();
							
							foreach( ParticleRenderer component in particleRenderers )
							{
								component.material.renderQueue = progressBarRenderQueueValue - 1;
							}
						}					
					}
				}
				break;

			// Nothing more happens here; the window waits for the continue tap.
			case TallyState.Finished:
				break;
		}
		
		// All three controllers are updated every frame in every state, including Finished.
		m_customersServedTally.Update();
		m_customersLostTally.Update();
		m_satisfactionTally.Update();
	}
}
