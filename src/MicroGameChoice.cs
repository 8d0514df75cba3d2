using UnityEngine;

/// <summary>
/// A micro-game where the arrows step through the choices, wrapping round, and the customer's face
/// shows how they feel about each; confirm shows once a choice is up and gives the result. The
/// headers are the game's key with _01 (the question) and _END_GOOD, _END_NEUTRAL or _END_BAD.
/// </summary>
public abstract class MicroGameChoice : MicroGame
{
	public AudioClip m_arrowClickedAudioClip;
	public UIButton m_leftButton;
	public UIButton m_rightButton;
	public Vector3 m_portraitPosition;

	private static readonly string[] s_endHeaders = { "_END_BAD", "_END_NEUTRAL", "_END_GOOD" };

	protected abstract string HeaderKey { get; }
	protected abstract Global.TutorialType TutorialType { get; }
	protected abstract int NumChoices { get; }

	/// <summary>
	/// Shows m_currentChoice; step is the arrow pressed, -1 left or 1 right.
	/// </summary>
	protected abstract void ShowChoice(int step);

	public override void Awake()
	{
		base.Awake();

		if (Game.GameModeType == Global.GameModeType.CareerTutorial ||
			ProfileManager.Instance.CurrentPlayerProfile.GetHasSeenTutorial(TutorialType) == false)
		{
			m_tutorialActive = true;
		}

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
	}

	public override void ShowMicroGame(Station station, Customer customer)
	{
		// Showing the window shows the arrows again after the last confirm hid them.
		base.ShowMicroGame(station, customer);
		m_confirmButton.gameObject.SetActiveRecursively(false);

		m_portrait = ObjectPoolManager.Instance.CreatePooled(customer.m_microGamePortraitPrefab).GetComponent<MicroGamePortrait>();
		m_portrait.transform.parent = transform;
		m_portrait.transform.localScale = Vector3.one;
		m_portrait.transform.localPosition = m_portraitPosition;
		m_portrait.SetExpression(Customer.EmotionType.Neutral);

		// One liked and one disliked choice; the rest are neutral.
		ChoosePreferences(NumChoices, 1, 1);

		m_headerLabel.Text = TextManager.Instance.GetText(HeaderKey + "_01");

		if (m_tutorialActive)
		{
			ShowTutorialWindow(m_tutorialInfoPanels[0]);
		}
		else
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

		ShowChoice(step);
		m_portrait.SetExpression(m_choicePreference[m_currentChoice]);
		m_confirmButton.gameObject.SetActiveRecursively(true);
	}

	public virtual void ConfirmButtonPressed()
	{
		AudioManager.Instance.PlayDefaultButtonClick();

		m_leftButton.gameObject.SetActiveRecursively(false);
		m_rightButton.gameObject.SetActiveRecursively(false);
		m_confirmButton.gameObject.SetActiveRecursively(false);

		m_finalResult = m_choicePreference[m_currentChoice];
		m_headerLabel.Text = TextManager.Instance.GetText(HeaderKey + s_endHeaders[(int)m_finalResult]);
		m_portrait.SetExpression(m_finalResult);

		if (m_tutorialActive)
		{
			ProfileManager.Instance.CurrentPlayerProfile.SetHasSeenTutorial(TutorialType, true);
			m_tutorialRoot.gameObject.SetActiveRecursively(false);
			m_tutorialActive = false;
		}

		CloseMicroGame();
		StartMicroGameEffect(m_finalResult);
	}
}
