/*
 * Asks the player to confirm quitting: No closes the dialog with the usual transition, while Yes
 * slides it off screen and quits the application once the slide finishes.
 */
using UnityEngine;

//-----------------------------------------------------------------------------
/// @ingroup UI
/// This quit dialog is a confirmation quit.
//-----------------------------------------------------------------------------
public class FrontendQuitDialog : Window
{
	public UIButton m_yesButton;
	public UIButton	m_noButton;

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

	//-----------------------------------------------------------------------------
	public override void ShowWindow(bool modal)
	{
		base.ShowWindow(modal);
		DefaultShowWindowTransition();
	}
	
	//-----------------------------------------------------------------------------
	public override void CloseWindow()
	{
		base.CloseWindow();
		DefaultCloseWindowTransition();
	}
	
	private void ButtonInputDelegate(ref POINTER_INFO pointerInfo)
	{
		if (pointerInfo.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			if (pointerInfo.targetObj == m_yesButton)
			{
				AudioManager.Instance.PlayDefaultButtonClick();
				// Calls the base close directly, skipping the default close transition, because
				// the tween below animates the window away instead.
				base.CloseWindow();
				// Moves the window to local y -1500 over 0.25 s with time scale ignored; on
				// completion iTween invokes Quit on this object by name.
				iTween.MoveTo(gameObject, iTween.Hash("x", 0.0f, "y", -1500.0f, "z", 0.0f, "time", 0.25f, "easetype", iTween.EaseType.easeInQuint, 
														"islocal", true, "oncomplete", "Quit", "ignoretimescale", true));
				
				// Blocks further taps while the window slides away.
				UIManager.instance.LockInput();
			}
			else if (pointerInfo.targetObj == m_noButton)
			{
				AudioManager.Instance.PlayDefaultButtonClick();
				CloseWindow();
			}
		}
	}
	
	//-----------------------------------------------------------------------------
	public void Quit()
	{
		Application.Quit();
	}
}
