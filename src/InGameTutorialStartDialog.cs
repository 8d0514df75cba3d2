using UnityEngine;

/// <summary>
/// The in-game tutorial start dialog; continuing starts the tutorial's scripted steps.
/// </summary>
public class InGameTutorialStartDialog : Window
{
    public UIButton m_continueButton = null;

    /// <summary>
    /// Awake this instance.
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        m_continueButton.SetInputDelegate(ButtonInputDelegate);
    }

    /// <summary>
    /// Raises the destroy event.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();

        m_continueButton = null;
    }

    /// <summary>
    /// Shows the window.
    /// </summary>
    public override void ShowWindow(bool modal)
    {
        base.ShowWindow(modal);

        DefaultShowWindowTransition();

        // The game stays paused while this dialog is open; CloseWindow resumes it.
        Game.PauseGame();
    }

    /// <summary>
    /// Closes the window.
    /// </summary>
    public override void CloseWindow()
    {
        base.CloseWindow();

        DefaultCloseWindowTransition();

        Game.ResumeGame();
    }

    /// <summary>
    /// Raises the input delegate event.
    /// </summary>
    private void ButtonInputDelegate(ref POINTER_INFO pointerInfo)
    {
        if (pointerInfo.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            if (pointerInfo.targetObj == m_continueButton)
            {
                AudioManager.Instance.PlayDefaultButtonClick();

                CloseWindow();

                // Moves the script on from ShowStartDialog to the first customer walking in.
                GameModeCareerTutorial gameMode = ScreenManager.Instance.CurrentScreen.GameMode as GameModeCareerTutorial;
                if (gameMode != null)
                {
                    gameMode.StartNextTutorialState();
                }
            }
        }
    }
}
