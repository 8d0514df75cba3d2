using UnityEngine;
using System;

public class InGameOptionsDialogIOS : Window
{
    public Window m_mainMenuWindow;
    public UIButton m_applyButton;

    /// <summary>
    /// See MonoBehaviour.Awake()
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        m_applyButton.SetInputDelegate(ButtonInputDelegate);
    }

    /// <summary>
    /// See MonoBehaviour.OnDestroy()
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();

        m_mainMenuWindow = null;

        m_applyButton = null;
    }

    /// <summary>
    /// Shows the window
    /// </summary>
    /// <param name="modal"></param>
    public override void ShowWindow(bool modal)
    {
        base.ShowWindow(modal);
        DefaultShowWindowTransition();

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
    /// Delegate method that's invoked when one of this screen's widgets has input
    /// </summary>
    /// <param name="pointerInfo"></param>
    private void ButtonInputDelegate(ref POINTER_INFO pointerInfo)
    {
        if (pointerInfo.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            if (pointerInfo.targetObj == m_applyButton)
            {
                // This closes before the main menu window opens, so the main menu ends up on top.
                CloseWindow();
                m_mainMenuWindow.ShowWindow(true);
            }
        }
    }
}
