/*
 * Offers a yes/no choice after a failure in play. When shown, the window slides up from below and
 * pauses the game. Either button closes it and changes screens: yes reloads the InGame screen and
 * no goes to the world map.
 */
using UnityEngine;
using System;

[Serializable]
public class InGameFailedScreen : Window
{
    public UIButton m_yesButton;
    public UIButton m_noButton;
    
    /// <summary>
    /// See MonoBehaviour.Awake()
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        
        m_yesButton.SetInputDelegate(ButtonInputDelegate);
        m_noButton.SetInputDelegate(ButtonInputDelegate);
    }

    /// <summary>
    /// See MonoBehaviour.OnDestroy()
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();

        // Clean up
        m_yesButton = null;
        m_noButton = null;
    }

    /// <summary>
    /// Delegate method that's invoked when one of this screen's widgets has input
    /// </summary>
    /// <param name="pointerInfo"></param>
    private void ButtonInputDelegate(ref POINTER_INFO pointerInfo)
    {
        if (pointerInfo.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            if (pointerInfo.targetObj == m_yesButton)
            {
                // Change screens
                AudioManager.Instance.PlayDefaultButtonClick();

                // The window is closed before the screen change is requested, in both branches.
                CloseWindow();

                // The current screen type is set to None before InGame is requested; the no branch
                // loads its screen without this step.
                ScreenManager.Instance.CurrentScreenType = ScreenManager.ScreenType.None;
                ScreenManager.Instance.LoadAndChangeScreen(ScreenManager.ScreenType.InGame);       
            }
            else if (pointerInfo.targetObj == m_noButton)
            {
                // Change screens
                AudioManager.Instance.PlayDefaultButtonClick();

                CloseWindow();

                ScreenManager.Instance.LoadAndChangeScreen(ScreenManager.ScreenType.WorldMap);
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

        // The window starts 1500 units below its rest position at z -900 and rises to the origin
        // over 0.5 seconds. ignoretimescale makes the slide run regardless of Time.timeScale,
        // since the game is paused right after.
        this.transform.localPosition = new Vector3(0, -1500, -900);
        iTween.MoveTo(this.gameObject, iTween.Hash("x", 0, "y", 0, "z", -900,
                                                   "time", 0.5f, "easetype", iTween.EaseType.easeOutExpo,
                                                   "islocal", true,
                                                   "ignoretimescale", true));

        Game.PauseGame();
    }

    /// <summary>
    /// Closes the window
    /// </summary>
    public override void CloseWindow()
    {
        base.CloseWindow();
        DefaultCloseWindowTransition();
    }
}
