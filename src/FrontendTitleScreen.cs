/*
 * Runs the title menu. Awake wires every button to one tap handler, registers the screen with the
 * interface manager and hides four buttons. Start applies the current profile's saved volumes, and
 * Update makes the portrait blink at random intervals. Taps are told apart by which button was
 * hit; each leads to a screen change, a dialog on the frontend root, or an external page.
 * PlayerProfileChanged refreshes the shown player name.
 */
using System;
using UnityEngine;

public class FrontendTitleScreen : Base
{
    public UIButton m_startButton;
    public UIButton m_quitButton;

    public UIButton m_howToPlayButton;
    
    public UIButton m_profileSelectButton;
    public UIButton m_optionsButton;

    public UIButton m_crystalButton;
    public UIButton m_moreGamesButton;
    public UIButton m_facebookButton;
    public UIButton m_twitterButton;
    
    public BMTextMesh m_crystalButtonBadgeLabel;
    public BMTextMesh m_currentProfilePlayerName;
    
    public AudioClip m_playButtonAudioClip;
    
    public PackedSprite m_portraitEyesSprite;
    /// <summary>
    /// Seconds left until the next blink. It starts at the minimum time and is redrawn between the
    /// minimum and maximum after each blink.
    /// </summary>
    private float m_portraitBlinkTimer;
    public float m_portraitBlinkMinTime = 3.0f;
    public float m_portraitBlinkMaxTime = 5.0f;
    
    public override void Awake()
    {
        base.Awake();
        
        // Every button shares one delegate, which tells the buttons apart by comparing the tapped
        // object against these fields.
        m_startButton.SetInputDelegate(ButtonInputDelegate);
        m_optionsButton.SetInputDelegate(ButtonInputDelegate);
        m_howToPlayButton.SetInputDelegate(ButtonInputDelegate);

        m_quitButton.SetInputDelegate(ButtonInputDelegate);

        m_profileSelectButton.SetInputDelegate(ButtonInputDelegate);

        m_crystalButton.SetInputDelegate(ButtonInputDelegate);
        m_moreGamesButton.SetInputDelegate(ButtonInputDelegate);
        m_facebookButton.SetInputDelegate(ButtonInputDelegate);
        m_twitterButton.SetInputDelegate(ButtonInputDelegate);

        // The eyes start an animation and pause it at once, so they hold still until the first
        // blink. With the defaults, that blink comes 3 s after load.
        m_portraitBlinkTimer = m_portraitBlinkMinTime;
        m_portraitEyesSprite.PlayAnim(0, 0);
        m_portraitEyesSprite.PauseAnim();

        InterfaceManager.Instance.AddGameObject(gameObject);
        InterfaceManager.Instance.PushFocus(gameObject);

        // Hide the buttons that we're not using right now
        m_crystalButton.gameObject.SetActiveRecursively(false);
        m_moreGamesButton.gameObject.SetActiveRecursively(false);
        m_facebookButton.gameObject.SetActiveRecursively(false);
        m_twitterButton.gameObject.SetActiveRecursively(false);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        m_startButton = null;
        m_quitButton = null;
        m_crystalButton = null;
        m_howToPlayButton = null;
        m_profileSelectButton = null;
        m_optionsButton = null;
        m_currentProfilePlayerName = null;
        m_playButtonAudioClip = null;
    }
    
    public override void Start()
    {
        base.Start();
        // Copies the current profile's music and effect volumes into the audio manager, so saved
        // settings take effect when the title screen starts.
        AudioManager.Instance.MusicVolume = ProfileManager.Instance.MusicVolume;
        AudioManager.Instance.SoundEffectVolume = ProfileManager.Instance.SoundEffectVolume;
    }

    public void Update()
    {
        // Counts down in scaled time. With the defaults of 3 and 5, blinks come every 3 to 5 s.
        // Any overshoot past zero is dropped, because the timer is reset rather than added to.
        m_portraitBlinkTimer -= Time.deltaTime;
        if (m_portraitBlinkTimer <= 0.0f)
        {
            m_portraitBlinkTimer = UnityEngine.Random.Range(m_portraitBlinkMinTime, m_portraitBlinkMaxTime);
            m_portraitEyesSprite.PlayAnim(0, 0);
        }
    }

    private void ButtonInputDelegate(ref POINTER_INFO pointerInfo)
    {
        // Only taps are handled; every other pointer event on any button is ignored.
        if (pointerInfo.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            if (pointerInfo.targetObj == m_startButton)
            {
                // The start button plays its own clip, passing the Game object's transform,
                // instead of the default click.
                AudioManager.Instance.Play(m_playButtonAudioClip, Game.Instance.transform);
                
                ProfileManager.PlayerProfile profile = ProfileManager.Instance.CurrentPlayerProfile;

                // A profile that has not yet seen the intro is sent to the intro story. Otherwise
                // start goes straight to the agency map.
                if (profile.HasSeenIntroStory == false)
                {
                    // The story type is stored on Game before the screen change, since
                    // LoadAndChangeScreen is given only the screen type.
                    Game.CurrentStoryType = Global.StoryType.Intro;
                    
                    ScreenManager.Instance.LoadAndChangeScreen(ScreenManager.ScreenType.Story, false);
                }
                else
                {
                    ScreenManager.Instance.LoadAndChangeScreen(ScreenManager.ScreenType.AgencyMap, false);
                }
            }
            else if (pointerInfo.targetObj == m_optionsButton)
            {
                // The options, profile and quit branches cast the current screen to FrontendScreen
                // to reach its dialogs. They throw an InvalidCastException if the current screen
                // is any other type.
                AudioManager.Instance.PlayDefaultButtonClick();
                
                ((FrontendScreen)ScreenManager.Instance.CurrentScreen).FrontendRoot.m_optionsDialogPC.ShowWindow(true);
            }
            else if (pointerInfo.targetObj == m_howToPlayButton)
            {
                AudioManager.Instance.PlayDefaultButtonClick();

                ScreenManager.Instance.LoadAndChangeScreen(ScreenManager.ScreenType.HowToPlay, false);
            }
            else if (pointerInfo.targetObj == m_profileSelectButton)
            {
                AudioManager.Instance.PlayDefaultButtonClick();
                
                ((FrontendScreen)ScreenManager.Instance.CurrentScreen).FrontendRoot.m_profileSelectDialog.ShowWindow(true);
            }
            else if (pointerInfo.targetObj == m_quitButton)
            {
                AudioManager.Instance.PlayDefaultButtonClick();

                ((FrontendScreen)ScreenManager.Instance.CurrentScreen).FrontendRoot.m_quitDialog.ShowWindow(true);
            }
            else if (pointerInfo.targetObj == m_crystalButton)
            {
                AudioManager.Instance.PlayDefaultButtonClick();
            }
            else if (pointerInfo.targetObj == m_moreGamesButton)
            {
                // The more-games, Facebook and Twitter branches open external pages. Awake
                // deactivates these buttons, so the branches are reached only if something
                // reactivates them.
                AudioManager.Instance.PlayDefaultButtonClick();

                Application.OpenURL("http://itunes.com/mac/exampledev");
            }
            else if (pointerInfo.targetObj == m_facebookButton)
            {
                AudioManager.Instance.PlayDefaultButtonClick();

                Application.OpenURL("http://www.facebook.com/ExampleDev");
            }
            else if (pointerInfo.targetObj == m_twitterButton)
            {
                AudioManager.Instance.PlayDefaultButtonClick();

                Application.OpenURL("http://www.twitter.com/ExampleDev");
            }
        }
    }

    /// <summary>
    /// Shows the current profile's name, or clears the label when no profile is selected.
    /// </summary>
    public void PlayerProfileChanged()
    {
        ProfileManager.PlayerProfile profile = ProfileManager.Instance.CurrentPlayerProfile;
        
        if (profile != null)
        {
            m_currentProfilePlayerName.Text = profile.Name;
        }
        else
        {
            m_currentProfilePlayerName.Text = string.Empty;
        }
    }
}
