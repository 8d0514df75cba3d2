using System;
using UnityEngine;

/// <summary>
/// Activities mini-game: the player flips through the activity pictures, the customer's face shows
/// their reaction to each, and confirming gives the result.
/// </summary>
[Serializable]
public class MicroGameActivities : MicroGame
{
	public AudioClip m_arrowClickedAudioClip;
	public UIButton m_leftButton;
	public UIButton m_rightButton;
	public PackedSprite[] m_activitySprites;
	public Vector3 m_portraitPosition;

	private PackedSprite m_currentActivitySprite;
	private Vector3 m_activityPosition;
	private string m_defaultHeaderString;

	public override void Awake()
	{
		base.Awake();

		ProfileManager.PlayerProfile playerProfile = ProfileManager.Instance.CurrentPlayerProfile;
		if (Game.GameModeType == Global.GameModeType.CareerTutorial ||
			playerProfile.GetHasSeenTutorial(Global.TutorialType.MicroGameActivities) == false)
		{
			m_tutorialActive = true;
		}

		m_defaultHeaderString = TextManager.Instance.GetText("STR_HEADER_ACTIVITIES_01");

		m_confirmButton.SetInputDelegate(ButtonInputDelegate);
		m_leftButton.SetInputDelegate(ButtonInputDelegate);
		m_rightButton.SetInputDelegate(ButtonInputDelegate);

		// Every picture slides to and from the first sprite's editor position.
		m_activityPosition = m_activitySprites[0].transform.localPosition;
	}

	public override void OnDestroy()
	{
		base.OnDestroy();

		m_arrowClickedAudioClip = null;
		m_leftButton = null;
		m_rightButton = null;
		m_activitySprites = null;
		m_currentActivitySprite = null;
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

		// One liked and one disliked activity; the rest are neutral.
		ChoosePreferences(m_activitySprites.Length, 1, 1);

		m_currentActivitySprite = null;

		// All pictures start invisible; the first arrow press fades one in.
		foreach (PackedSprite activitySprite in m_activitySprites)
		{
			activitySprite.renderer.material.color = new Color(0.5f, 0.5f, 0.5f, 0.0f);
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
	/// Steps to the previous (-1) or next (1) activity, wrapping around. The old picture slides out
	/// on the side the new one leaves from, so the pictures move like a carousel.
	/// </summary>
	public void ChangeChoice(int step)
	{
		AudioManager.Instance.Play(m_arrowClickedAudioClip, transform);

		m_currentChoice += step;
		if (m_currentChoice < 0)
		{
			m_currentChoice = m_numChoices - 1;
		}
		else if (m_currentChoice >= m_numChoices)
		{
			m_currentChoice = 0;
		}

		// Left press: the new picture comes in from +200 and the old one leaves toward -200.
		float offset = (step < 0) ? 200.0f : -200.0f;

		if (m_currentActivitySprite != null)
		{
			SlideActivitySprite(m_currentActivitySprite, m_activityPosition - new Vector3(offset, 0.0f, 0.0f), 0.0f);
		}

		m_currentActivitySprite = m_activitySprites[m_currentChoice];
		m_currentActivitySprite.transform.localPosition = m_activityPosition + new Vector3(offset, 0.0f, 0.0f);
		m_currentActivitySprite.renderer.material.color = new Color(0.5f, 0.5f, 0.5f, 0.0f);
		SlideActivitySprite(m_currentActivitySprite, m_activityPosition, 1.0f);

		if (m_confirmButton.gameObject.active == false)
		{
			m_confirmButton.gameObject.SetActiveRecursively(true);
		}

		m_portrait.SetExpression(m_choicePreference[m_currentChoice]);

		// Header keys are offset by 2 because _01 is the default header: choice 0 shows _02.
		m_headerLabel.Text = TextManager.Instance.GetText("STR_HEADER_ACTIVITIES_" + (m_currentChoice + 2).ToString("D2"));
	}

	private void SlideActivitySprite(PackedSprite activitySprite, Vector3 localPosition, float alpha)
	{
		// Stopping running tweens first keeps a fast double press from leaving a picture halfway.
		iTween.Stop(activitySprite.gameObject);

		iTween.ColorTo(activitySprite.gameObject, iTween.Hash("r", 0.5f, "g", 0.5f, "b", 0.5f, "a", alpha, "time", 0.15f));
		iTween.MoveTo(activitySprite.gameObject, iTween.Hash(
			"x", localPosition.x,
			"y", localPosition.y,
			"z", localPosition.z,
			"islocal", true,
			"time", 0.15f,
			"easetype", iTween.EaseType.easeOutCubic));
	}

	public void ConfirmButtonPressed()
	{
		AudioManager.Instance.PlayDefaultButtonClick();

		m_leftButton.gameObject.SetActiveRecursively(false);
		m_rightButton.gameObject.SetActiveRecursively(false);
		m_confirmButton.gameObject.SetActiveRecursively(false);

		// Confirm only shows after an arrow press, so an activity has been picked.
		m_finalResult = m_choicePreference[m_currentChoice];

		switch (m_finalResult)
		{
			case Customer.EmotionType.Like:
				m_headerLabel.Text = TextManager.Instance.GetText("STR_HEADER_ACTIVITIES_END_GOOD");
				break;
			case Customer.EmotionType.Neutral:
				m_headerLabel.Text = TextManager.Instance.GetText("STR_HEADER_ACTIVITIES_END_NEUTRAL");
				break;
			case Customer.EmotionType.Dislike:
				m_headerLabel.Text = TextManager.Instance.GetText("STR_HEADER_ACTIVITIES_END_BAD");
				break;
		}

		m_portrait.SetExpression(m_finalResult);

		if (m_tutorialActive && m_tutorialRoot != null)
		{
			ProfileManager.PlayerProfile playerProfile = ProfileManager.Instance.CurrentPlayerProfile;
			playerProfile.SetHasSeenTutorial(Global.TutorialType.MicroGameActivities, true);

			m_tutorialRoot.gameObject.SetActiveRecursively(false);
			m_tutorialActive = false;
		}

		CloseMicroGame();
		StartMicroGameEffect(m_finalResult);
	}
}
