/*
 * The shop's pause menu. Showing it pauses game and audio, and every close resumes them. Each
 * button closes the menu first, then main menu and world map open a confirmation prompt, options
 * opens the PC dialog, and resume does nothing more. Escape acts like resume.
 */
using UnityEngine;
using System;

[Serializable]
public class ShopMainMenu : Window
{
    #region Update & LateUpdate

    public void Update()
    {
        // The focus check stops Escape from closing this menu while another window sits above it.
        if (Input.GetKeyDown(KeyCode.Escape) && InterfaceManager.Instance.HasTopFocus(gameObject))
        {
            AudioManager.Instance.PlayDefaultButtonClick();
            CloseWindow();
        }
    }

    #endregion
    #region Other Functions

    #region Miscellaneous Unity Functions

    public override void Awake()
    {
        base.Awake();
        m_mainMenuButton.SetInputDelegate(ButtonInputDelegate);
        m_worldMapButton.SetInputDelegate(ButtonInputDelegate);
        m_resumeButton.SetInputDelegate(ButtonInputDelegate);
        m_optionsButton.SetInputDelegate(ButtonInputDelegate);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        m_mainMenuButton = null;
        m_worldMapButton = null;
        m_resumeButton = null;
        m_optionsButton = null;

        m_optionsDialogIOS = null;
        m_optionsDialogPC = null;

        m_mainMenuYesNoPrompt = null;
        m_worldMapYesNoPrompt = null;
    }

    #endregion
    #region UI Callbacks

    private void ButtonInputDelegate( ref POINTER_INFO pointerInfo )
    {
        if ( pointerInfo.evt == POINTER_INFO.INPUT_EVENT.TAP )
        {
            if ( pointerInfo.targetObj == m_mainMenuButton )
            {
                AudioManager.Instance.PlayDefaultButtonClick();
                // CloseWindow resumes game and audio before the prompt is shown.
                CloseWindow();

                m_mainMenuYesNoPrompt.ShowWindow( true );
            }
            else if ( pointerInfo.targetObj == m_worldMapButton )
            {
                AudioManager.Instance.PlayDefaultButtonClick();
                CloseWindow();
                m_worldMapYesNoPrompt.ShowWindow( true );
            }

            else if ( pointerInfo.targetObj == m_optionsButton )
            {
                AudioManager.Instance.PlayDefaultButtonClick();
                CloseWindow();

                m_optionsDialogPC.ShowWindow( true );
            }

            else if ( pointerInfo.targetObj == m_resumeButton )
            {
                AudioManager.Instance.PlayDefaultButtonClick();

                CloseWindow();
            }
        }
    }

    #endregion
    #region Window Callbacks

    public override void ShowWindow(bool modal)
    {
        base.ShowWindow(modal);

        DefaultShowWindowTransition();

        // Pausing happens after base.ShowWindow and the transition start, so the transition runs
        // while the pause is applied.
        Game.PauseGame();
        Game.PauseAudio();
    }

    public override void CloseWindow()
    {
        base.CloseWindow();

        DefaultCloseWindowTransition();

        // Every close path, including the button handlers and Escape, reaches this resume.
        Game.ResumeGame();
        Game.ResumeAudio();
    }

    #endregion
    #endregion
    #region Public Fields

    public UIButton m_mainMenuButton;
    public UIButton m_worldMapButton;
    public UIButton m_resumeButton;
    public UIButton m_optionsButton;

    public InGameOptionsDialogIOS m_optionsDialogIOS;
    public InGameOptionsDialogPC m_optionsDialogPC;
    public Window m_mainMenuYesNoPrompt;
    public Window m_worldMapYesNoPrompt;

    #endregion
}
