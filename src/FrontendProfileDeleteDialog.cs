//----------------------------------------------------------------------------
/// @ingroup UI
/// This dialog allows the user to delete a profile.
//----------------------------------------------------------------------------
public class FrontendProfileDeleteDialog : Window
{
	public 	BMTextMesh 	m_profileNameLabel;
	public 	UIButton	m_deleteButton;
	public 	UIButton	m_cancelButton;
	
	/// <summary>
	/// Both buttons share one delegate that dispatches on the tapped object.
	/// </summary>
	public override void Awake()
	{
		base.Awake();
		m_deleteButton.SetInputDelegate(ButtonInputDelegate);
		m_cancelButton.SetInputDelegate(ButtonInputDelegate);
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		m_profileNameLabel = null;
		m_deleteButton = null;
		m_cancelButton = null;
	}

	//----------------------------------------------------------------------------
	public override void ShowWindow(bool modal)
	{
		base.ShowWindow(modal);
		ProfileManager.PlayerProfile currentProfile = ProfileManager.Instance.CurrentPlayerProfile;

		// With no current profile the label is cleared rather than keeping a name from an earlier
		// show.
		if (currentProfile != null)
		{
			m_profileNameLabel.Text = currentProfile.Name;
		}
		else
		{
			m_profileNameLabel.Text = string.Empty;
		}
		
		DefaultShowWindowTransition();
	}
	
	//----------------------------------------------------------------------------
	public override void CloseWindow()
	{
		base.CloseWindow();
		DefaultCloseWindowTransition();
	}
	
	private void ButtonInputDelegate(ref POINTER_INFO pointerInfo)
	{
		if (pointerInfo.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			if (pointerInfo.targetObj == m_deleteButton)
			{
				AudioManager.Instance.PlayDefaultButtonClick();

				// Deletes whatever slot is current at tap time and tells the title screen before
				// the select dialog reopens to pick or create another profile.
				ProfileManager.Instance.DeleteProfile(ProfileManager.Instance.CurrentPlayerProfileSlot);
				((FrontendScreen)ScreenManager.Instance.CurrentScreen).FrontendRoot.m_titleScreen.PlayerProfileChanged();

				CloseWindow();

				((FrontendScreen)ScreenManager.Instance.CurrentScreen).FrontendRoot.m_profileSelectDialog.ShowWindow(true);
			}
			else if (pointerInfo.targetObj == m_cancelButton)
			{
				AudioManager.Instance.PlayDefaultButtonClick();

				// Cancel also returns to the profile select dialog rather than the title screen.
				CloseWindow();

				((FrontendScreen)ScreenManager.Instance.CurrentScreen).FrontendRoot.m_profileSelectDialog.ShowWindow(true);
			}
		}
	}
}
