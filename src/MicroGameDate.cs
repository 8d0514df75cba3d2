using System;
using UnityEngine;

/// <summary>
/// Date picker: the calendar shows the profile's current month and the player steps through its
/// marked dates; the customer's face shows how each date suits them, and confirming gives the result.
/// </summary>
[Serializable]
public class MicroGameDate : MicroGame
{
	public AudioClip m_arrowClickedAudioClip;
	public UIButton m_leftButton;
	public UIButton m_rightButton;
	public PackedSprite m_calendarSprite;
	public PackedSprite[] m_dateMarkers;
	public Vector3 m_portraitPosition;

	private string m_defaultHeaderString;

	public override void Awake()
	{
		base.Awake();

		ProfileManager.PlayerProfile playerProfile = ProfileManager.Instance.CurrentPlayerProfile;
		if (Game.GameModeType == Global.GameModeType.CareerTutorial ||
			playerProfile.GetHasSeenTutorial(Global.TutorialType.MicroGameDate) == false)
		{
			m_tutorialActive = true;
		}

		m_defaultHeaderString = TextManager.Instance.GetText("STR_HEADER_DATE_01");

		m_confirmButton.SetInputDelegate(ButtonInputDelegate);
		m_leftButton.SetInputDelegate(ButtonInputDelegate);
		m_rightButton.SetInputDelegate(ButtonInputDelegate);
	}

	public override void OnDestroy()
	{
		base.OnDestroy();

		m_arrowClickedAudioClip = null;
		m_leftButton = null;
		m_rightButton = null;
		m_calendarSprite = null;
		m_dateMarkers = null;
		m_defaultHeaderString = null;
	}

	public override void ShowMicroGame(Station station, Customer customer)
	{
		base.ShowMicroGame(station, customer);

		// The arrows were hidden by the last confirm.
		m_leftButton.gameObject.SetActiveRecursively(true);
		m_rightButton.gameObject.SetActiveRecursively(true);
		m_confirmButton.gameObject.SetActiveRecursively(false);

		m_portrait = ObjectPoolManager.Instance.CreatePooled(customer.m_microGamePortraitPrefab).GetComponent<MicroGamePortrait>();
		m_portrait.transform.parent = transform;
		m_portrait.transform.localScale = Vector3.one;
		m_portrait.transform.localPosition = m_portraitPosition;
		m_portrait.SetExpression(Customer.EmotionType.Neutral);

		// The calendar page is the month kept in the profile, one frame per month.
		m_calendarSprite.PlayAnim(0, CurrentMonth);
		m_calendarSprite.PauseAnim();

		// One liked and one disliked date; the rest are neutral.
		ChoosePreferences(m_dateMarkers.Length, 1, 1);

		// No date is marked until the first arrow press.
		foreach (PackedSprite dateMarker in m_dateMarkers)
		{
			dateMarker.gameObject.SetActiveRecursively(false);
		}

		m_headerLabel.Text = m_defaultHeaderString;

		if (m_tutorialActive)
		{
			ShowTutorialWindow(m_tutorialInfoPanels[0]);
		}
		else if (m_tutorialRoot != null)
		{
			m_tutorialRoot.gameObject.SetActiveRecursively(false);
		}
	}

	private void ButtonInputDelegate(ref POINTER_INFO pointerInfo)
	{
		if (pointerInfo.evt == POINTER_INFO.INPUT_EVENT.TAP && m_state == State.Running)
		{
			if (pointerInfo.targetObj == m_leftButton)
			{
				ChangeChoice(-1);
			}
			else if (pointerInfo.targetObj == m_rightButton)
			{
				ChangeChoice(1);
			}
			else if (pointerInfo.targetObj == m_confirmButton)
			{
				ConfirmButtonPressed();
			}
		}
	}

	/// <summary>
	/// Steps to the previous or next date, wrapping around, and marks it on the calendar.
	/// </summary>
	public void ChangeChoice(int step)
	{
		AudioManager.Instance.Play(m_arrowClickedAudioClip, transform);

		if (m_currentChoice >= 0)
		{
			m_dateMarkers[m_currentChoice].gameObject.SetActiveRecursively(false);
		}

		m_currentChoice += step;
		if (m_currentChoice < 0)
		{
			m_currentChoice = m_numChoices - 1;
		}
		else if (m_currentChoice >= m_numChoices)
		{
			m_currentChoice = 0;
		}

		PackedSprite dateMarker = m_dateMarkers[m_currentChoice];
		dateMarker.gameObject.SetActiveRecursively(true);
		iTween.PunchScale(dateMarker.gameObject, iTween.Hash("x", 0.5f, "y", 0.5f, "z", 0.0f, "time", 0.5f));

		m_portrait.SetExpression(m_choicePreference[m_currentChoice]);

		if (m_confirmButton.gameObject.active == false)
		{
			m_confirmButton.gameObject.SetActiveRecursively(true);
		}
	}

	public void ConfirmButtonPressed()
	{
		AudioManager.Instance.PlayDefaultButtonClick();

		m_leftButton.gameObject.SetActiveRecursively(false);
		m_rightButton.gameObject.SetActiveRecursively(false);
		m_confirmButton.gameObject.SetActiveRecursively(false);

		m_finalResult = m_choicePreference[m_currentChoice];

		switch (m_finalResult)
		{
			case Customer.EmotionType.Like:
				m_headerLabel.Text = TextManager.Instance.GetText("STR_HEADER_DATE_END_GOOD");
				break;
			case Customer.EmotionType.Neutral:
				m_headerLabel.Text = TextManager.Instance.GetText("STR_HEADER_DATE_END_NEUTRAL");
				break;
			case Customer.EmotionType.Dislike:
				m_headerLabel.Text = TextManager.Instance.GetText("STR_HEADER_DATE_END_BAD");
				break;
		}

		m_portrait.SetExpression(m_finalResult);

		ProfileManager.PlayerProfile playerProfile = ProfileManager.Instance.CurrentPlayerProfile;

		if (m_tutorialActive && m_tutorialRoot != null)
		{
			playerProfile.SetHasSeenTutorial(Global.TutorialType.MicroGameDate, true);

			m_tutorialRoot.gameObject.SetActiveRecursively(false);
			m_tutorialActive = false;
		}

		// Each booked date turns the calendar to the next month.
		playerProfile.m_microGameDateCalender = (CurrentMonth + 1) % 12;

		CloseMicroGame();
		StartMicroGameEffect(m_finalResult);
	}

	private int CurrentMonth
	{
		get { return Mathf.Abs(ProfileManager.Instance.CurrentPlayerProfile.m_microGameDateCalender) % 12; }
	}
}
