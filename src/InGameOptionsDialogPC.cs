/*
 * An in-game options dialog lets the player toggle full screen, step music and sound-effect volume
 * through six levels (0 to 5), and step difficulty. Each change is written straight to the profile
 * and audio system as it happens. Every button sends taps to one input delegate, which tells them
 * apart by comparing the tapped object with each button field. Showing the window loads the
 * current settings into the controls and pauses game and audio, and closing resumes both. The
 * apply button closes this dialog and reopens the main menu window modally.
 */
using UnityEngine;

public class InGameOptionsDialogPC : Window
{
    public AudioClip m_musicVolumeChangeAudioClip;
    public AudioClip m_sfxVolumeChangeAudioClip;
    
    public Window m_mainMenuWindow;

    public UIButton m_applyButton;
    
    public UIButton m_fullScreenOnButton;
    public UIButton m_fullScreenOffButton;

    public UIButton m_musicMinusButton;
    public UIButton m_musicPlusButton;
    public PackedSprite m_musicBar;
    
    public UIButton m_sfxMinusButton;
    public UIButton m_sfxPlusButton;
    public PackedSprite m_sfxBar;
    
    public UIButton m_difficultyMinusButton;
    public UIButton m_difficultyPlusButton;
    public BMTextMesh m_difficultyLabel;

    /// <summary>
    /// Volume levels on a 0..5 integer scale. The change methods clamp them and use the level as
    /// the frame of the matching bar sprite.
    /// </summary>
    private int m_musicVolume = 0;
    private int m_soundEffectVolume = 0;
    /// <summary>
    /// Difficulty shown in the label. ChangeDifficulty sets it and also writes it to the current
    /// player profile.
    /// </summary>
    private Global.DifficultyType m_difficulty;
    
    public override void Awake()
    {
        base.Awake();
        
        // All nine buttons share one delegate, which dispatches on the event's target object.
        m_applyButton.SetInputDelegate(ButtonInputDelegate);
        m_fullScreenOnButton.SetInputDelegate(ButtonInputDelegate);
        m_fullScreenOffButton.SetInputDelegate(ButtonInputDelegate);
        m_musicMinusButton.SetInputDelegate(ButtonInputDelegate);
        m_musicPlusButton.SetInputDelegate(ButtonInputDelegate);
        m_sfxMinusButton.SetInputDelegate(ButtonInputDelegate);
        m_sfxPlusButton.SetInputDelegate(ButtonInputDelegate);
        m_difficultyMinusButton.SetInputDelegate(ButtonInputDelegate);
        m_difficultyPlusButton.SetInputDelegate(ButtonInputDelegate);
        
    }
    
    // Use this for destruction
    public override void OnDestroy()
    {
        base.OnDestroy();
        
        m_musicVolumeChangeAudioClip = null;
        m_sfxVolumeChangeAudioClip = null;

        m_mainMenuWindow = null;
        
        m_applyButton = null;
        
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

    public override void ShowWindow(bool modal)
    {
        base.ShowWindow(modal);
        
        // Full Screen
        if(Game.Instance.FullScreen)
        {
            m_fullScreenOffButton.gameObject.SetActiveRecursively(false);    
        }
        else
        {
            m_fullScreenOnButton.gameObject.SetActiveRecursively(false);        
        }
        
        // Volumes
        ProfileManager.PlayerProfile currentPlayerProfile = ProfileManager.Instance.CurrentPlayerProfile;
        
        // Profile volumes are floats. Multiplying by five and truncating maps them onto the step
        // scale, e.g. 0.6 becomes 3 and 0.99 becomes 4.
        m_musicVolume = (int)(ProfileManager.Instance.MusicVolume * 5.0f);
        m_soundEffectVolume = (int)(ProfileManager.Instance.SoundEffectVolume * 5.0f);
        // Passing false refreshes the bars and pushes the values back to profile and audio without
        // playing a preview sound when the dialog opens.
        ChangeMusicVolume(m_musicVolume, false);
        ChangeSoundEffectVolume(m_soundEffectVolume, false);    
        
        // Difficulty
        ChangeDifficulty(currentPlayerProfile.Difficulty, false);
        
        DefaultShowWindowTransition();
        
        // CloseWindow resumes both game and audio, so each show is expected to be matched by a
        // close.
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

    private void ButtonInputDelegate(ref POINTER_INFO pointerInfo)
    {
        // Only taps are handled; every other pointer event is ignored.
        if (pointerInfo.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            if (pointerInfo.targetObj == m_applyButton)
            {
                AudioManager.Instance.PlayDefaultButtonClick();
                // Apply writes nothing itself, since each control already stored its value when
                // changed. It closes this dialog, which resumes the game, then shows the main menu
                // modally.
                CloseWindow();
                m_mainMenuWindow.ShowWindow(true);
            }
            else if (pointerInfo.targetObj == m_fullScreenOffButton)
            {
                AudioManager.Instance.PlayDefaultButtonClick();
                // Tapping the off button turns full screen on, then swaps the visible button so
                // the on button now shows the state.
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
                // No bound check here because ChangeMusicVolume clamps. Tapping plus at level 5
                // reapplies 5 and still plays the preview.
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
                // Difficulty is bounded here instead of in ChangeDifficulty, so the label lookup
                // never gets a value outside Beginner..Expert from these buttons.
                if (m_difficulty < Global.DifficultyType.Expert)
                {
                    ChangeDifficulty(m_difficulty + 1, true);
                }
            }
            else if (pointerInfo.targetObj == m_difficultyMinusButton)
            {
                if (m_difficulty > Global.DifficultyType.Beginner)
                {
                    ChangeDifficulty(m_difficulty - 1, true);
                }
            }
        }
    }

    /// <summary>
    /// Clamps the requested level to 0..5, stores it, shows it on the bar, and applies it as a 0..1
    /// float to both the profile and the playing music. The bar plays animation 0 starting at the
    /// frame equal to the level and is paused at once. For example, level 3 selects frame 3 and a
    /// volume of 0.6.
    /// </summary>
    private void ChangeMusicVolume(int newVolume, bool playEffect)
    {
        int volume = newVolume;
        if (volume < 0) volume = 0;
        if (volume > 5) volume = 5;
        
        m_musicVolume = volume;
        
        m_musicBar.PlayAnim(0, m_musicVolume);
        m_musicBar.PauseAnim();
        
        float newFloatVolume = Mathf.Clamp01(m_musicVolume / 5.0f);
        
        // Update the profile volume
        ProfileManager.Instance.MusicVolume = newFloatVolume;
        
        // Update the currently playing music
        AudioManager.Instance.MusicVolume = newFloatVolume;

        if (playEffect) 
        {
        	// The preview plays at the new volume while ignoring the master volume, so the player
        	// hears the chosen level; level 0 plays at volume 0.
        	AudioManager.Instance.PlayIgnoreMasterVolume(m_musicVolumeChangeAudioClip, transform, newFloatVolume);
        }
    }

    /// <summary>
    /// Follows the same steps as ChangeMusicVolume, but for sound effects, the sfx bar and its
    /// preview clip.
    /// </summary>
    private void ChangeSoundEffectVolume(int newVolume, bool playEffect)
    {
        int volume = newVolume;
        if (volume < 0) volume = 0;
        if (volume > 5) volume = 5;
        
        m_soundEffectVolume = volume;
        
        m_sfxBar.PlayAnim(0, m_soundEffectVolume);
        m_sfxBar.PauseAnim();

        float newFloatVolume = Mathf.Clamp01(m_soundEffectVolume / 5.0f);

        // Update the profile volume
        ProfileManager.Instance.SoundEffectVolume = newFloatVolume;
        
        // Update the sound effect volume
        AudioManager.Instance.SoundEffectVolume = newFloatVolume;

        if (playEffect) 
        {
        	AudioManager.Instance.PlayIgnoreMasterVolume(m_sfxVolumeChangeAudioClip, transform, newFloatVolume);
        }
    }

    /// <summary>
    /// Sets the difficulty with no bound check; the button handlers keep it in range. The label key
    /// uses the enum value plus one, padded to two digits: value 0 gives STR_DIFFICULTY_01 and
    /// value 2 gives STR_DIFFICULTY_03.
    /// </summary>
    private void ChangeDifficulty(Global.DifficultyType difficultyType, bool playEffect)
    {
    	m_difficulty = difficultyType;
        m_difficultyLabel.Text = TextManager.Instance.GetText("STR_DIFFICULTY_" + ((int)m_difficulty + 1).ToString("D2"));

        if (playEffect) AudioManager.Instance.PlayDefaultButtonClick();

        ProfileManager.PlayerProfile currentPlayerProfile = ProfileManager.Instance.CurrentPlayerProfile;
        // Writes to the current profile on every call, including the initial one from ShowWindow.
        currentPlayerProfile.Difficulty = m_difficulty;        
    }
}
