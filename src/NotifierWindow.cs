/*
 * Shows a notifier that slides in from an offset, stays for a set time, then slides back out and
 * hides itself, with an optional balloon sprite that pops in after a delay and shrinks away after
 * its own duration. ShowWindow resets every timer and starts the slide in. Update counts the
 * timers down each frame and calls CloseWindow when the notifier's time runs out, and the
 * slide-out tween then calls WindowClosed to hide the object.
 */
using System;
using UnityEngine;

[Serializable]
public class NotifierWindow : Window
{
    /// <summary>
    /// Times are in seconds; m_transitionOffset is added to the resting position to give the spot
    /// used at both ends of the slide.
    /// </summary>
    public float m_notifierDuration = 1.0f;
    public float m_slideOnTime = 0.5f;
    public float m_slideOffTime = 0.5f;
    public Vector3 m_transitionOffset;
    public float m_balloonDelay = 0.5f;
    public float m_balloonDuration = 1.0f;

    public PackedSprite m_balloonSprite;

    private bool m_isNotifierOpen;
    private float m_notifierOpenTimer;

    private bool m_isBalloonOpen;
    /// <summary>
    /// m_balloonShown records that this showing's balloon has already popped, so it appears once
    /// per ShowWindow; m_isBalloonOpen is true only while its display time counts down.
    /// </summary>
    private bool m_balloonShown;
    private float m_balloonOpenTimer;
    private float m_balloonDelayTimer;

    private Vector3 m_defaultLocalPosition;


    // Called when the script instance is being loaded.
    public override void Awake()
    {
        base.Awake();

        m_isNotifierOpen = false;
        m_isBalloonOpen = false;
        // Resting position captured once in Awake; every slide in and out is measured from it.
        m_defaultLocalPosition = transform.localPosition;
    }

    // Called when the script object is about to be destroyed.
    public override void OnDestroy()
    {
        base.OnDestroy();

        m_balloonSprite = null;

        EZAnimator.instance.Stop(this);
        EZAnimator.instance.Stop(gameObject);
    }

    // Shows the window.
    public override void ShowWindow(bool modal)
    {
        base.ShowWindow(modal);

        m_isNotifierOpen = true;
        // Timers restart on every ShowWindow. With the defaults the notifier begins closing at 1.0
        // s, the balloon pops at 0.5 s and starts shrinking about 1.0 s later, at 1.5 s.
        m_notifierOpenTimer = m_notifierDuration;
        m_balloonOpenTimer = m_balloonDuration;
        m_balloonDelayTimer = m_balloonDelay;
        m_balloonShown = false;

        if (m_balloonSprite != null)
        {
            m_balloonSprite.gameObject.SetActiveRecursively(false);
        }

        // Jumps to the offset spot so each slide in starts from there.
        transform.localPosition = m_defaultLocalPosition + m_transitionOffset;

        // The slide tweens ignore the time scale, while the countdowns in Update use scaled
        // Time.deltaTime.
        iTween.MoveTo(this.gameObject, iTween.Hash("x", m_defaultLocalPosition.x, "y", m_defaultLocalPosition.y, "z", m_defaultLocalPosition.z, "time", m_slideOnTime, "easetype", iTween.EaseType.easeOutExpo, "islocal", true, "ignoretimescale", true));
    }

    // Closes the window.
    public override void CloseWindow()
    {
        base.CloseWindow();

        Vector3 localPosition = m_defaultLocalPosition + m_transitionOffset;

        // Slides back to the same offset spot it came from; the tween's completion calls
        // WindowClosed.
        iTween.MoveTo(this.gameObject, iTween.Hash("x", localPosition.x, "y", localPosition.y, "z", localPosition.z, "time", m_slideOffTime, "easetype", iTween.EaseType.easeInQuint, "islocal", true, "oncomplete", "WindowClosed", "ignoretimescale", true));

		// The notifier does not hold input while it slides away: it releases the one lock that
		// closing took, and WindowClosed leaves the locks of other windows alone.
		UIManager.instance.UnlockInput();
    }

    // Hides the notifier once it has slid away; its input lock was released when it closed.
    public override void WindowClosed()
    {
        HideGameObject(gameObject);
    }

    // Updates the NotifierWindow.
    public void Update()
    {
        if (m_isNotifierOpen)
        {
            m_notifierOpenTimer -= Time.deltaTime;
            if (m_notifierOpenTimer <= 0.0f)
            {
                // Cleared before closing so CloseWindow runs once per showing.
                m_isNotifierOpen = false;

                CloseWindow();
            }
        }

        if (m_balloonSprite != null)
        {
            if (!m_balloonShown)
            {
                m_balloonDelayTimer -= Time.deltaTime;
                if (m_balloonDelayTimer <= 0.0f)
                {
                    m_balloonShown = true;
                    m_isBalloonOpen = true;

                    m_balloonSprite.gameObject.SetActiveRecursively(true);
                    // Scale reset to one because the previous showing left the balloon shrunk to
                    // zero.
                    m_balloonSprite.gameObject.transform.localScale = Vector3.one;

                    iTween.Stop(m_balloonSprite.gameObject);
                    iTween.PunchScale(m_balloonSprite.gameObject, iTween.Hash("x", 1.1f, "y", 1.1f, "z", 1.1f, "time", 1.0f, "easetype", iTween.EaseType.easeInOutCubic));
                }
            }

            if (m_isBalloonOpen)
            {
                m_balloonOpenTimer -= Time.deltaTime;
                if (m_balloonOpenTimer <= 0.0f)
                {
                    m_isBalloonOpen = false;

                    iTween.Stop(m_balloonSprite.gameObject);
                    // Shrinks the balloon to zero rather than hiding it; the next ShowWindow hides
                    // it before it pops again.
                    iTween.ScaleTo(m_balloonSprite.gameObject, iTween.Hash("x", 0.0f, "y", 0.0f, "z", 0.0f, "time", 0.5f, "easetype", iTween.EaseType.easeInOutCubic));
                }
            }
        }
    }
}
