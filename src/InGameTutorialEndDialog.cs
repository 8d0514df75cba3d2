/*
 * Shows the end-of-tutorial dialog, pausing the game while it is open and resuming on close. Its
 * continue button closes the dialog and calls LeaveTutorial. LeaveTutorial marks the career
 * tutorial as seen, then loads the frontend or the in-game screen depending on how the tutorial
 * was entered.
 */
using UnityEngine;

/// <summary>
/// The in-game tutorial end dialog.
/// </summary>
public class InGameTutorialEndDialog : Window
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

        // The pause is paired with the resume in CloseWindow, so closing the dialog is what
        // restarts the game.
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

                LeaveTutorial();
            }
        }
    }

    /// <summary>
    /// Static, so it needs no dialog instance. The seen flag is set before the screen change
    /// begins.
    /// </summary>
    public static void LeaveTutorial()
    {
        ProfileManager.PlayerProfile playerProfile = ProfileManager.Instance.CurrentPlayerProfile;
        playerProfile.SetHasSeenTutorial(Global.TutorialType.Career, true);

        // Goes back to the frontend when the tutorial was opened from how-to-play; otherwise
        // continues into the normal in-game screen.
        if (Game.LoadedTutorialFromHowToPlay == true)
        {
            ScreenManager.Instance.LoadAndChangeScreen(ScreenManager.ScreenType.Frontend, false);
        }
        else
        {
            ScreenManager.Instance.LoadAndChangeScreen(ScreenManager.ScreenType.InGame, false);
        }
    }
}
