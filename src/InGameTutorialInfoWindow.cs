/*
 * A tutorial message window that opens and closes either with the shared window transitions or
 * with its own scale tweens. The custom tweens ignore the time scale, so they still play while
 * Time.timeScale is zero.
 */
using UnityEngine;

/// <summary>
/// The in-game tutorial info window.
/// </summary>
public class InGameTutorialInfoWindow : Window
{
    public UIButton        m_continueButton = null;

    /// <summary>
    /// Chooses between the base class transitions and the punch and shrink tweens below.
    /// </summary>
    public bool m_useDefaultWindowTransition = false;

    /// <summary>
    /// Awake this instance.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// Shows the window.
    /// </summary>
    public override void ShowWindow(bool modal)
    {
        base.ShowWindow(modal);

        // Scale is reset to m_defaultLocalScale first, because the custom close tween shrinks the
        // window to zero.
        this.transform.localScale = m_defaultLocalScale;

        if (m_useDefaultWindowTransition == true)
        {
            DefaultShowWindowTransition();
        }
        else
        {
            iTween.PunchScale(gameObject, iTween.Hash(
                    "x",                        0.5f,
                    "y",                        0.5f,
                    "z",                        0.5f,
                    "time",                     0.75f,
                    "ignoretimescale",          true));
        }
    }

    /// <summary>
    /// Closes the window.
    /// </summary>
    public override void CloseWindow()
    {
        base.CloseWindow();

        if (m_useDefaultWindowTransition == true)
        {
            DefaultCloseWindowTransition();
        }
        else
        {   
            // Shrinks to zero over 0.25 s; iTween then calls the method named WindowClosed on this
            // object.
            iTween.ScaleTo(gameObject, iTween.Hash(
                        "x",                         0,
                        "y",                         0,
                        "z",                         0,
                        "time",                      0.25f,
                        "easetype",                  iTween.EaseType.linear,
                        "oncomplete",                "WindowClosed",
                        "ignoretimescale",          true));
        }
    }
}
