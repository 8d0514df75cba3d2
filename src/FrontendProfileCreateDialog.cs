/*
 * Collects a profile name for a chosen slot, creates the profile and then hands over to the
 * difficulty select dialog. ShowWindow records the target slot and clears the field. Update keeps
 * the text field focused each frame, shows OK only while text exists, and accepts Return or keypad
 * Enter as OK. Edits are filtered by ValueChangedDelegate, and both OK and Enter go through
 * CreateProfile, which rejects blank or taken names with a warning. Cancel returns to the profile
 * select dialog.
 */
using UnityEngine;
using System.Text.RegularExpressions;

//-----------------------------------------------------------------------------
/// @ingroup UI
/// This dialog allows the user to enter their name and create a player profile.
//-----------------------------------------------------------------------------
public class FrontendProfileCreateDialog : Window
{
	public	AudioClip 	m_nameEntryAudioClip;
	public 	UITextField m_nameEntryTextField;
	public 	UIButton	m_okButton;
	public 	UIButton	m_cancelButton;
	public 	BMTextMesh	m_warningLabel;
	
	/// <summary>
	/// Slot the new profile goes into; set by ShowWindow and None until then.
	/// </summary>
	ProfileManager.SlotType m_slot										= ProfileManager.SlotType.None;
	/// <summary>
	/// True between ShowWindow and CloseWindow; it gates both Enter and OK, so input after
	/// CloseWindow creates no profile.
	/// </summary>
	bool					m_enteringName								= true;

	
	public override void Awake()
	{
		base.Awake();
		m_okButton.SetInputDelegate(ButtonInputDelegate);
		m_cancelButton.SetInputDelegate(ButtonInputDelegate);
		m_nameEntryTextField.SetValueChangedDelegate(ValueChangedDelegate);
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		m_nameEntryAudioClip = null;
		m_nameEntryTextField = null;
		m_okButton = null;
		m_cancelButton = null;
		m_warningLabel = null;
	}
	
	//-------------------------------------------------------------------------
	public void ShowWindow(ProfileManager.SlotType slot)
	{
		// Always shown modally; this overload takes the target slot in place of the modal flag.
		base.ShowWindow(true);
		m_slot = slot;
		m_nameEntryTextField.Text = string.Empty;
		m_nameEntryTextField.controlIsEnabled = true;

		UIManager.instance.FocusObject = m_nameEntryTextField;
		// Hidden until Update sees text in the field.
		m_okButton.gameObject.SetActiveRecursively(false);
		
		DefaultShowWindowTransition();
		
		m_enteringName = true;

		m_warningLabel.gameObject.SetActiveRecursively(false);
	}
	
	//-------------------------------------------------------------------------
	public override void CloseWindow()
	{
		base.CloseWindow();
		
		m_enteringName = false;
		
		DefaultCloseWindowTransition();
	}

	//-------------------------------------------------------------------------
	public void Update()
	{
		// Focus is reasserted every frame so keystrokes keep reaching the text field.
		UIManager.instance.FocusObject = m_nameEntryTextField;

		if (m_nameEntryTextField.Text.Length > 0)
		{
			if (m_okButton.gameObject.active == false)
			{
				m_okButton.gameObject.SetActiveRecursively(true);
			}
		}
		else if (m_okButton.gameObject.active == true)
		{
			m_okButton.gameObject.SetActiveRecursively(false);
		}

		if (m_enteringName == true)
		{
			if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
			{
				AudioManager.Instance.PlayDefaultButtonClick();
				if(CreateProfile())
				{
					CloseWindow();
					
					((FrontendScreen)ScreenManager.Instance.CurrentScreen).FrontendRoot.m_difficultySelectDialog.ShowWindow(true);
				}
			}
		}
	}
	
	private void ButtonInputDelegate(ref POINTER_INFO pointerInfo)
	{
		if (pointerInfo.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			if (pointerInfo.targetObj == m_okButton)
			{
				AudioManager.Instance.PlayDefaultButtonClick();
				
				if (m_enteringName == true)
				{				
					if(CreateProfile())
					{
						CloseWindow();

						((FrontendScreen)ScreenManager.Instance.CurrentScreen).FrontendRoot.m_difficultySelectDialog.ShowWindow(true);
					}
				}
			}
			else if (pointerInfo.targetObj == m_cancelButton)
			{
				AudioManager.Instance.PlayDefaultButtonClick();
				
				CloseWindow();
				
				((FrontendScreen)ScreenManager.Instance.CurrentScreen).FrontendRoot.m_profileSelectDialog.ShowWindow(true);
			}
		}
	}
	
	private void ValueChangedDelegate(IUIObject obj)
	{
		if (obj == m_nameEntryTextField)
		{
			int oldLength = m_nameEntryTextField.Text.Length;
			// Removes every run of characters that are neither word characters nor hyphens, so
			// "Ann Lee!" becomes "AnnLee".
			m_nameEntryTextField.Text = Regex.Replace(m_nameEntryTextField.Text, @"[^\w-]+", string.Empty);

			// The entry sound plays only when nothing was stripped, so rejected characters make no
			// sound.
			if (m_nameEntryTextField.Text.Length == oldLength)
			{
				AudioManager.Instance.Play(m_nameEntryAudioClip, transform);
			}

			// Any edit dismisses a blank or taken warning.
			if (m_warningLabel.gameObject.active == true)
			{
				m_warningLabel.gameObject.SetActiveRecursively(false);
			}
		}
	}
	
	private bool CreateProfile()
	{
		// Checks run in order, blank first, then a name already used by another profile; each
		// shows its warning, returns false and leaves the dialog open.
		if(m_nameEntryTextField.Text.Length <= 0)
		{
			m_warningLabel.Text = TextManager.Instance.GetText("STR_BODY_WARNING_BLANK");			
			m_warningLabel.gameObject.SetActiveRecursively(true);
			return false;
		}
		else if(ProfileManager.Instance.ProfileNameAlreadyExists(m_nameEntryTextField.Text))
		{
			m_warningLabel.Text = TextManager.Instance.GetText("STR_BODY_WARNING_TAKEN");			
			m_warningLabel.gameObject.SetActiveRecursively(true);
			return false;
		}
		
		// Creates the profile in the recorded slot, then notifies the title screen so it reflects
		// the change.
		ProfileManager.Instance.CreateProfile(m_slot, m_nameEntryTextField.Text, true);
		((FrontendScreen)ScreenManager.Instance.CurrentScreen).FrontendRoot.m_titleScreen.PlayerProfileChanged();
		
		return true;
	}
}
