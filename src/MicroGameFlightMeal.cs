/*
 * Runs a meal-choice mini game: arrow buttons slide one of three food sprites into view, the
 * portrait shows the customer's feeling about it and the header shows that meal's text.
 * ShowMicroGame gets the preferences from the MicroGame base's ChoosePreferences using the
 * station's liked-meal count, and the arrow handlers step m_currentChoice through them with
 * wrap-around. ConfirmButtonPressed turns the shown meal's preference into the result, sets the
 * ending header and closes the game.
 */
using System;
using UnityEngine;

[Serializable]
public class MicroGameFlightMeal : MicroGame
{
	public AudioClip	m_arrowClickedAudioClip;
	public UIButton		m_leftButton;
	public UIButton		m_rightButton;
	/// <summary>
	/// Indexed by choice, so it needs at least as many entries as there are choices; all sprites
	/// share the rest position taken from the first one.
	/// </summary>
	public PackedSprite[] 	m_foodSprites;
	public Vector3		m_portraitPosition;
	
	private PackedSprite	m_currentFoodSprite;
	/// <summary>
	/// The rest position every food sprite slides to; new meals slide in from 200 units to one
	/// side.
	/// </summary>
	private Vector3			m_foodPosition;
	private string 			m_defaultHeaderString;
	
	public override void Awake()
	{
		base.Awake();
		
		m_defaultHeaderString = TextManager.Instance.GetText("STR_HEADER_FLIGHTFOOD_01");
		
		m_confirmButton.SetInputDelegate(ButtonInputDelegate);
		m_leftButton.SetInputDelegate(ButtonInputDelegate);
		m_rightButton.SetInputDelegate(ButtonInputDelegate);
		
		m_foodPosition = m_foodSprites[0].gameObject.transform.localPosition;
	}
	
	public override void OnDestroy()
	{
		base.OnDestroy();
		m_arrowClickedAudioClip = null;
		m_leftButton = null;
		m_rightButton = null;
		m_foodSprites = null;
		m_currentFoodSprite = null;
		m_defaultHeaderString = null;
	}
	
	public override void ShowMicroGame(Station station, Customer customer)
	{
		base.ShowMicroGame(station, customer);
		// Confirm stays hidden until an arrow press shows a meal.
		m_confirmButton.gameObject.SetActiveRecursively(false);
		
		m_portrait = ObjectPoolManager.Instance.CreatePooled(customer.m_microGamePortraitPrefab).GetComponent<MicroGamePortrait>();
		m_portrait.transform.parent = transform;
		m_portrait.transform.localScale = Vector3.one;
		m_portrait.transform.localPosition = m_portraitPosition;

        // A direct cast, so any station that is not a DestinationStation throws here.
        DestinationStation destinationStation = (DestinationStation)station;
		
        // Three meal choices, the station's count of liked meals, and one disliked.
        ChoosePreferences(3, destinationStation.m_numLikeFlightMeals, 1);
		
        m_portrait.SetExpression(Customer.EmotionType.Neutral);

		// No sprite is on screen yet, so the first arrow press only slides a meal in and has
		// nothing to slide out.
		m_currentFoodSprite = null;

		// Hides every meal by setting alpha to 0; the arrow handlers fade the chosen one in.
		foreach (PackedSprite foodSprite in m_foodSprites)
		{
			foodSprite.gameObject.renderer.material.color = new Color(0.5f,0.5f,0.5f,0);
		}
				
		m_headerLabel.Text = m_defaultHeaderString;
	}
	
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
		AudioManager.Instance.Play(m_arrowClickedAudioClip, transform);
		
		m_currentChoice--;
		
		if (m_currentChoice < 0)
		{
			m_currentChoice = m_numChoices - 1;
		}
		
		// A left press brings the new meal in from the right: it starts 200 units right of rest,
		// e.g. rest x 0 gives start x 200, while the old meal leaves toward x -200.
		Vector3 oldFoodEndPosition = m_foodPosition + new Vector3(200, 0, 0);
		
		if (m_currentFoodSprite != null)
		{
			// Stops any running tween first so a quick second press doesn't leave the old slide
			// running against the new one.
			iTween.Stop(m_currentFoodSprite.gameObject);	
			
			iTween.ColorTo(m_currentFoodSprite.gameObject, iTween.Hash(
				"r", 0.5f, 
				"g", 0.5f, 
				"b", 0.5f, 
				"a", 0, 
				"time", 0.15f
				));

			// Go to the left
			iTween.MoveTo(m_currentFoodSprite.gameObject, iTween.Hash(
					"x", m_foodPosition.x - 200, 
					"y", m_foodPosition.y,
					"z", m_foodPosition.z, 
					"islocal", true, 
					"time", 0.15f, 
					"easetype", iTween.EaseType.easeOutCubic
					)
			);
		}
		
		m_currentFoodSprite = m_foodSprites[m_currentChoice];		
		
		if (m_currentFoodSprite)
		{
			// Snaps the new meal to its off-screen start, transparent, before tweening it to rest
			// at full alpha over 0.15 seconds.
			m_currentFoodSprite.gameObject.transform.localPosition = oldFoodEndPosition;
			m_currentFoodSprite.gameObject.renderer.material.color = new Color(0.5f,0.5f,0.5f,0);

			iTween.Stop(m_currentFoodSprite.gameObject);	
			
			iTween.ColorTo(m_currentFoodSprite.gameObject, iTween.Hash(
				"r", 0.5f, 
				"g", 0.5f, 
				"b", 0.5f, 
				"a", 1.0f, 
				"time", 0.15f
				));

			// Go to the left
			iTween.MoveTo(m_currentFoodSprite.gameObject, iTween.Hash(
					"x", m_foodPosition.x, 
					"y", m_foodPosition.y,
					"z", m_foodPosition.z, 
					"islocal", true, 
					"time", 0.15f, 
					"easetype", iTween.EaseType.easeOutCubic
					)
			);
		}
		
		if (m_confirmButton.gameObject.active == false)
		{
			m_confirmButton.gameObject.SetActiveRecursively(true);
		}
		
		m_portrait.SetExpression(m_choicePreference[m_currentChoice]);

		// Meal header keys are numbered choice + 2 with two digits, so choice 0 uses suffix 02 and
		// choice 2 uses 04; suffix 01 is the default header.
		m_headerLabel.Text = TextManager.Instance.GetText("STR_HEADER_FLIGHTFOOD_" + (m_currentChoice+2).ToString("D2"));
	}

	/// <summary>
	/// Mirror of LeftButtonPressed: steps forward with wrap-around, the old meal leaves to the
	/// right and the new one enters from 200 units to the left.
	/// </summary>
	public void RightButtonPressed()
	{
		AudioManager.Instance.Play(m_arrowClickedAudioClip, transform);
		
		m_currentChoice++;
		
		if (m_currentChoice >= m_numChoices)
		{
			m_currentChoice = 0;
		}
		
		Vector3 oldFoodEndPosition = m_foodPosition + new Vector3(-200, 0, 0);
		
		if (m_currentFoodSprite != null)
		{
			iTween.Stop(m_currentFoodSprite.gameObject);	
			
			iTween.ColorTo(m_currentFoodSprite.gameObject, iTween.Hash(
				"r", 0.5f, 
				"g", 0.5f, 
				"b", 0.5f, 
				"a", 0, 
				"time", 0.15f
				));
						
			// Go to the right
			iTween.MoveTo(m_currentFoodSprite.gameObject, iTween.Hash(
					"x", m_foodPosition.x + 200, 
					"y", m_foodPosition.y,
					"z", m_foodPosition.z, 
					"islocal", true, 
					"time", 0.15f, 
					"easetype", iTween.EaseType.easeOutCubic
					)
			);
		}
		
		m_currentFoodSprite = m_foodSprites[m_currentChoice];		
		
		if (m_currentFoodSprite)
		{
			m_currentFoodSprite.gameObject.transform.localPosition = oldFoodEndPosition;
			m_currentFoodSprite.gameObject.renderer.material.color = new Color(0.5f,0.5f,0.5f,0);

			iTween.Stop(m_currentFoodSprite.gameObject);	
			
			iTween.ColorTo(m_currentFoodSprite.gameObject, iTween.Hash(
				"r", 0.5f, 
				"g", 0.5f, 
				"b", 0.5f, 
				"a", 1.0f, 
				"time", 0.15f
				));

			// Go to the right
			iTween.MoveTo(m_currentFoodSprite.gameObject, iTween.Hash(
					"x", m_foodPosition.x, 
					"y", m_foodPosition.y,
					"z", m_foodPosition.z, 
					"islocal", true, 
					"time", 0.15f, 
					"easetype", iTween.EaseType.easeOutCubic
					)
			);
		}
		
		if (m_confirmButton.gameObject.active == false)
		{
			m_confirmButton.gameObject.SetActiveRecursively(true);
		}
		
		m_portrait.SetExpression(m_choicePreference[m_currentChoice]);

		m_headerLabel.Text = TextManager.Instance.GetText("STR_HEADER_FLIGHTFOOD_" + (m_currentChoice+2).ToString("D2"));
	}
	
	public void ConfirmButtonPressed()
	{
		AudioManager.Instance.PlayDefaultButtonClick();
		
		// Locks all buttons so the choice can't change after confirming.
		m_leftButton.gameObject.SetActiveRecursively(false);
		m_rightButton.gameObject.SetActiveRecursively(false);
		m_confirmButton.gameObject.SetActiveRecursively(false);
		
	
		// The result is the shown meal's preference; the switch picks the matching ending header.
		m_finalResult = m_choicePreference[m_currentChoice];

		switch (m_finalResult)
		{
		case Customer.EmotionType.Like:
			m_headerLabel.Text = TextManager.Instance.GetText("STR_HEADER_FLIGHTFOOD_END_GOOD");
			break;
		case Customer.EmotionType.Neutral:
			m_headerLabel.Text = TextManager.Instance.GetText("STR_HEADER_FLIGHTFOOD_END_NEUTRAL");
			break;
		case Customer.EmotionType.Dislike:
			m_headerLabel.Text = TextManager.Instance.GetText("STR_HEADER_FLIGHTFOOD_END_BAD");
			break;
		}
		
		CloseMicroGame();
		StartMicroGameEffect(m_finalResult);
	}
}
