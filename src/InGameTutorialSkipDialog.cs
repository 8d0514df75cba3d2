using UnityEngine;

/// <summary>
/// Modal yes/no dialog that pauses the tutorial; yes leaves it as its end dialog would, no returns
/// to it.
/// </summary>
public class InGameTutorialSkipDialog : Window
{
	public UIButton m_yesButton;
	public UIButton m_noButton;

	public override void Awake()
	{
		base.Awake();

		m_yesButton.SetInputDelegate(ButtonInputDelegate);
		m_noButton.SetInputDelegate(ButtonInputDelegate);
	}

	public override void OnDestroy()
	{
		base.OnDestroy();

		m_yesButton = null;
		m_noButton = null;
	}

	public override void ShowWindow(bool modal)
	{
		base.ShowWindow(modal);

		DefaultShowWindowTransition();

		Game.PauseGame();
		Game.PauseAudio();
	}

	public override void CloseWindow()
	{
		base.CloseWindow();

		DefaultCloseWindowTransition();

		Game.ResumeGame();
		Game.ResumeAudio();
	}

	// Input Delegates
	//

	private void ButtonInputDelegate(ref POINTER_INFO pointerInfo)
	{
		if (pointerInfo.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			if (pointerInfo.targetObj == m_yesButton)
			{
				AudioManager.Instance.PlayDefaultButtonClick();

				CloseWindow();

				// Skipping counts as having seen the tutorial, and leaves where its end would: the
				// frontend when started from how-to-play, otherwise the working day.
				InGameTutorialEndDialog.LeaveTutorial();
			}
			else if (pointerInfo.targetObj == m_noButton)
			{
				AudioManager.Instance.PlayDefaultButtonClick();

				CloseWindow();
			}
		}
	}
}
