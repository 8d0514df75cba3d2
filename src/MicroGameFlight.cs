/*
 * Runs a destination-picking mini game. The player steps through a shuffled list of available
 * destinations with arrow buttons, the globe rotates to each one and the customer portrait shows
 * how they feel about it. ShowMicroGame shuffles the list and calls ChooseFlightPreferences, which
 * marks some destinations as liked and one as disliked using the passenger tallies from the
 * in-game tally screen. The arrow handlers read m_currentChoice and m_choicePreference, both
 * shared with the MicroGame base, and LeftRightButtonPressed decides when confirm may be pressed.
 * ConfirmButtonPressed records the result, adds one passenger to the chosen destination's tally,
 * closes the game and plays the push-pin effect, which WindowClosed returns to the pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = System.Random;

[Serializable]
public class MicroGameFlight : MicroGame
{
	/// <summary>
	/// Pairs a destination type with the globe Euler angles that bring it into view and its header
	/// text key; Awake replaces the key with the localized text.
	/// </summary>
	public class FlightDestination
	{
		public Global.FlightDestinationType m_flightDestinationType;
		public Vector3 m_locationAngle;
		public string m_headerString;
		
		public FlightDestination(Global.FlightDestinationType flightDestinationType, Vector3 locationAngle, string headerString)
		{
			m_flightDestinationType = flightDestinationType;
			m_locationAngle = locationAngle;
			m_headerString = headerString;
		}
	}
	public AudioClip	m_arrowClickAudioClip;
	public UIButton		m_leftButton;
	public UIButton 	m_rightButton;
	public Transform 	m_globe;
	public Vector3		m_portraitPosition;
	public GameObject	m_pushPinSpangleEffect;
	public PackedSprite m_pushPinSprite;
	/// <summary>
	/// Indexed by the integer value of Global.FlightDestinationType, so entry order must match that
	/// enum; Awake and the arrow handlers look entries up by casting the type to int.
	/// </summary>
	public FlightDestination[]	m_flightDestination = {new FlightDestination(Global.FlightDestinationType.MayanRiviera, new Vector3(55, -10, 0), "STR_DESTINATION_01"),
													   new FlightDestination(Global.FlightDestinationType.NiagaraFalls, new Vector3(33, -18, -2), "STR_DESTINATION_02"),
													   new FlightDestination(Global.FlightDestinationType.Paris, new Vector3(25, 66, -2), "STR_DESTINATION_03"),
													   new FlightDestination(Global.FlightDestinationType.Galapagos, new Vector3(76,-55,-20), "STR_DESTINATION_04"),
													   new FlightDestination(Global.FlightDestinationType.NewYork, new Vector3(38,-5,-2), "STR_DESTINATION_05"),
													   new FlightDestination(Global.FlightDestinationType.Hawaii, new Vector3(-25,-104,-55), "STR_DESTINATION_06"),
													   new FlightDestination(Global.FlightDestinationType.GrandCanyon, new Vector3(40,-40,-28), "STR_DESTINATION_07"),
													   new FlightDestination(Global.FlightDestinationType.Carribbean, new Vector3(50, 4, -4), "STR_DESTINATION_08"),
													   new FlightDestination(Global.FlightDestinationType.Italy, new Vector3(8,50,14), "STR_DESTINATION_09"),
													   new FlightDestination(Global.FlightDestinationType.Brazil, new Vector3(69,79,89), "STR_DESTINATION_10"),
													   new FlightDestination(Global.FlightDestinationType.Venice, new Vector3(13,63,13), "STR_DESTINATION_11"),
													   new FlightDestination(Global.FlightDestinationType.RockyMountains, new Vector3(15,-38,-30), "STR_DESTINATION_12")};
	
	private Global.FlightDestinationType[]	m_availableFlightDestination;
	/// <summary>
	/// Display order of destinations for the current showing; position i here is choice i for
	/// m_currentChoice and m_choicePreference.
	/// </summary>
	private Global.FlightDestinationType[]	m_randomAvailableFlightDestination;
    private string m_defaultHeaderString;
	private GameObject		m_pushPinEffect;
	/// <summary>
	/// The push-pin rest position comes from the sprite's placement in the scene, and the start
	/// position is derived from it in Awake.
	/// </summary>
	private Vector3			m_pushPinStartPosition;
	private Vector3 		m_pushPinEndPosition;
	
	public override void Awake()
	{
		base.Awake();
		
		ProfileManager.PlayerProfile playerProfile = ProfileManager.Instance.CurrentPlayerProfile;
		// The tutorial is forced in career tutorial mode; otherwise it is shown until the profile
		// records it as seen, which ConfirmButtonPressed does.
		if (Game.GameModeType == Global.GameModeType.CareerTutorial ||
			playerProfile.GetHasSeenTutorial(Global.TutorialType.MicroGameFlight) ==false)
		{
			m_tutorialActive = true;
		}

		m_pushPinEffect = null;
		m_defaultHeaderString = TextManager.Instance.GetText("STR_DESTINATION_00");
        m_availableFlightDestination = Global.GetAvailableFlightDestinationTypeArray();
		m_randomAvailableFlightDestination = new Global.FlightDestinationType[m_availableFlightDestination.Length];
		
		// Localizes header text in place for available destinations only, so each of their keys
		// becomes its localized text.
		foreach (Global.FlightDestinationType flightDestinationType in m_availableFlightDestination)
		{
			FlightDestination flightDestination = m_flightDestination[(int)flightDestinationType];
			flightDestination.m_headerString = TextManager.Instance.GetText(flightDestination.m_headerString);
		}
		
		m_confirmButton.SetInputDelegate(ButtonInputDelegate);
		m_leftButton.SetInputDelegate(ButtonInputDelegate);
		m_rightButton.SetInputDelegate(ButtonInputDelegate);
		
		m_pushPinEndPosition = m_pushPinSprite.transform.localPosition;
		// Subtracting a negative y offset puts the start 200 units above the rest position, e.g.
		// rest y 10 gives start y 210, so the pin drops into place on confirm.
		m_pushPinStartPosition = m_pushPinEndPosition - new Vector3(0.0f, -200.0f, 0.0f);
	}
	
	public override void OnDestroy()
	{
		base.OnDestroy();
		m_arrowClickAudioClip = null;
		m_leftButton = null;
		m_rightButton = null;
		m_globe = null;
		m_pushPinSpangleEffect = null;
		m_pushPinSprite = null;
		m_availableFlightDestination = null;
		m_randomAvailableFlightDestination = null;
		m_defaultHeaderString = null;
		m_pushPinEffect = null;
	}
	
	public override void ShowMicroGame(Station station, Customer customer)
	{
		base.ShowMicroGame(station, customer);
		// Confirm stays hidden until an arrow is pressed, so a destination must be viewed before
		// confirming.
		m_confirmButton.gameObject.SetActiveRecursively(false);
			
		m_portrait = ObjectPoolManager.Instance.CreatePooled(customer.m_microGamePortraitPrefab).GetComponent<MicroGamePortrait>();
		m_portrait.transform.parent = transform;
		m_portrait.transform.localScale = Vector3.one;
		m_portrait.transform.localPosition = m_portraitPosition;
		
        // This assigns the same array, not a copy, so the swaps below reorder
        // m_availableFlightDestination too and each showing shuffles the previous order.
        m_randomAvailableFlightDestination = m_availableFlightDestination;
		// Does one swap of two distinct random positions per element; the inner loop redraws until
		// the second index differs from the first.
		for (int index = 0; index < m_randomAvailableFlightDestination.Length; ++index)
		{
			int choiceIndex1 = UnityEngine.Random.Range(0, m_randomAvailableFlightDestination.Length);
			int choiceIndex2 = choiceIndex1;
			while (choiceIndex1 == choiceIndex2)
			{
				choiceIndex2 = UnityEngine.Random.Range(0, m_randomAvailableFlightDestination.Length);
			}
			
			Global.FlightDestinationType tempFlightDestinationType = m_randomAvailableFlightDestination[choiceIndex1];
			m_randomAvailableFlightDestination[choiceIndex1] = m_randomAvailableFlightDestination[choiceIndex2];
			m_randomAvailableFlightDestination[choiceIndex2] = tempFlightDestinationType;
		}

		// Stations that are not a DestinationStation get one liked destination; a
		// DestinationStation supplies its own count.
		int numDestinationLikes = 1;
		
		if (station is DestinationStation)
		{
            numDestinationLikes = ((DestinationStation)station).m_numLikeDestinations;
		}
		
		// Every shuffled destination becomes a choice, and one of them is to be disliked.
		ChooseFlightPreferences(m_randomAvailableFlightDestination.Length, numDestinationLikes, 1);
		
        m_portrait.SetExpression(Customer.EmotionType.Neutral);

		m_headerLabel.Text = m_defaultHeaderString;
		
		// Resets the globe to a fixed tilt so each showing starts from the same view before any
		// arrow rotates it.
		m_globe.gameObject.transform.localRotation = Quaternion.Euler(-16, 0, 0);
		
		if (m_tutorialActive)
		{
			ShowTutorialWindow(m_tutorialInfoPanels[0]);
			m_tutorialInfoPanels[1].gameObject.SetActiveRecursively(false);
		}
		else
		{
			m_tutorialRoot.gameObject.SetActiveRecursively(false);
		}
		
		// The pin starts fully transparent at its raised start position; ConfirmButtonPressed
		// fades it in and moves it down.
		m_pushPinSprite.renderer.material.color = new Color(0.5f,0.5f,0.5f,0);
		m_pushPinSprite.transform.localPosition = m_pushPinStartPosition;
	}
	
	/// <summary>
	/// Shared tap handler for all three buttons, dispatched by comparing the event target; events
	/// other than taps are ignored.
	/// </summary>
	private void ButtonInputDelegate(ref POINTER_INFO pointerInfo)
	{
		if (pointerInfo.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			if (pointerInfo.targetObj == m_leftButton)
			{
				LeftButtonPressed();
			}
			else if (pointerInfo.targetObj == m_rightButton)
			{
				RightButtonPressed();
			}
			else if (pointerInfo.targetObj == m_confirmButton)
			{	
				ConfirmButtonPressed();
			}
		}
	}
	
	public void LeftButtonPressed()
	{
		AudioManager.Instance.Play(m_arrowClickAudioClip, transform);
		
		// Steps back with wrap-around: from choice 0 it goes to m_numChoices - 1, e.g. 11 with
		// twelve choices.
		m_currentChoice--;
		
		if (m_currentChoice < 0)
		{
			m_currentChoice = m_numChoices - 1;
		}
		
		Global.FlightDestinationType flightDestinationType = m_randomAvailableFlightDestination[m_currentChoice];
		
		Vector3 locationAngle = m_flightDestination[(int)flightDestinationType].m_locationAngle;

		// Rotates the globe to the stored absolute Euler angles over one second rather than by a
		// relative amount, so repeated presses end at the destination's own angles.
		iTween.RotateTo(m_globe.gameObject, iTween.Hash(	"x", locationAngle.x, 
		                                                	"y", locationAngle.y,
															"z", locationAngle.z, 
		                                                	"time", 1.0f, 
		                                                	"easetype", iTween.EaseType.easeInOutCubic));
		
		// Shows the customer's reaction to this destination as set by ChooseFlightPreferences.
		m_portrait.SetExpression(m_choicePreference[m_currentChoice]);
		
		m_headerLabel.Text = m_flightDestination[(int)flightDestinationType].m_headerString;
		
		LeftRightButtonPressed();
	}

	/// <summary>
	/// Mirror of LeftButtonPressed: steps forward and wraps from the last choice back to 0, then
	/// updates the globe, portrait, header and confirm state the same way.
	/// </summary>
	public void RightButtonPressed()
	{
		AudioManager.Instance.Play(m_arrowClickAudioClip, transform);
		
		m_currentChoice++;
		
		if (m_currentChoice >= m_numChoices)
		{
			m_currentChoice = 0;
		}
		
		Global.FlightDestinationType flightDestinationType = m_randomAvailableFlightDestination[m_currentChoice];

		Vector3 locationAngle = m_flightDestination[(int)flightDestinationType].m_locationAngle;

		iTween.RotateTo(m_globe.gameObject, iTween.Hash(	"x", locationAngle.x, 
		                                                	"y", locationAngle.y,
															"z", locationAngle.z,
		                                                	"time", 1.0f, 
		                                                	"easetype", iTween.EaseType.easeInOutCubic
														)
		);
		
		m_portrait.SetExpression(m_choicePreference[m_currentChoice]);

		m_headerLabel.Text = m_flightDestination[(int)flightDestinationType].m_headerString;
		
		LeftRightButtonPressed();		
	}
	
	public void ConfirmButtonPressed()
	{
		AudioManager.Instance.PlayDefaultButtonClick();
		
		// Disables all controls so the result can't be changed while the closing effects run.
		m_leftButton.gameObject.SetActiveRecursively(false);
		m_rightButton.gameObject.SetActiveRecursively(false);
		m_confirmButton.gameObject.SetActiveRecursively(false);
		
		
		
		// Confirming finishes the tutorial: it is marked seen in the profile so later showings
		// skip it.
		if (m_tutorialActive && m_tutorialRoot != null)
		{
			ProfileManager.PlayerProfile playerProfile = ProfileManager.Instance.CurrentPlayerProfile;
			playerProfile.SetHasSeenTutorial(Global.TutorialType.MicroGameFlight, true);
			
			m_tutorialRoot.gameObject.SetActiveRecursively(false);
			m_tutorialActive = false;
		}
	
		// The result is the preference of whichever destination is on screen, as chosen in
		// ChooseFlightPreferences.
		m_finalResult = m_choicePreference[m_currentChoice];
		
		switch (m_finalResult)
		{
		case Customer.EmotionType.Like:
			m_headerLabel.Text = TextManager.Instance.GetText("STR_DESTINATION_END_GOOD");
			break;
		case Customer.EmotionType.Neutral:
			m_headerLabel.Text = TextManager.Instance.GetText("STR_DESTINATION_END_NEUTRAL");
			break;
		case Customer.EmotionType.Dislike:
			m_headerLabel.Text = TextManager.Instance.GetText("STR_DESTINATION_END_BAD");
			break;
		}
		
        Global.FlightDestinationType flightDestinationType = m_randomAvailableFlightDestination[m_currentChoice];
	
		// Casts the current screen to InGameScreen, so another screen type throws here. Each
		// confirm adds one passenger to the chosen destination's tally, which later
		// ChooseFlightPreferences calls read.
		InGameRoot inGameRoot = ((InGameScreen)ScreenManager.Instance.CurrentScreen).InGameRoot;
        inGameRoot.m_inGameFlightDestinationTallyScreen.AddPassengerToFlightDestination(flightDestinationType, 1);
		
		CloseMicroGame();
		
		// Fades the pin to full alpha while springing it down to its rest position, both over 0.25
		// seconds.
		iTween.ColorTo(m_pushPinSprite.gameObject, iTween.Hash(
			"r", 0.5f, 
			"g", 0.5f, 
			"b", 0.5f, 
			"a", 1, 
			"time", 0.25f
			));
		
		iTween.MoveTo(m_pushPinSprite.gameObject, iTween.Hash (
			"x", m_pushPinEndPosition.x,
			"y", m_pushPinEndPosition.y,
			"z", m_pushPinEndPosition.z, 
			"time", 0.25f,
			"easetype", iTween.EaseType.spring,
			"islocal", true
			));
		
		if (m_finalResult == Customer.EmotionType.Like)
		{
			// Only a liked destination gets the spangle effect; it is kept in m_pushPinEffect so
			// WindowClosed can return it to the pool.
			m_pushPinEffect = ParticleSystemManager.Instance.StartSystem(m_pushPinSpangleEffect,m_pushPinEndPosition, Quaternion.identity, transform);
			if (m_pushPinEffect)
			{
				ParticleSystemManager.Instance.StopSystem(m_pushPinEffect, 0.1f);
			}
		}
		
		StartMicroGameEffect(m_finalResult);
	}
	
	/// <summary>
	/// A candidate for a liked choice: its destination, current passenger count and position in the
	/// shuffled list, which indexes m_choicePreference.
	/// </summary>
	class DestinationChoiceInfo
	{
		public Global.FlightDestinationType m_flightDestinationType;
		public int 	m_numPassengers;
		public int 	m_choiceIndex;
	}
	
	/// <summary>
	/// Filters the candidates for Like, then marks preferences. While more candidates than numLike
	/// remain, it drops flights at Global.GetMaxPlaneSeats() or above, then at most one entry for
	/// the current flight destination, then destinations at least five passengers above the
	/// emptiest one. There is one removal per pass, and it stops when the count reaches numLike or
	/// a pass removes nothing. Example: counts 2, 7, 9 and 3 with numLike 1 give a threshold of 7,
	/// so 7 and then 9 are dropped, leaving 2 and 3.
	/// </summary>
	protected void ChooseFlightPreferences(int numChoices, int numLike, int numDislike)
	{
		 
		InGameRoot inGameRoot = ((InGameScreen)ScreenManager.Instance.CurrentScreen).InGameRoot;
		
		m_numChoices = numChoices;
		int index;
		int index2;
		int index3;
		List<DestinationChoiceInfo>	destinationChoiceInfo = new List<DestinationChoiceInfo>();
		
        // Sentinels so the first candidate sets both bounds; minNumPassengers later sets the
        // five-passenger threshold.
        int minNumPassengers = 9999;
		int maxNumPassengers = -9999;
		
		for (index = 0; index < m_numChoices; ++index)
		{
			DestinationChoiceInfo 	currentDestinationChoiceInfo = new DestinationChoiceInfo();
			currentDestinationChoiceInfo.m_flightDestinationType = m_randomAvailableFlightDestination[index];
			currentDestinationChoiceInfo.m_numPassengers = inGameRoot.m_inGameFlightDestinationTallyScreen.GetNumPassengersOnFlightDestination(currentDestinationChoiceInfo.m_flightDestinationType);
			currentDestinationChoiceInfo.m_choiceIndex = index;
            if (currentDestinationChoiceInfo.m_numPassengers < minNumPassengers)
			{
                minNumPassengers = currentDestinationChoiceInfo.m_numPassengers;
			}
			
			if (currentDestinationChoiceInfo.m_numPassengers > maxNumPassengers)
			{
				maxNumPassengers = currentDestinationChoiceInfo.m_numPassengers;
			}
			
			destinationChoiceInfo.Add(currentDestinationChoiceInfo);
		}
		
		if (destinationChoiceInfo.Count > numLike)
		{
			while (destinationChoiceInfo.Count > numLike)
			{
				for (index = 0; index < destinationChoiceInfo.Count; ++index)
				{
					if (destinationChoiceInfo[index].m_numPassengers >= Global.GetMaxPlaneSeats())
					{
						destinationChoiceInfo.RemoveAt(index);
						break;
					}
				}
				
				if (index == destinationChoiceInfo.Count)
				{
					break;
				}
			}
				
			if (destinationChoiceInfo.Count > numLike)
			{
				for (index = 0; index < destinationChoiceInfo.Count; ++index)
				{
					if (destinationChoiceInfo[index].m_flightDestinationType == Game.CurrentFlightDestination)
					{
						destinationChoiceInfo.RemoveAt(index);
						break;
					}
				}
			}
	
            while (destinationChoiceInfo.Count > numLike)
			{
				for (index = 0; index < destinationChoiceInfo.Count; ++index)
				{
                    if (destinationChoiceInfo[index].m_numPassengers >= minNumPassengers + 5)
					{
						destinationChoiceInfo.RemoveAt(index);
						break;
					}
				}
				
				if (index == destinationChoiceInfo.Count)
				{
					break;
				}
			}
		}
		
		// Resets every slot to Neutral so the Like and Dislike loops can treat Neutral as not yet
		// marked.
		for (index = 0; index < m_choicePreference.Length; ++index)
		{
			m_choicePreference[index] = Customer.EmotionType.Neutral;
		}
	
		// Draws random candidates until numLike distinct choices are marked Like. Repeats are
		// skipped by the Neutral check, so the loop needs at least numLike candidates to end.
		for (index = numLike; index > 0;)
		{
			index2 = UnityEngine.Random.Range(0, destinationChoiceInfo.Count);
			int choiceIndex = destinationChoiceInfo[index2].m_choiceIndex;
			if (m_choicePreference[choiceIndex] == Customer.EmotionType.Neutral)
			{
				m_choicePreference[choiceIndex] = Customer.EmotionType.Like;
				--index;
			}
		}
		
		// Dislike is drawn from all choices, not just the candidates, but only from those still
		// Neutral, so a liked choice is never turned to Dislike.
		for (index = numDislike; index > 0;)
		{
			index3 = UnityEngine.Random.Range(0, m_numChoices);
			if (m_choicePreference[index3] == Customer.EmotionType.Neutral)
			{
				m_choicePreference[index3] = Customer.EmotionType.Dislike;
				--index;
			}
		}
	}
	
	/// <summary>
	/// Gates the confirm button after an arrow press. In the tutorial, the first press hides the
	/// intro panel. Once a liked destination is on screen, the second panel appears, the arrows
	/// lock and confirm shows, so the tutorial can only be finished on a liked choice. Outside the
	/// tutorial, the first arrow press simply reveals confirm.
	/// </summary>
	public void LeftRightButtonPressed()
	{
		if (m_tutorialActive)
		{
			if (m_tutorialInfoPanels[0].gameObject.active)
			{
				m_tutorialInfoPanels[0].gameObject.SetActiveRecursively(false);
			}
			
			if (m_choicePreference[m_currentChoice] == Customer.EmotionType.Like)
			{
				ShowTutorialWindow(m_tutorialInfoPanels[1]);
				m_leftButton.gameObject.SetActiveRecursively(false);
				m_rightButton.gameObject.SetActiveRecursively(false);
				m_confirmButton.gameObject.SetActiveRecursively(true);
			}
		}
		else if (m_confirmButton.gameObject.active == false)
		{
			m_confirmButton.gameObject.SetActiveRecursively(true);
		}
	}
	
	/// <summary>
	/// Returns the spangle effect to the object pool and clears the reference so a later showing
	/// starts without one.
	/// </summary>
	public override void WindowClosed()
	{
		base.WindowClosed();
		
		if (m_pushPinEffect != null)
		{
			ObjectPoolManager.Instance.DestroyPooled(m_pushPinEffect.gameObject);
			m_pushPinEffect = null;
		}
	}
}
