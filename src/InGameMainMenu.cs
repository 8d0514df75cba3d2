/*
 * Pause menu shown during play. Opening it pauses the game and its audio, and closing it resumes
 * both. Each button first closes the menu; main menu, world map and options then open a
 * confirmation prompt or the options dialog in its place. Escape also closes the menu, but only
 * while the menu holds the top focus.
 */
using UnityEngine;
using System;

[Serializable]
public class InGameMainMenu : Window
{
    public UIButton m_mainMenuButton;
    public UIButton m_worldMapButton;
    public UIButton m_resumeButton;

    public UIButton m_optionsButton;

    public InGameOptionsDialogIOS m_optionsDialogIOS;
    public InGameOptionsDialogPC m_optionsDialogPC;

    public Window m_mainMenuYesNoPrompt;
    public Window m_worldMapYesNoPrompt;

    /// <summary>
    /// See MonoBehaviour.Awake()
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        
        m_mainMenuButton.SetInputDelegate(ButtonInputDelegate);
        m_worldMapButton.SetInputDelegate(ButtonInputDelegate);
        m_resumeButton.SetInputDelegate(ButtonInputDelegate);
        m_optionsButton.SetInputDelegate(ButtonInputDelegate);
    }

    /// <summary>
    /// See MonoBehaviour.OnDestroy() 
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();
        
        // Clean up
        m_mainMenuButton = null;
        m_worldMapButton = null;
        m_resumeButton = null;

        m_optionsButton = null;

        m_optionsDialogIOS = null;
        m_optionsDialogPC = null;

        m_mainMenuYesNoPrompt = null;
        m_worldMapYesNoPrompt = null;
    }

    /// <summary>
    /// Delegate method that's invoked when one of this screen's widgets has input
    /// </summary>
    /// <param name="pointerInfo"></param>
    private void ButtonInputDelegate(ref POINTER_INFO pointerInfo)
    {
        if (pointerInfo.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            // CloseWindow resumes the game and audio before the next window opens, so whether play
            // stays paused while a prompt is up depends on that window's own ShowWindow.
            if (pointerInfo.targetObj == m_mainMenuButton)
            {
                AudioManager.Instance.PlayDefaultButtonClick();

                CloseWindow();

                // Prompt them to restart
                m_mainMenuYesNoPrompt.ShowWindow(true);
            }
            else if (pointerInfo.targetObj == m_worldMapButton)
            {
                AudioManager.Instance.PlayDefaultButtonClick();

                CloseWindow();

                // Prompt them to travel
                m_worldMapYesNoPrompt.ShowWindow(true);
            }
            else if (pointerInfo.targetObj == m_optionsButton)
            {
                AudioManager.Instance.PlayDefaultButtonClick();
                CloseWindow();
                m_optionsDialogPC.ShowWindow(true);
            }
            else if (pointerInfo.targetObj == m_resumeButton)
            {
                AudioManager.Instance.PlayDefaultButtonClick();
                // Resume only closes the menu; CloseWindow does the resuming.
                CloseWindow();
            }
        }
    }

    /// <summary>
    /// Shows this window
    /// </summary>
    /// <param name="modal"></param>
    public override void ShowWindow(bool modal)
    {
        base.ShowWindow(modal);
        DefaultShowWindowTransition();
        
        // Pausing happens after the base show and the default transition have started.
        Game.PauseGame();
        Game.PauseAudio();
    }

    /// <summary>
    /// Closes the window
    /// </summary>
    public override void CloseWindow()
    {
        base.CloseWindow();
        DefaultCloseWindowTransition();
        
        Game.ResumeGame();
        Game.ResumeAudio();
    }

    /// <summary>
    /// See MonoBehaviour.Update()
    /// </summary>
    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // The focus check stops Escape from closing this menu while a prompt or dialog pushed
            // above it has focus; the click sound plays only when the menu actually closes.
            if (InterfaceManager.Instance.HasTopFocus(this.gameObject))
            {
				AudioManager.Instance.PlayDefaultButtonClick();
                CloseWindow();
            }
        }
    }
}
