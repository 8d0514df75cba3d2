/*
 * Runs the heads-up bar shown during a destination visit. It holds the running satisfaction,
 * customers-served and customers-lost totals plus the remaining lives, and animates the clock,
 * closed sign, life markers and satisfaction bar to match. Awake loads the starting satisfaction
 * from the player profile as both the current and previous value, hides the clock, sign and life
 * sprites, and takes input focus. Gameplay code reports results through AddToSatisfaction,
 * AddCustomerServed and AddCustomerLost, and the results window later reads the totals through the
 * read-only properties. Update steps the clock frame with the day's remaining time and drops the
 * closed sign in once the day ends.
 */
using UnityEngine;

[AddComponentMenu("Screens/UI/Destination Top Interface Bar")]
[System.Serializable]
public class DestinationTopInterfaceBar : Window
{
	/// <summary>
	/// Starting life count; each lost customer takes one until none remain.
	/// </summary>
	const int MAX_LIVES = 3;

	public GameObject m_addSatisfactionTrailPrefab = null;
	public GameObject m_progressBarGlintPrefab = null;
	public GameObject m_loseLifeTrailPrefab = null;
	public UIButton m_menuButton = null;
	public InGameMainMenu m_inGameMainMenu = null;
	public PackedSprite m_clockSprite = null;
	public PackedSprite m_closedSignSprite = null;
	public ProgressBarAdvanced m_satisfactionProgressBar = null;
	public PackedSprite m_satisfactionProgressBarBadge = null;
	public AudioClip m_addHeartAudioClip = null;
	public AudioClip m_glintAudioClip = null;
	/// <summary>
	/// Markers revealed one at a time, in array order, as lives are lost; they start hidden.
	/// </summary>
	public PackedSprite[] m_lifeSprites = null;

	int m_numLivesRemaining = MAX_LIVES;

	/// <summary>
	/// Read from the badge's RenderQueue in Awake, so the badge needs that component; the
	/// satisfaction glint is drawn one queue value below it.
	/// </summary>
	int m_badgeRenderQueueValue = 0;
	int m_currentClockFrame = 0;
	int m_numClockFrames = 0;
	bool m_showingClosedSign = false;

	/// <summary>
	/// Satisfaction at the start of the visit; AddToSatisfaction never lets the running value drop
	/// below it.
	/// </summary>
	int m_previousSatisfaction = 0;
	int m_satisfaction = 0;
	int m_customersServed = 0;
	int m_customersLost = 0;
	
	/// <summary>
	/// Each start position is 100 units above the resting position; the clock and sign slide down
	/// from there when shown and back up when hidden.
	/// </summary>
	Vector3 m_clockSpriteStartPosition;
	Vector3 m_clockSpriteEndPosition;
	Vector3 m_closedSignSpriteStartPosition;
	Vector3 m_closedSignSpriteEndPosition;


	public override void Awake()
	{
		base.Awake();

		m_numLivesRemaining = MAX_LIVES;
		
		foreach( PackedSprite lifeSprite in m_lifeSprites )
		{
			lifeSprite.gameObject.SetActiveRecursively( false );
		}
		
		m_customersServed = 0;
		m_customersLost = 0;

		RenderQueue renderQueue = m_satisfactionProgressBarBadge.gameObject.GetComponent<RenderQueue>();
		m_badgeRenderQueueValue = renderQueue.GetRenderQueueValue();

		m_menuButton.SetInputDelegate( ButtonInputDelegate );

		m_clockSprite.gameObject.SetActiveRecursively( false );
		m_closedSignSprite.gameObject.SetActiveRecursively( false );
		m_currentClockFrame = 0;
		// Plays animation 0 at a fixed frame and pauses it, so the clock shows a still image;
		// Update changes frames the same way.
		m_clockSprite.PlayAnim( 0, m_currentClockFrame );
		m_clockSprite.PauseAnim();
		// Frame count of that animation, used to map remaining day time to a frame.
		m_numClockFrames = m_clockSprite.GetCurAnim().GetFrameCount();
		m_showingClosedSign = false;
		
		ProfileManager.PlayerProfile playerProfile = ProfileManager.Instance.CurrentPlayerProfile;
		ProfileManager.PlayerProfile.LocationData locationData = playerProfile.GetLocationData( Game.CurrentLocation );

		// Both values start equal, so the clamp in AddToSatisfaction keeps the bar from going
		// below where the visit began.
		m_satisfaction = m_previousSatisfaction = locationData.m_satisfactionEarned;
		m_satisfactionProgressBar.SetValue( RankManager.GetSatisfactionProgress( m_satisfaction ), 0, true );
		
		m_clockSpriteStartPosition = m_clockSprite.transform.localPosition + new Vector3( 0f, 100f, 0f );
		m_clockSpriteEndPosition = m_clockSprite.transform.localPosition;
		m_closedSignSpriteStartPosition = m_closedSignSprite.transform.localPosition + new Vector3( 0f, 100f, 0f );
		m_closedSignSpriteEndPosition = m_closedSignSprite.transform.localPosition;
		
		// swallow all input
		InterfaceManager.Instance.AddGameObject( gameObject );
		InterfaceManager.Instance.PushFocus( gameObject );
	}


	public override void OnDestroy()
	{
		base.OnDestroy();
		m_addSatisfactionTrailPrefab = null;
		m_progressBarGlintPrefab = null;
		m_menuButton = null;
		m_inGameMainMenu = null;
		m_clockSprite = null;
		m_closedSignSprite = null;
		m_satisfactionProgressBar = null;
		m_satisfactionProgressBarBadge = null;
		m_addHeartAudioClip = null;
		m_glintAudioClip = null;
	}


	public void Update()
	{
		// Maps elapsed day time to a frame: with 10 frames and a remaining factor of 0.25, (10 -
		// 1) * 0.75 = 6.75, which truncates to frame 6; a full day left gives frame 0.
		int newClockFrame = (int) ( (float) ( m_numClockFrames - 1 ) * ( 1f - DayManager.TimeRemainingFactor ) );
		// Clamps to the last frame if the remaining factor drops below 0 and the product runs past
		// the end.
		if( newClockFrame > m_numClockFrames - 1 )
		{
			newClockFrame = m_numClockFrames - 1;
		}
		
		// Re-posing the sprite only on a change avoids restarting the animation every frame.
		if( newClockFrame != m_currentClockFrame )
		{
			m_currentClockFrame = newClockFrame;
			m_clockSprite.PlayAnim( 0, m_currentClockFrame );
			m_clockSprite.PauseAnim();
		}
		
		// Check if the sign needs to be shown at the end of the day.
		if( m_showingClosedSign == false &&
			DayManager.EndOfDay == true )
		{
			// The flag stops the drop-in from restarting each frame; ShowClosedSign sets the same
			// flag.
			m_showingClosedSign = true;
			m_closedSignSprite.gameObject.SetActiveRecursively( true );
			m_closedSignSprite.gameObject.transform.localPosition = m_closedSignSpriteStartPosition;
			// Springs the sign from 100 units above down to its resting spot in half a second.
			iTween.MoveTo( m_closedSignSprite.gameObject, iTween.Hash( "x", m_closedSignSpriteEndPosition.x, "y", m_closedSignSpriteEndPosition.y, "z", m_closedSignSpriteEndPosition.z, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.spring ) );
		}
	}

	/// <summary>
	/// Taps on the menu button open the in-game menu as a modal window.
	/// </summary>
	void ButtonInputDelegate( ref POINTER_INFO pointerInfo )
	{
		if( pointerInfo.evt == POINTER_INFO.INPUT_EVENT.TAP &&
			pointerInfo.targetObj == m_menuButton )
		{
			AudioManager.Instance.PlayDefaultButtonClick();
			m_inGameMainMenu.ShowWindow(true);
		}
	}
	
	public void ShowClock( bool value )
	{
		if( value )
		{
			m_clockSprite.gameObject.SetActiveRecursively( true );
			m_clockSprite.gameObject.transform.localPosition = m_clockSpriteStartPosition;
			iTween.MoveTo( m_clockSprite.gameObject, iTween.Hash( "x", m_clockSpriteEndPosition.x, "y", m_clockSpriteEndPosition.y, "z", m_clockSpriteEndPosition.z, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.spring ) );
		}
		else
		{
			// Hiding slides the clock back up linearly but leaves it active.
			iTween.MoveTo( m_clockSprite.gameObject, iTween.Hash( "x", m_clockSpriteStartPosition.x, "y", m_clockSpriteStartPosition.y, "z", m_clockSpriteStartPosition.z, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.linear ) );
		}
	}
	
	/// <summary>
	/// Uses the same slide as the clock and also sets the flag Update checks, so clearing it lets
	/// Update drop the sign in again while the day has ended.
	/// </summary>
	public void ShowClosedSign( bool value )
	{
		if( value )
		{
			m_showingClosedSign = true;
			m_closedSignSprite.gameObject.SetActiveRecursively( true );
			m_closedSignSprite.gameObject.transform.localPosition = m_closedSignSpriteStartPosition;
			iTween.MoveTo( m_closedSignSprite.gameObject, iTween.Hash( "x", m_closedSignSpriteEndPosition.x, "y", m_closedSignSpriteEndPosition.y, "z", m_closedSignSpriteEndPosition.z, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.spring ) );
		}
		else
		{
			m_showingClosedSign = false;
			iTween.MoveTo( m_closedSignSprite.gameObject, iTween.Hash( "x", m_closedSignSpriteStartPosition.x, "y", m_closedSignSpriteStartPosition.y, "z", m_closedSignSpriteStartPosition.z, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.linear ) );
		}
	}
	
	public void AddToSatisfaction( int value, GameObject fromGameObject )
	{
		m_satisfaction += value;
		// With previous 10 and current 12, adding -5 gives 7, which is raised back to 10, so
		// penalties can only remove what was earned this visit.
		if( m_satisfaction < m_previousSatisfaction )
		{
			m_satisfaction = m_previousSatisfaction;
		}
		m_satisfactionProgressBar.SetValue( RankManager.GetSatisfactionProgress( m_satisfaction ), 0, false );
		// Only gains fly a trail from the source object to the badge; the glint and the delayed
		// glint sound use the same 2.5 seconds as the trail.
		if( value > 0 )
		{
			Vector3 destination = m_satisfactionProgressBarBadge.transform.position;
			
			// Casts without checking, so this must run while the current screen derives from
			// BaseGameScreen.
			BaseGameScreen destinationScreen = (BaseGameScreen) ScreenManager.Instance.CurrentScreen;
			destinationScreen.AddParticleTrail(	m_addSatisfactionTrailPrefab, fromGameObject.transform.position, destination, transform, 2.5f );

			ParticleSystemManager.Instance.StartSystem( m_progressBarGlintPrefab, destination, Quaternion.identity, transform, 2.5f, 1f, m_badgeRenderQueueValue - 1 );
			AudioManager.Instance.Play( m_addHeartAudioClip, transform );
			AudioManager.Instance.PlayDelayed( m_glintAudioClip, transform, 2.5f );
		}
	}
	
	public int Satisfaction
	{
		get { return m_satisfaction; }
	}

	public int PreviousSatisfaction
	{
		get { return m_previousSatisfaction; }
	}
	
	public int CustomersServed
	{
		get { return m_customersServed; }
	}
	
	public int CustomersLost
	{
		get { return m_customersLost; }
	}

	public int NumLivesRemaining
	{
		get { return m_numLivesRemaining; }
	}

	public void LoseLife( GameObject fromGameObject )
	{
		// Once no lives remain, further losses do nothing, which also keeps the sprite index in
		// range.
		if( m_numLivesRemaining <= 0 )
		{
			return;
		}
		
		m_numLivesRemaining--;

		// With 3 sprites, the first loss leaves 2 lives, giving 3 - 2 = 1 and marker 0; the third
		// loss gives marker 2.
		int lifeSpriteIndex = m_lifeSprites.Length - m_numLivesRemaining;

		Vector3 destination = m_lifeSprites[ lifeSpriteIndex - 1 ].transform.position;
		
		BaseGameScreen destinationScreen = (BaseGameScreen) ScreenManager.Instance.CurrentScreen;
		destinationScreen.AddParticleTrail(	m_loseLifeTrailPrefab, fromGameObject.transform.position, destination, transform, 2.5f );

		// The marker appears after the same 2.5 seconds the trail is given.
		destinationScreen.SetActiveRecursivelyWithDelay( m_lifeSprites[ lifeSpriteIndex - 1 ].gameObject, 2.5f, true );
	}

	public void AddCustomerServed()
	{
		m_customersServed++;
	}
	
	/// <summary>
	/// Every lost customer also costs a life; the lost count keeps rising after the lives run out.
	/// </summary>
	public void AddCustomerLost( GameObject fromGameObject )
	{
		m_customersLost++;
		LoseLife( fromGameObject );
	}

}
