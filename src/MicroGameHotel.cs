/*
 * A hotel-picking mini-game. When shown, it places a pooled customer portrait, slides a panel in,
 * randomly gives each of five spinner choices a Like, Neutral or Dislike preference, and parks the
 * spinner at index 5, outside that 0..4 range. Update and the up/down handlers keep the portrait's
 * expression matched to the preference under the spinner, reveal confirm once the index leaves 5,
 * and refresh the arrows. Confirm turns the current preference into the result (Dislike when the
 * index is out of range), sets the header and expression, slides the panel away, records the
 * tutorial as seen, and then calls CloseMicroGame and StartMicroGameEffect in that order.
 */
using System;
using UnityEngine;

[Serializable]
public class MicroGameHotel : MicroGame
{
	public GameObject m_slideOutPanel;
	public Vector3 m_portraitPosition;
	public SpinControl m_spinControl1;
	public UIButton m_upArrowButton;
	public UIButton m_downArrowButton;

	/// <summary>
	/// Resting local position captured in Awake; both the slide-in and slide-out tweens are offsets
	/// from it, so the panel's scene position must be its on-screen place.
	/// </summary>
	private Vector3 m_slideOutPanelPosition;

	private string m_defaultHeaderString;
	/// <summary>
	/// Index whose expression was last applied; ShowMicroGame sets it to -1 so the first Action
	/// frame in Update always applies an expression.
	/// </summary>
	private int m_previousItemIndex;

	public override void Awake()
	{
		base.Awake();

		ProfileManager.PlayerProfile playerProfile = ProfileManager.Instance.CurrentPlayerProfile;
		// The tutorial runs in career tutorial mode or until the profile records it as seen;
		// ConfirmButtonPressed clears the flag and saves the seen state.
		if (Game.GameModeType == Global.GameModeType.CareerTutorial ||
			playerProfile.GetHasSeenTutorial(Global.TutorialType.MicroGameHotel) == false)
		{
			m_tutorialActive = true;
		}

		m_defaultHeaderString = TextManager.Instance.GetText("STR_HEADER_HOTELGAME_01");

		// Read once, before any tween has moved the panel.
		m_slideOutPanelPosition = m_slideOutPanel.transform.localPosition;

		// All three buttons share one delegate, which dispatches on the tapped object.
		m_confirmButton.SetInputDelegate(ButtonInputDelegate);
		m_upArrowButton.SetInputDelegate(ButtonInputDelegate);
		m_downArrowButton.SetInputDelegate(ButtonInputDelegate);
	}

	public override void OnDestroy()
	{
		base.OnDestroy();

		m_slideOutPanel = null;
		m_spinControl1 = null;

		m_defaultHeaderString = null;
	}

	public override void ShowMicroGame(Station station, Customer customer)
	{
		base.ShowMicroGame(station, customer);

		// always start off with confirm button hiden
		m_confirmButton.gameObject.SetActiveRecursively(false);

		GameObject portraitGo = ObjectPoolManager.Instance.CreatePooled(customer.m_microGamePortraitPrefab);
		m_portrait = portraitGo.GetComponent<MicroGamePortrait>();
		m_portrait.transform.parent = transform;
		m_portrait.transform.localScale = Vector3.one;
		m_portrait.transform.localPosition = m_portraitPosition;
		m_portrait.SetExpression(Customer.EmotionType.Neutral);

		// Starts 300 units left of rest, then springs back over 0.5 s after a 0.25 s delay.
		m_slideOutPanel.transform.localPosition = m_slideOutPanelPosition + new Vector3(-300.0f, 0.0f, 0.0f);
		iTween.MoveTo(m_slideOutPanel, iTween.Hash(
			"delay", 0.25f,
			"x", m_slideOutPanelPosition.x,
			"y", m_slideOutPanelPosition.y,
			"z", m_slideOutPanelPosition.z,
			"time", 0.5f,
			"easetype", iTween.EaseType.spring,
			"islocal", true
		));

		// choose preferences
		m_spinControl1.Restart();

		// Falls back to one liked hotel when the station is not a HotelStation.
		int numLikeHotels = 1;
		if (station is HotelStation)
		{
			numLikeHotels = ((HotelStation)station).m_numLikeHotels;
		}

		// Five choices with numLikeHotels likes and two dislikes; numLikeHotels + 2 must not
		// exceed 5, or the placement loops in ChooseHotelPreferences never finish.
		ChooseHotelPreferences(5, numLikeHotels, 2);

		// Index 5 lies outside the preference range 0..4, so the spinner opens on a neutral face,
		// and Update treats leaving 5 as the player's first move.
		int selectedIndex = 5;
		m_spinControl1.CurrentItemIndex = selectedIndex;
		m_spinControl1.ScrollToCurrentItem(true);

		m_previousItemIndex = -1;

		m_headerLabel.Text = m_defaultHeaderString;

		if (m_tutorialActive == true)
		{
			ShowTutorialWindow(m_tutorialInfoPanels[0]);
		}
		else
		{
			m_tutorialRoot.gameObject.SetActiveRecursively(false);
		}

		UpdateArrowButtons();
	}

	private void ButtonInputDelegate(ref POINTER_INFO pointerInfo)
	{
		// Only taps are handled; presses and drags on these buttons are ignored.
		if (pointerInfo.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			UIButton buttonPressed = (UIButton)pointerInfo.targetObj;
			if (buttonPressed == m_upArrowButton)
			{
				UpButtonPressed();
			}
			else if (buttonPressed == m_downArrowButton)
			{
				DownButtonPressed();
			}
			else if (buttonPressed == m_confirmButton)
			{
				ConfirmButtonPressed();
			}
		}
	}

	public override void Update()
	{
		base.Update();

		switch (m_state)
		{
			case State.Action:
				// if they've scrolled and the confirm button is not open then open it
				if (m_confirmButton.gameObject.active == false && m_spinControl1.CurrentItemIndex != 5)
				{
					m_confirmButton.gameObject.SetActiveRecursively(true);
				}

				if (m_spinControl1.CurrentItemIndex != m_previousItemIndex)
				{
					m_previousItemIndex = m_spinControl1.CurrentItemIndex;

					// Out-of-range indexes, such as the starting 5, show a neutral face instead of
					// indexing m_choicePreference.
					if (m_spinControl1.CurrentItemIndex >= 0 && m_spinControl1.CurrentItemIndex < 5)
					{
						m_portrait.SetExpression(m_choicePreference[m_spinControl1.CurrentItemIndex]);
					}
					else
					{
						m_portrait.SetExpression(Customer.EmotionType.Neutral);
					}
				}

				break;
		}

		UpdateArrowButtons();
	}

	/// <summary>
	/// Steps the spinner up without going below 0, applies the new expression at once, and syncs
	/// m_previousItemIndex so Update does not apply it again; from the starting index 5 one press
	/// lands on 4.
	/// </summary>
	public void UpButtonPressed()
	{
		AudioManager.Instance.PlayDefaultButtonClick();

		if (m_spinControl1.CurrentItemIndex > 0)
		{
			m_spinControl1.CurrentItemIndex--;
			m_spinControl1.ScrollToCurrentItem(false);
		}

		m_previousItemIndex = m_spinControl1.CurrentItemIndex;

		if (m_spinControl1.CurrentItemIndex >= 0 && m_spinControl1.CurrentItemIndex < 5)
		{
			m_portrait.SetExpression(m_choicePreference[m_spinControl1.CurrentItemIndex]);
		}
		else
		{
			m_portrait.SetExpression(Customer.EmotionType.Neutral);
		}
	}

	public void DownButtonPressed()
	{
		AudioManager.Instance.PlayDefaultButtonClick();

		// Stops at 4; from the starting index 5 the test 5 < 4 fails, so Down does not move the
		// spinner there.
		if (m_spinControl1.CurrentItemIndex < 4)
		{
			m_spinControl1.CurrentItemIndex++;
			m_spinControl1.ScrollToCurrentItem(false);
		}

		m_previousItemIndex = m_spinControl1.CurrentItemIndex;

		if (m_spinControl1.CurrentItemIndex >= 0 && m_spinControl1.CurrentItemIndex < 5)
		{
			m_portrait.SetExpression(m_choicePreference[m_spinControl1.CurrentItemIndex]);
		}
		else
		{
			m_portrait.SetExpression(Customer.EmotionType.Neutral);
		}
	}

	public void ConfirmButtonPressed()
	{
		AudioManager.Instance.PlayDefaultButtonClick();

		m_confirmButton.gameObject.SetActiveRecursively(false);

		// Dislike is the result whenever the index falls outside 0..4.
		m_finalResult = Customer.EmotionType.Dislike;
		if (m_spinControl1.CurrentItemIndex >= 0 && m_spinControl1.CurrentItemIndex < 5)
		{
			m_finalResult = m_choicePreference[m_spinControl1.CurrentItemIndex];
		}

		switch (m_finalResult)
		{
			case Customer.EmotionType.Like:
				m_headerLabel.Text = TextManager.Instance.GetText("STR_HEADER_HOTELGAME_END_GOOD");
				break;
			case Customer.EmotionType.Neutral:
				m_headerLabel.Text = TextManager.Instance.GetText("STR_HEADER_HOTELGAME_END_NEUTRAL");
				break;
			case Customer.EmotionType.Dislike:
				m_headerLabel.Text = TextManager.Instance.GetText("STR_HEADER_HOTELGAME_END_BAD");
				break;
		}

		m_portrait.SetExpression(m_finalResult);

		// move the slide out panel left
		iTween.MoveTo(m_slideOutPanel, iTween.Hash(
			"x", m_slideOutPanelPosition.x - 300.0f,
			"y", m_slideOutPanelPosition.y,
			"z", m_slideOutPanelPosition.z,
			"time", 0.25f,
			"easetype", iTween.EaseType.spring,
			"islocal", true
		));

		// The tutorial is saved as seen only if it was active and its root exists.
		if (m_tutorialActive == true && m_tutorialRoot != null)
		{
			ProfileManager.PlayerProfile playerProfile = ProfileManager.Instance.CurrentPlayerProfile;
			playerProfile.SetHasSeenTutorial(Global.TutorialType.MicroGameHotel, true);

			m_tutorialRoot.gameObject.SetActiveRecursively(false);
			m_tutorialActive = false;
		}

		CloseMicroGame();

		StartMicroGameEffect(m_finalResult);
	}

	/// <summary>
	/// Resets every entry to Neutral, then picks random indexes in [0, numChoices) (the int Range
	/// max is exclusive) and retries until it hits a still-neutral slot, placing all likes first
	/// and then all dislikes. With exactly two likes it then swaps the second like next to the
	/// first. Example: likes at 1 and 3 give like1 = 1; if the coin picks 2, entries 3 and 2 swap,
	/// so the likes end at 1 and 2. A first like at 0 always pairs with 1. The swap can move a
	/// dislike or neutral into like2's old slot, but the counts are unchanged.
	/// </summary>
	protected void ChooseHotelPreferences(int numChoices, int numLike, int numDislike)
	{
		m_numChoices = numChoices;
		for (int i = 0; i < m_choicePreference.Length; ++i)
		{
			m_choicePreference[i] = Customer.EmotionType.Neutral;
		}

		int iLike = numLike;
		while (iLike > 0)
		{
			int index = UnityEngine.Random.Range(0, m_numChoices);
			if (m_choicePreference[index] == Customer.EmotionType.Neutral)
			{
				m_choicePreference[index] = Customer.EmotionType.Like;
				iLike--;
			}
		}

		int iDislike = numDislike;
		while (iDislike > 0)
		{
			int index = UnityEngine.Random.Range(0, m_numChoices);
			if (m_choicePreference[index] == Customer.EmotionType.Neutral)
			{
				m_choicePreference[index] = Customer.EmotionType.Dislike;
				iDislike--;
			}
		}

		if (numLike == 2)
		{
			int like1 = -1;
			for (int i = 0; i < m_choicePreference.Length; ++i)
			{
				if (m_choicePreference[i] == Customer.EmotionType.Like)
				{
					like1 = i;
					break;
				}
			}

			int like2 = -1;
			for (int i = 0; i < m_choicePreference.Length; ++i)
			{
				if (i != like1 && m_choicePreference[i] == Customer.EmotionType.Like)
				{
					like2 = i;
					break;
				}
			}

			// Both searches succeed whenever two likes were placed; the check only guards the
			// swap.
			if (like1 != -1 && like2 != -1)
			{
				int reorderedIndex = -1;
				if (like1 == 0)
				{
					reorderedIndex = 1;
				}
				else if (like1 == 4)
				{
					reorderedIndex = 3;
				}
				else if (UnityEngine.Random.Range(0, 2) == 0)
				{
					reorderedIndex = like1 - 1;
				}
				else
				{
					reorderedIndex = like1 + 1;
				}

				Customer.EmotionType temp = m_choicePreference[like2];
				m_choicePreference[like2] = m_choicePreference[reorderedIndex];
				m_choicePreference[reorderedIndex] = temp;
			}
		}
	}

	/// <summary>
	/// Hides Up at index 0 or below, hides Down at 4 or above, and shows both in between; at the
	/// starting index 5 only Up is visible, which matches Down being unable to move from there.
	/// </summary>
	protected void UpdateArrowButtons()
	{
		if (m_spinControl1.CurrentItemIndex <= 0)
		{
			if (m_upArrowButton.gameObject.active == true)
			{
				m_upArrowButton.gameObject.active = false;
			}
			if (m_downArrowButton.gameObject.active == false)
			{
				m_downArrowButton.gameObject.active = true;
			}
		}
		else if (m_spinControl1.CurrentItemIndex >= 4)
		{
			if (m_downArrowButton.gameObject.active == true)
			{
				m_downArrowButton.gameObject.active = false;
			}
			if (m_upArrowButton.gameObject.active == false)
			{
				m_upArrowButton.gameObject.active = true;
			}
		}
		else
		{
			if (m_upArrowButton.gameObject.active == false)
			{
				m_upArrowButton.gameObject.active = true;
			}
			if (m_downArrowButton.gameObject.active == false)
			{
				m_downArrowButton.gameObject.active = true;
			}
		}
	}
}
