/*
 * Lets the player set fullscreen, music volume, sound-effect volume and profile difficulty,
 * applying each change the moment its button is tapped rather than on Apply. Every button routes
 * through one tap delegate, which dispatches on the tapped object to ChangeMusicVolume,
 * ChangeSoundEffectVolume or ChangeDifficulty. Volumes are kept as whole steps from 0 to 5 and
 * converted to 0–1 floats for ProfileManager and AudioManager. ShowWindow seeds the steps and the
 * difficulty from ProfileManager. It then calls the change methods without effects, so the bars
 * and label match the stored values.
 */
using UnityEngine;

//-----------------------------------------------------------------------------
/// @ingroup UI
/// This options dialog is the PC version.
//-----------------------------------------------------------------------------
public class FrontendOptionsDialogPC : Window
{
	public AudioClip	m_musicVolumeChangeAudioClip;
	public AudioClip	m_sfxVolumeChangeAudioClip;
	public UIButton		m_applyButton;
	public UIButton		m_creditsButton;
	public UIButton		m_fullScreenOnButton;
	public UIButton		m_fullScreenOffButton;
	public UIButton		m_musicMinusButton;
	public UIButton		m_musicPlusButton;
	public PackedSprite	m_musicBar;
	public UIButton		m_sfxMinusButton;
	public UIButton		m_sfxPlusButton;
	public PackedSprite	m_sfxBar;
	
	public UIButton		m_difficultyMinusButton;
	public UIButton		m_difficultyPlusButton;
	public BMTextMesh	m_difficultyLabel;
	
	/// <summary>
	/// Volume in whole steps from 0 to 5; both the bar sprite's frame and the 0–1 volume are
	/// derived from it.
	/// </summary>
	private int m_musicVolume = 0;
	private int m_soundEffectVolume = 0;
	
	Global.DifficultyType m_difficulty;

	//-------------------------------------------------------------------------
	public override void Awake()
	{
		base.Awake();
		m_applyButton.SetInputDelegate(ButtonInputDelegate);
		m_creditsButton.SetInputDelegate(ButtonInputDelegate);
		m_fullScreenOnButton.SetInputDelegate(ButtonInputDelegate);
		m_fullScreenOffButton.SetInputDelegate(ButtonInputDelegate);
		m_musicMinusButton.SetInputDelegate(ButtonInputDelegate);
		m_musicPlusButton.SetInputDelegate(ButtonInputDelegate);
		m_sfxMinusButton.SetInputDelegate(ButtonInputDelegate);
		m_sfxPlusButton.SetInputDelegate(ButtonInputDelegate);
		m_difficultyMinusButton.SetInputDelegate(ButtonInputDelegate);
		m_difficultyPlusButton.SetInputDelegate(ButtonInputDelegate);
	}
	
	public override void OnDestroy()
	{
		base.OnDestroy();
		m_musicVolumeChangeAudioClip = null;
		m_sfxVolumeChangeAudioClip = null;
		m_applyButton = null;
		m_creditsButton = null;
		m_fullScreenOnButton = null;
		m_fullScreenOffButton = null;
		m_musicMinusButton = null;
		m_musicPlusButton = null;
		m_musicBar = null;
		m_sfxMinusButton = null;
		m_sfxPlusButton = null;
		m_sfxBar = null;
		m_difficultyMinusButton = null;
		m_difficultyPlusButton = null;
		m_difficultyLabel = null;
	}
	
	//-------------------------------------------------------------------------
	public override void ShowWindow(bool modal)
	{
		base.ShowWindow(modal);

		// Only the button for the state not in effect is hidden here, so the visible button
		// reflects the current mode; the taps below swap the two.
		if (Game.Instance.FullScreen == true)
		{
			m_fullScreenOffButton.gameObject.SetActiveRecursively(false);
		}
		else
		{
			m_fullScreenOnButton.gameObject.SetActiveRecursively(false);
		}

		ProfileManager.PlayerProfile profile = ProfileManager.Instance.CurrentPlayerProfile;

		// Truncates the stored 0–1 volume to a step: 0.7 × 5 = 3.5 becomes 3, and
		// ChangeMusicVolume then writes back 3 / 5 = 0.6, so values between steps are rounded down
		// on show.
		m_musicVolume = (int)(ProfileManager.Instance.MusicVolume * 5.0f);
		m_soundEffectVolume = (int)(ProfileManager.Instance.SoundEffectVolume * 5.0f);

		// playEffect is false so opening the dialog plays no preview sounds or clicks.
		ChangeMusicVolume(m_musicVolume, false);
		ChangeSoundEffectVolume(m_soundEffectVolume, false);
		ChangeDifficulty(profile.Difficulty, false);
		
		DefaultShowWindowTransition();
	}

	//-------------------------------------------------------------------------
	public override void CloseWindow()
	{
		base.CloseWindow();
		DefaultCloseWindowTransition();
	}
	
	//-------------------------------------------------------------------------
	private void ButtonInputDelegate(ref POINTER_INFO pointerInfo)
	{
		if (pointerInfo.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			if (pointerInfo.targetObj == m_applyButton)
			{
				AudioManager.Instance.PlayDefaultButtonClick();
				// Apply only closes; every setting has already been applied as it was changed.
				CloseWindow();
			}
			else if (pointerInfo.targetObj == m_fullScreenOffButton)
			{	
				AudioManager.Instance.PlayDefaultButtonClick();
				// The off button is the one shown while windowed, so tapping it switches to
				// fullscreen and shows the on button in its place.
				Game.Instance.FullScreen = true;
				m_fullScreenOffButton.gameObject.SetActiveRecursively(false);
				m_fullScreenOnButton.gameObject.SetActiveRecursively(true);
			}
			else if (pointerInfo.targetObj == m_fullScreenOnButton)
			{
				AudioManager.Instance.PlayDefaultButtonClick();
				Game.Instance.FullScreen = false;
				m_fullScreenOnButton.gameObject.SetActiveRecursively(false);
				m_fullScreenOffButton.gameObject.SetActiveRecursively(true);
			}
			else if (pointerInfo.targetObj == m_musicPlusButton)
			{
				// Volume taps play no button click; the change method plays the preview clip at
				// the new level instead, even when the step is already at its bound.
				ChangeMusicVolume(m_musicVolume + 1, true);
			}
			else if (pointerInfo.targetObj == m_musicMinusButton)
			{
				ChangeMusicVolume(m_musicVolume - 1, true);
			}
			else if (pointerInfo.targetObj == m_sfxPlusButton)
			{
				ChangeSoundEffectVolume(m_soundEffectVolume + 1, true);
			}
			else if (pointerInfo.targetObj == m_sfxMinusButton)
			{
				ChangeSoundEffectVolume(m_soundEffectVolume - 1, true);
			}
			else if (pointerInfo.targetObj == m_difficultyPlusButton)
			{
				// Difficulty stays within 0 to 2; a tap at a bound does nothing, not even the
				// click, since the click is played inside ChangeDifficulty.
				if((int)m_difficulty < 2)
				{
					ChangeDifficulty((Global.DifficultyType)((int)m_difficulty + 1), true);
				}
			}
			else if (pointerInfo.targetObj == m_difficultyMinusButton)
			{
				if(m_difficulty > 0)
				{
					ChangeDifficulty((Global.DifficultyType)((int)m_difficulty - 1), true);
				}
			}			
			else if (pointerInfo.targetObj == m_creditsButton)
			{	
				AudioManager.Instance.PlayDefaultButtonClick();
				// Closes this dialog, then opens the credits dialog modally through the frontend
				// root.
				CloseWindow();
				((FrontendScreen)ScreenManager.Instance.CurrentScreen).FrontendRoot.m_creditsDialog.ShowWindow(true);
			}
		}
	}
	
	private void ChangeMusicVolume(int newVolume, bool playEffect)
	{
		int volume = newVolume;

		// Clamps out-of-range requests: minus at step 0 asks for -1 and stays at 0, plus at 5 asks
		// for 6 and stays at 5.
		if (volume < 0) volume = 0;
		if (volume > 5) volume = 5;
		m_musicVolume = volume;
		// Starts animation 0 at the frame equal to the step and pauses it, so the bar shows one
		// fixed frame per step.
		m_musicBar.PlayAnim(0, m_musicVolume);
		m_musicBar.PauseAnim();
		// Step to 0–1: step 3 gives 0.6. The same value goes to both the profile manager and the
		// live audio manager.
		float musicVolume = Mathf.Clamp01(m_musicVolume / 5.0f);
		ProfileManager.Instance.MusicVolume = musicVolume;
		AudioManager.Instance.MusicVolume = musicVolume;
		if (playEffect == true)
		{
			// The preview ignores master volume and plays at the new music level, so the player
			// hears the result directly.
			AudioManager.Instance.PlayIgnoreMasterVolume(m_musicVolumeChangeAudioClip, transform, musicVolume);
		}
	}
	
	private void ChangeSoundEffectVolume(int newVolume, bool playEffect)
	{
		int volume = newVolume;
		// Same clamping, bar frame and 0–1 mapping as the music volume, applied to sound effects.
		if (volume < 0) volume = 0;
		if (volume > 5) volume = 5;
		m_soundEffectVolume = volume;
		m_sfxBar.PlayAnim(0, m_soundEffectVolume);
		m_sfxBar.PauseAnim();
		float soundEffectVolume = Mathf.Clamp01(m_soundEffectVolume / 5.0f);
		ProfileManager.Instance.SoundEffectVolume = soundEffectVolume;
		AudioManager.Instance.SoundEffectVolume = soundEffectVolume;
		if (playEffect == true)
		{
			AudioManager.Instance.PlayIgnoreMasterVolume(m_sfxVolumeChangeAudioClip, transform, soundEffectVolume);
		}
	}
	
	//-------------------------------------------------------------------------
	private void ChangeDifficulty(Global.DifficultyType difficultyType, bool playEffect)
	{
		m_difficulty = difficultyType;
		
		// The label key uses the one-based index in two digits: difficulty 1 reads
		// STR_DIFFICULTY_02.
		m_difficultyLabel.Text = TextManager.Instance.GetText("STR_DIFFICULTY_" + ((int)m_difficulty + 1).ToString("D2"));
	
		if(playEffect)
		{
			AudioManager.Instance.PlayDefaultButtonClick();
		}
		
		// Unlike the difficulty select dialog, the choice goes to the current profile immediately,
		// including when called from ShowWindow with the profile's own value.
		ProfileManager.PlayerProfile profile = ProfileManager.Instance.CurrentPlayerProfile;
		profile.Difficulty = m_difficulty;
	}
}
