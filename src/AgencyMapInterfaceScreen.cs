#region

using UnityEngine;

#endregion

/// <summary>
/// The "AgencyMapInterfaceScreen" class is a management class that animates the agency log books
/// </summary>
public class AgencyMapInterfaceScreen : Base
{
	#region Fields

	[System.Serializable]
	public class AgencyLogBook
	{
		public Global.LocationType m_locationType;
		public PackedSprite m_logBook;
		public PackedSprite m_lockedLogBook;
		public BMTextMesh m_headerLabel;
		public PackedSprite m_agencyImageSprite;
		public PackedSprite[] m_serviceRankStar;
		public UIButton m_playButton;
	}
	
	public enum UnlockSequenceState
	{
		None,
		StartPause,
		ScrollToNextLocation,
		FadeOutLockedBook,
		FadeInButtons,
		Finished
	}
	
	public GameObject m_logBookContainer;
	public AgencyLogBook[] m_logBooks;
	public UIButton m_backButton;
	public UIButton m_leftArrowButton;
	public UIButton m_rightArrowButton;
	
	public AudioClip m_unlockNewAgencyAudioClip;
	
	private int m_currentBookIndex = -1;
	/// <summary>
	/// Counts only books with a location set; index-based paging assumes those books come first in
	/// m_logBooks.
	/// </summary>
	private int m_numLogBooks;
	
	private UnlockSequenceState m_unlockSequenceState;
	private float m_unlockSequenceTimer;
	private AgencyLogBook m_unlockLogBook;
	private Global.LocationType m_unlockLocation;
	
	#endregion
	
	#region Init Methods
	
	public override void Awake()
	{
		base.Awake();
		
		// Get the player profile
		ProfileManager.PlayerProfile playerProfile = ProfileManager.Instance.CurrentPlayerProfile;

		// Initialize member fields
		m_currentBookIndex = -1;
		m_unlockSequenceState = UnlockSequenceState.None;
		m_unlockSequenceTimer = 0.0f;
		
		// Setup the event delegates for each interactive element on the screen
		m_backButton.SetInputDelegate(ButtonInputDelegate);
		m_leftArrowButton.SetInputDelegate(ButtonInputDelegate);
		m_rightArrowButton.SetInputDelegate(ButtonInputDelegate);

		// Initialize the log books
		m_numLogBooks = m_logBooks.Length;
		foreach(AgencyLogBook agencyBook in m_logBooks)
		{
			// If the location type is unset, hide the book
			if(agencyBook.m_locationType == Global.LocationType.None)
			{
				agencyBook.m_logBook.gameObject.SetActiveRecursively(false);
				// Unset books are removed from the count used for arrow limits and index lookups.
				m_numLogBooks--;
				continue;
			}
			
			// Check if the location is locked
			if(Global.IsLocationUnlocked(agencyBook.m_locationType) == false && agencyBook.m_locationType != Global.LocationType.None)
			{
				// Hide the logbook because it's locked
				if(agencyBook.m_logBook != null) agencyBook.m_logBook.gameObject.SetActiveRecursively(false);
				continue;
			}
			
			// Location is unlocked, initialize and show the logbook
			if(agencyBook.m_lockedLogBook != null) agencyBook.m_lockedLogBook.gameObject.SetActiveRecursively(false);
				
			// Get the location data
			ProfileManager.PlayerProfile.LocationData locationData = playerProfile.GetLocationData(agencyBook.m_locationType);
			
			// Setup the log book page
			int locationNumber = (int)agencyBook.m_locationType + 1;

			// Buttons
			if(agencyBook.m_playButton != null)
			{
				agencyBook.m_playButton.controlIsEnabled = false;
				agencyBook.m_playButton.renderer.material.color = new Color(0.5f, 0.5f, 0.5f, 0.0f);
				agencyBook.m_playButton.gameObject.SetActiveRecursively(false);
			}

			// Header
			if(agencyBook.m_headerLabel != null)
			{
				agencyBook.m_headerLabel.Text = TextManager.Instance.GetText("STR_HEADER_AGENCY_" + locationNumber.ToString("D2"));
			}

			// Agency Image
			if(agencyBook.m_agencyImageSprite != null)
			{
				agencyBook.m_agencyImageSprite.PlayAnim(0, (int)agencyBook.m_locationType);
				agencyBook.m_agencyImageSprite.PauseAnim();
			}

			// Service Ranking
			if((agencyBook.m_serviceRankStar != null) && (agencyBook.m_serviceRankStar.Length > 0))
			{
				// Always sets five stars, so m_serviceRankStar needs at least five entries
				// whenever it is non-empty.
				for(int i = 0; i < 5; i++)
				{
					// Star i is lit when i is at most the rank, so a rank of 0 still lights one
					// star and a rank of 2 lights three.
					if(i <= (int)locationData.m_serviceRank)
					{
						agencyBook.m_serviceRankStar[i].PlayAnim(0, 1);
						agencyBook.m_serviceRankStar[i].PauseAnim();
					}
					else
					{
						agencyBook.m_serviceRankStar[i].PlayAnim(0, 0);
						agencyBook.m_serviceRankStar[i].PauseAnim();
					}							
				}
			}

			// Now that the log book is setup and unlocked, we can setup the input events for it
			if(agencyBook.m_playButton != null) agencyBook.m_playButton.SetInputDelegate(ButtonInputDelegate);
		}

		// We're in the frontend now, add our gameobject to the interface manager and request focus
		InterfaceManager.Instance.AddGameObject(this.gameObject);
		InterfaceManager.Instance.PushFocus(this.gameObject);
	
		// Ok, deactivate the left and right arrow butons at the moment, Show will deal with this
		m_leftArrowButton.controlIsEnabled = false;
		m_leftArrowButton.renderer.material.color = new Color(0.5f, 0.5f, 0.5f, 0.0f);
		m_leftArrowButton.gameObject.SetActiveRecursively(false);
	
		m_rightArrowButton.controlIsEnabled = false;
		m_rightArrowButton.renderer.material.color = new Color(0.5f, 0.5f, 0.5f, 0.0f);
		m_rightArrowButton.gameObject.SetActiveRecursively(false);

		// Runs after every book is set up and the arrows are hidden, because the sequence scrolls
		// between books and turns buttons back on.
		StartUnlockSequence();
	}
	
	public override void OnDestroy()
	{
		base.OnDestroy();	
		
		m_logBookContainer = null;
		m_logBooks = null;
		m_backButton = null;
		m_leftArrowButton = null;
		m_rightArrowButton = null;

		m_unlockLogBook = null;
	}
	
	public override void Start()
	{
		base.Start();
	}
	
	#endregion
	
	#region Update Method
	
	public void Update()
	{
		// Update the unlock sequence
		if(m_unlockSequenceTimer > 0.0f)
		{
			m_unlockSequenceTimer -= Time.deltaTime;
			// Clamped at zero so each state sees its timer reach exactly zero before it moves on.
			if(m_unlockSequenceTimer < 0.0f) m_unlockSequenceTimer = 0.0f;
		}

		switch(m_unlockSequenceState)
		{
			case UnlockSequenceState.StartPause:
				if(m_unlockSequenceTimer <= 0.0f)
				{
					// Scroll to the new location
					m_unlockSequenceState = UnlockSequenceState.ScrollToNextLocation;
					// Matches the one second MoveTo used by ScrollToAgencyLogBook.
					m_unlockSequenceTimer = 1.0f;
					
					int locationIndex = GetAgencyLogBookIndex(m_unlockLocation);
					ScrollToAgencyLogBook(locationIndex, false, false, false);
				}
				break;

			case UnlockSequenceState.ScrollToNextLocation:
				if(m_unlockSequenceTimer <= 0.0f)
				{
					// Fade out the locked logbook
					m_unlockSequenceState = UnlockSequenceState.FadeOutLockedBook;
					m_unlockSequenceTimer = 3.0f;

					// The fade length is taken from the timer, so the locked cover finishes fading
					// as the state ends.
					iTween.ColorTo(m_unlockLogBook.m_lockedLogBook.gameObject, iTween.Hash("r", 0.5f, "g", 0.5f, "b", 0.5f, "a", 0.0f, "time", m_unlockSequenceTimer)); 

					AudioManager.Instance.Play(m_unlockNewAgencyAudioClip, transform);
				}
				break;

			case UnlockSequenceState.FadeOutLockedBook:
				if(m_unlockSequenceTimer <= 0.0f)
				{
					// Fade in the buttons
					m_unlockSequenceState = UnlockSequenceState.FadeInButtons;
					m_unlockSequenceTimer = 1.0f;

					// Arrows are enabled from the index the scroll left behind, without going
					// through ScrollToAgencyLogBook.
					EnableButton(m_leftArrowButton, m_currentBookIndex > 0, false);
					EnableButton(m_rightArrowButton, m_currentBookIndex < (m_numLogBooks - 1), false);
					EnableButton(m_unlockLogBook.m_playButton, true, false);
					EnableButton(m_backButton, true, false);
				}
				break;

			case UnlockSequenceState.FadeInButtons:
				if(m_unlockSequenceTimer <= 0.0f)
				{
					m_unlockSequenceState = UnlockSequenceState.Finished;
				}
				break;
				
			case UnlockSequenceState.Finished:
				// Do nothing
				break;
		}
	}
	
	#endregion
	
	#region Input Methods
	
	private void ButtonInputDelegate(ref POINTER_INFO pointerInfo)
	{
		if(pointerInfo.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			if(pointerInfo.targetObj == m_backButton)
			{
				AudioManager.Instance.PlayDefaultButtonClick();
				ScreenManager.Instance.LoadAndChangeScreen(ScreenManager.ScreenType.Frontend, false);
			}
			else if(pointerInfo.targetObj == m_leftArrowButton)
			{
				AudioManager.Instance.PlayDefaultButtonClick();
				ScrollToAgencyLogBook(m_currentBookIndex - 1, false, true, true);
			}
			else if(pointerInfo.targetObj == m_rightArrowButton)
			{
				AudioManager.Instance.PlayDefaultButtonClick();
				ScrollToAgencyLogBook(m_currentBookIndex + 1, false, true, true);
			}
			else
			{
				// There is no break, so every book whose play button matches changes the location.
				foreach(AgencyLogBook book in m_logBooks)
				{
					if(pointerInfo.targetObj == book.m_playButton)
					{
						// Set the location to the selected log book location
						AudioManager.Instance.PlayDefaultButtonClick();
						
						// Change to the location screen
						Game.CurrentLocation = book.m_locationType;
						ScreenManager.Instance.LoadAndChangeScreen(ScreenManager.ScreenType.WorldMap, false);
					}
				}
			}
		}
	}
	#endregion

	#region Utility Methods
	
	private void ScrollToAgencyLogBook(int index, bool snap, bool enablePlayButton, bool enableArrowButtons)
	{
		// De-activate the active log book's play button
		if(m_currentBookIndex != - 1 && m_logBooks[m_currentBookIndex].m_playButton != null)
		{
			EnableButton(m_logBooks[m_currentBookIndex].m_playButton, false, snap);
		}
		
		m_currentBookIndex = index;
		
		// Enable/Disable the arrow buttons depending upon what book we're looking at
		AgencyLogBook agencyBook = null;
		agencyBook = m_logBooks[m_currentBookIndex];
		
		EnableButton(m_leftArrowButton, (enableArrowButtons == true && m_currentBookIndex > 0), snap);
		EnableButton(m_rightArrowButton, (enableArrowButtons == true && m_currentBookIndex < (m_numLogBooks - 1)), snap);
		
		// Animate the log book
		Vector3 targetPos = -agencyBook.m_logBook.transform.localPosition;

		if(snap == true)
		{
			m_logBookContainer.transform.localPosition = targetPos;
		}
		else
		{
			// Animate the container
			iTween.MoveTo(m_logBookContainer.gameObject,
					  	  iTween.Hash("x", targetPos.x,
						  			  "y", targetPos.y,
						  			  "z", targetPos.z,
						  			  "islocal", true,
						  			  "time", 1.0f,
						  			  "easetype", iTween.EaseType.easeInOutQuad));
		}

		// Enable the play button, if it's not set to null (meaning this is the last locked logbook)
		if(Global.IsLocationUnlocked(agencyBook.m_locationType) == true && agencyBook.m_locationType != Global.LocationType.None
			&& agencyBook.m_playButton != null)
		{
			EnableButton(agencyBook.m_playButton, enablePlayButton, snap);
		}
	}

	private int GetAgencyLogBookIndex(Global.LocationType locationType)
	{
		// Determine the log book id
		for(int i = 0; i < m_numLogBooks; ++i)
		{
			if(m_logBooks[i].m_locationType == locationType)
			{
				return i;
			}
		}	

		return -1;
	}
	
	private void EnableButton(UIButton button, bool value, bool snap)
	{
		// Make sure to show/deactivate the game object before fading in
		if(value == button.controlIsEnabled) return;
			
		if(value == true)
		{
			button.controlIsEnabled = true;
			button.gameObject.SetActiveRecursively(true);

			if(snap == true)
			{
				button.renderer.material.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
			}
			else
			{
				iTween.ColorTo(button.gameObject, iTween.Hash("r", 0.5f, "g", 0.5f, "b", 0.5f, "a", 1.0f, "time", 0.25f)); 
			}
		}
		else
		{
			button.controlIsEnabled = false;
			
			if(snap == true)
			{
				button.renderer.material.color = new Color(0.5f, 0.5f, 0.5f, 0.0f);
			}
			else
			{
				// The object is hidden only once the fade finishes, via HideGameObject on this
				// object with the button's object as the parameter.
				iTween.ColorTo(button.gameObject, iTween.Hash("r", 0.5f, "g", 0.5f, "b", 0.5f, "a", 0.0f, "time", 0.25f, 
					"oncomplete", "HideGameObject", "oncompletetarget", this.gameObject, "oncompleteparams", button.gameObject)); 
			}
		}
	}

	private void StartUnlockSequence()
	{
		// Get the profile manager
		ProfileManager.PlayerProfile playerProfile = ProfileManager.Instance.CurrentPlayerProfile;
		
		// The highest unlocked location of the first three wins; Location3 is checked last so it
		// overrides Location2.
		Global.LocationType locationUnlocked = Global.LocationType.Location1;
		
		if(Global.IsLocationUnlocked(Global.LocationType.Location2) == true)
		{
			locationUnlocked = Global.LocationType.Location2;
		}
		
		if(Global.IsLocationUnlocked(Global.LocationType.Location3) == true)
		{
			locationUnlocked = Global.LocationType.Location3;
		}

		// Check if location unlock sequence has already been seen
		if(locationUnlocked != Global.LocationType.Location1 && locationUnlocked <= Global.LocationType.Location3 && playerProfile.GetHasSeenLocationUnlockSequence(locationUnlocked) == false)
		{
			// The flag is set before the animation starts, so leaving the screen partway through
			// does not replay it.
			playerProfile.SetHasSeenLocationUnlockSequence(locationUnlocked, true);

			// Hide the back button temporarily
			m_backButton.controlIsEnabled = false;
			m_backButton.renderer.material.color = new Color(0.5f, 0.5f, 0.5f, 0.0f);
			m_backButton.gameObject.SetActiveRecursively(false);
			
			// Get the previous log book
			int secondLocationIndex = GetAgencyLogBookIndex((Global.LocationType)((int)locationUnlocked - 1));
			ScrollToAgencyLogBook(secondLocationIndex, true, false, false);
			
			// Get the locked log book
			int lockestLocationIndex = GetAgencyLogBookIndex(locationUnlocked);
			AgencyLogBook agencyBook = null;
			agencyBook = m_logBooks[lockestLocationIndex];
			
			// Hide the play button for the new log book
			EnableButton(agencyBook.m_playButton, false, true);
			// The locked cover is turned back on, since Awake hid the locked book's objects, so it
			// can fade out.
			agencyBook.m_lockedLogBook.gameObject.SetActiveRecursively(true);
			
			// Set the unlock state and timer
			m_unlockLocation = locationUnlocked;
			m_unlockLogBook = agencyBook;
			m_unlockSequenceTimer = 1.5f;
			m_unlockSequenceState = UnlockSequenceState.StartPause;
		}
		else
		{
			int locationIndex = GetAgencyLogBookIndex(locationUnlocked);
			ScrollToAgencyLogBook(locationIndex, true, true, true);
		}
	}

	#endregion
}
