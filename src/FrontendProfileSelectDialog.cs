//----------------------------------------------------------------------------
/// @ingroup UI
/// This dialog allows the user to select which profile is active.
//----------------------------------------------------------------------------
public class FrontendProfileSelectDialog : Window
{
	public 	UIButton[] 	m_profileButtons;
	public 	UIButton[]	m_selectedProfileButtons;
	public 	UIButton	m_okButton;
	public 	UIButton	m_deleteButton;

	/// <summary>
	/// One entry per slot, pairing the normal and selected buttons with the name label and whether
	/// the slot holds a profile; index i stands for slot (SlotType)i.
	/// </summary>
	private ProfileInfo[] m_profiles;	

	public override void Awake()
	{
		base.Awake();
		// m_selectedProfileButtons must be at least as long as m_profileButtons, and each selected
		// button needs a child named Variable carrying a BMTextMesh for the label.
		m_profiles = new ProfileInfo[m_profileButtons.Length];
		for (int i = 0; i < m_profiles.Length; ++i)
		{
			m_profiles[i] = new ProfileInfo();
			m_profiles[i].m_button = m_profileButtons[i];
			m_profiles[i].m_selectedButton = m_selectedProfileButtons[i];
			m_profiles[i].m_label = m_profiles[i].m_selectedButton.transform.Find("Variable").GetComponent<BMTextMesh>();
			m_profiles[i].m_hasPlayerProfile = false;
			
			// Only the normal buttons get the tap delegate; a slot's selected button is shown with
			// its control disabled.
			m_profiles[i].m_button.SetInputDelegate(ProfileButtonInputDelegate);
		}
		
		m_okButton.SetInputDelegate(ButtonInputDelegate);
		m_deleteButton.SetInputDelegate(ButtonInputDelegate);
	}
	
	public override void OnDestroy()
	{
		base.OnDestroy();
		m_profileButtons = null;
		m_selectedProfileButtons = null;
		m_okButton = null;
		m_deleteButton = null;
		m_profiles = null;
	}
	
	//----------------------------------------------------------------------------
	public override void ShowWindow(bool modal)
	{
		base.ShowWindow(modal);
		// Highlights the current slot and refreshes labels and profile flags each time the dialog
		// opens.
		SetupButtons(ProfileManager.Instance.CurrentPlayerProfileSlot);
		DefaultShowWindowTransition();
	}
	
	//----------------------------------------------------------------------------
	public override void CloseWindow()
	{
		base.CloseWindow();
		DefaultCloseWindowTransition();
	}
	
	//----------------------------------------------------------------------------
	public void Update()
	{
	}
	
	//------------------------------------------------------------------------------
	/// @brief The button delegate for the OK and delete buttons
	/// @param pointerInfo the input information of the button
	private void ButtonInputDelegate(ref POINTER_INFO pointerInfo)
	{
		if (pointerInfo.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			if (pointerInfo.targetObj == m_okButton)
			{
				AudioManager.Instance.PlayDefaultButtonClick();
				
				CloseWindow();
			}
			else if (pointerInfo.targetObj == m_deleteButton)
			{
				AudioManager.Instance.PlayDefaultButtonClick();
	
				// Delete acts on the current slot, which the delete dialog reads from the profile
				// manager.
				CloseWindow();
				
				((FrontendScreen)ScreenManager.Instance.CurrentScreen).FrontendRoot.m_profileDeleteDialog.ShowWindow(true);
			}
		}
	}
	
	private void ProfileButtonInputDelegate(ref POINTER_INFO pointerInfo)
	{
		if (pointerInfo.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{		
			AudioManager.Instance.PlayDefaultButtonClick();
			
			ProfileManager.SlotType profile = ProfileManager.SlotType.None;

			// Finds which slot button was tapped; its index is cast to SlotType, so button order
			// must match the slot enum values counting from 0.
			for (int i = 0; i < m_profiles.Length; ++i)
			{
				if(pointerInfo.targetObj == m_profiles[i].m_button)
				{
					profile = (ProfileManager.SlotType)i;
					break;
				}
			}
			
			if(profile != ProfileManager.SlotType.None)
			{
				// Refreshing first highlights the tapped slot and updates m_hasPlayerProfile,
				// which the next check reads.
				SetupButtons(profile);

				// An empty slot opens the create dialog for it; a filled slot becomes current at
				// once and this dialog stays open, now showing OK and Delete.
				if(m_profiles[(int)profile].m_hasPlayerProfile == false)
				{		
					CloseWindow();
					
					((FrontendScreen)ScreenManager.Instance.CurrentScreen).FrontendRoot.m_profileCreateDialog.ShowWindow(profile);
				}
				else
				{
					ProfileManager.Instance.CurrentPlayerProfileSlot = profile;
					((FrontendScreen)ScreenManager.Instance.CurrentScreen).FrontendRoot.m_titleScreen.PlayerProfileChanged();
				}
			}
		}
	}
	
	private void SetupButtons(ProfileManager.SlotType currentSlotType)
	{
		// OK and Delete stay hidden unless the highlighted slot holds a profile.
		m_deleteButton.gameObject.SetActiveRecursively(false);
		m_okButton.gameObject.SetActiveRecursively(false);
		
		for(int j = 0; j < m_profiles.Length; ++j)
		{
			m_profiles[j].m_button.gameObject.active = true;
			m_profiles[j].m_button.controlIsEnabled = true;
			
			m_profiles[j].m_selectedButton.gameObject.active = false;
			m_profiles[j].m_selectedButton.controlIsEnabled = false;
			
			m_profiles[j].m_hasPlayerProfile = false;
			
			// The highlighted slot swaps its normal button for the selected one; both have their
			// controls disabled, so it cannot be tapped again.
			if(j == (int)currentSlotType)
			{
				m_profiles[j].m_button.gameObject.active = false;
				m_profiles[j].m_button.controlIsEnabled = false;
				
				m_profiles[j].m_selectedButton.gameObject.active = true;
				m_profiles[j].m_selectedButton.controlIsEnabled = false;
			}
			
			// Empty slots get the create-profile text instead of a name.
			ProfileManager.PlayerProfile profile = ProfileManager.Instance.GetPlayerProfile((ProfileManager.SlotType)j);
			if (profile != null)
			{
				m_profiles[j].m_label.Text = profile.Name;
				m_profiles[j].m_hasPlayerProfile = true;
				
				if(j == (int)currentSlotType)
				{
					m_deleteButton.gameObject.SetActiveRecursively(true);
					m_okButton.gameObject.SetActiveRecursively(true);
				}
			}
			else
			{
				m_profiles[j].m_label.Text = TextManager.Instance.GetText("STR_BUTTON_CREATE_PROFILE");
			}
		}
	}
	
	private class ProfileInfo
	{
		public UIButton m_button;
		public UIButton	m_selectedButton;
		public BMTextMesh m_label;
		public bool m_hasPlayerProfile;

		~ProfileInfo()
		{
			m_button = null;
			m_selectedButton = null;
			m_label = null;
		}
	}
}
