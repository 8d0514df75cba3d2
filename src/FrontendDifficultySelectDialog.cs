//----------------------------------------------------------------------------
/// @ingroup UI
/// This window lets the player choose the difficulty of the current profile.
//----------------------------------------------------------------------------
public class FrontendDifficultySelectDialog : Window
{
	public UIButton m_okButton;
	
	public BMTextMesh m_difficultyHeaderLabel;
	public BMTextMesh m_difficultyInfoLabel;
	
	public UIButton m_difficultyMinusButton;
	public UIButton m_difficultyPlusButton;
	
	/// <summary>
	/// Working difficulty index edited by the plus and minus buttons; it is copied from the current
	/// profile on show, and only the OK tap writes it back.
	/// </summary>
	Global.DifficultyType m_difficulty;

	public override void Awake()
	{
		base.Awake();
		// All three buttons share one delegate, which tells them apart by comparing
		// pointerInfo.targetObj.
		m_okButton.SetInputDelegate(ButtonInputDelegate);
		m_difficultyMinusButton.SetInputDelegate(ButtonInputDelegate);
		m_difficultyPlusButton.SetInputDelegate(ButtonInputDelegate);		
	}
	
	public override void OnDestroy()
	{
		base.OnDestroy();
		
		m_okButton = null;
		m_difficultyHeaderLabel = null;
		m_difficultyInfoLabel = null;
		m_difficultyMinusButton = null;
		m_difficultyPlusButton = null;
	}
	
	//----------------------------------------------------------------------------
	public override void ShowWindow(bool modal)
	{
		base.ShowWindow(modal);
		ProfileManager.PlayerProfile profile = ProfileManager.Instance.CurrentPlayerProfile;
		// Re-read on every show, so a value changed without OK on an earlier visit is discarded.
		m_difficulty = profile.Difficulty;
		SetupStrings();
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
	/// @brief The button delegate for the OK and difficulty buttons
	/// @param pointerInfo the input information of the button
	private void ButtonInputDelegate(ref POINTER_INFO pointerInfo)
	{
		if (pointerInfo.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			if (pointerInfo.targetObj == m_okButton)
			{
				AudioManager.Instance.PlayDefaultButtonClick();
				ProfileManager.PlayerProfile profile = ProfileManager.Instance.CurrentPlayerProfile;
				// Commits the edited difficulty and saves all profiles before closing.
				profile.Difficulty = m_difficulty;
				ProfileManager.Instance.WriteProfiles();
				CloseWindow();
			}
			else if (pointerInfo.targetObj == m_difficultyPlusButton)
			{
				AudioManager.Instance.PlayDefaultButtonClick();
				// The plus and minus checks keep the index within 0 to 2; at a bound the tap only
				// plays the click and the labels stay as they are.
				if((int)m_difficulty < 2)
				{
					m_difficulty = (Global.DifficultyType)((int)m_difficulty + 1);
					SetupStrings();
				}
			}
			else if (pointerInfo.targetObj == m_difficultyMinusButton)
			{
				AudioManager.Instance.PlayDefaultButtonClick();
				if(m_difficulty > 0)
				{
					m_difficulty = (Global.DifficultyType)((int)m_difficulty - 1);
					SetupStrings();
				}
			}
		}
	}
	
	void SetupStrings()
	{
		// Keys use the one-based index padded to two digits, so index 0 reads STR_DIFFICULTY_01
		// and STR_DIFFICULTY_DESCRIPTION_01, and index 2 reads the _03 keys.
		m_difficultyHeaderLabel.Text = TextManager.Instance.GetText("STR_DIFFICULTY_" + ((int)m_difficulty + 1).ToString("D2"));
		m_difficultyInfoLabel.Text = TextManager.Instance.GetText("STR_DIFFICULTY_DESCRIPTION_" + ((int)m_difficulty + 1).ToString("D2"));
	}
}
