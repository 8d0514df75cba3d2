using System;
using UnityEngine;

/// <summary>
/// Barista desk mini-game of the food destination: the cup comes in, the player traces the grind
/// gesture, the coffee pours, the player traces the steam gesture, the foam tops the cup and the
/// cup goes out. Making the coffee always counts as a Like.
/// </summary>
[Serializable]
public class MicroGameBarista : MicroGame
{
    private enum BaristaState
    {
        ShowCup = 0,
        GrindCoffee,
        PourCoffee,
        SteamMilk,
        AddFoam,
        HideCup,
        Finished
    }

    public PackedSprite m_cup;
    public PackedSprite m_cupCoffee;
    public PackedSprite m_cupFoam;

    public GestureControl m_gestureControl1;
    public GestureControl m_gestureControl2;

    public AudioClip m_grindAudioClip;
    public AudioClip m_steamAudioClip;

    public ParticleEmitter m_coffeeParticleEmitter;

    private BaristaState m_baristaState = BaristaState.ShowCup;

    private Vector3 m_cupDestinationPosition;
    private string m_headerString1;
    private string m_headerString2;
    private string m_headerString3;

    public override void Awake()
    {
        base.Awake();

        // The editor positions are the resting spots that the animations start from an offset of.
        m_cupDestinationPosition = m_cup.transform.localPosition;

        m_coffeeParticleEmitter.emit = false;

        m_headerString1 = TextManager.Instance.GetText("STR_HEADER_BARISTA_01");
        m_headerString2 = TextManager.Instance.GetText("STR_HEADER_BARISTA_02");
        m_headerString3 = TextManager.Instance.GetText("STR_HEADER_BARISTA_03");
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        m_cup = null;
        m_cupCoffee = null;
        m_cupFoam = null;

        m_gestureControl1 = null;
        m_gestureControl2 = null;

        m_grindAudioClip = null;
        m_steamAudioClip = null;

        m_coffeeParticleEmitter = null;
        m_headerString1 = null;
        m_headerString2 = null;
        m_headerString3 = null;
    }

    public override void ShowMicroGame(Station station, Customer customer)
    {
        // Grey and fully transparent, so the fade-in tweens only raise alpha.
        Color inactiveColor = new Color(0.5f, 0.5f, 0.5f, 0.0f);

        base.ShowMicroGame(station, customer);

        m_cup.renderer.material.color = inactiveColor;
        m_cupCoffee.renderer.material.color = inactiveColor;
        m_cupFoam.renderer.material.color = inactiveColor;

        m_cup.gameObject.SetActiveRecursively(false);
        m_cupCoffee.gameObject.SetActiveRecursively(false);
        m_cupFoam.gameObject.SetActiveRecursively(false);
        m_gestureControl1.gameObject.SetActiveRecursively(false);
        m_gestureControl2.gameObject.SetActiveRecursively(false);

        m_coffeeParticleEmitter.ClearParticles();
        m_coffeeParticleEmitter.emit = false;

        // The barista desk has no tutorial.
        if (m_tutorialRoot != null)
        {
            m_tutorialRoot.gameObject.SetActiveRecursively(false);
        }

        m_headerLabel.Text = m_headerString1;

        // The rest of the chain runs from the gestures in Update and from iTween callbacks.
        StartBaristaState(BaristaState.ShowCup);
    }

    public override void Update()
    {
        base.Update();

        if (m_state == State.Play)
        {
            switch (m_baristaState)
            {
                case BaristaState.GrindCoffee:
                    if (m_gestureControl1.IsComplete)
                    {
                        StartBaristaState(BaristaState.PourCoffee);
                    }
                    break;
                case BaristaState.SteamMilk:
                    if (m_gestureControl2.IsComplete)
                    {
                        StartBaristaState(BaristaState.AddFoam);
                    }
                    break;
            }
        }
    }

    private void StartBaristaState(BaristaState baristaState)
    {
        m_baristaState = baristaState;

        switch (baristaState)
        {
            case BaristaState.ShowCup:
                // Stops tweens left from the last order so an old oncomplete cannot fire into this one.
                iTween.Stop(m_cup.gameObject);

                m_cup.gameObject.SetActiveRecursively(true);
                // Starts 300 units below the resting spot and springs up into place.
                m_cup.transform.localPosition = m_cupDestinationPosition + new Vector3(0.0f, -300.0f, 0.0f);

                iTween.ColorTo(m_cup.gameObject, iTween.Hash("r", 0.5f, "g", 0.5f, "b", 0.5f, "a", 1.0f, "time", 0.5f));
                iTween.MoveTo(m_cup.gameObject, iTween.Hash("x", m_cupDestinationPosition.x, "y", m_cupDestinationPosition.y, "z", m_cupDestinationPosition.z, "time", 0.5f, "easetype", iTween.EaseType.spring, "islocal", true, "oncomplete", "StartBaristaState", "oncompletetarget", gameObject, "oncompleteparams", BaristaState.GrindCoffee));
                break;

            case BaristaState.GrindCoffee:
                m_gestureControl1.Restart();
                m_gestureControl1.FadeIn();
                break;

            case BaristaState.PourCoffee:
                m_headerLabel.Text = m_headerString2;

                AudioManager.Instance.Play(m_grindAudioClip, transform);

                m_gestureControl1.FadeOut();

                m_coffeeParticleEmitter.emit = true;

                m_cupCoffee.gameObject.SetActiveRecursively(true);
                iTween.ColorTo(m_cupCoffee.gameObject, iTween.Hash("r", 0.5f, "g", 0.5f, "b", 0.5f, "a", 1.0f, "time", 0.5f, "oncomplete", "StartBaristaState", "oncompletetarget", gameObject, "oncompleteparams", BaristaState.SteamMilk));
                break;

            case BaristaState.SteamMilk:
                m_coffeeParticleEmitter.emit = false;

                m_gestureControl2.Restart();
                m_gestureControl2.FadeIn();
                break;

            case BaristaState.AddFoam:
                m_headerLabel.Text = m_headerString3;

                AudioManager.Instance.Play(m_steamAudioClip, transform);

                m_gestureControl2.FadeOut();

                m_cupFoam.gameObject.SetActiveRecursively(true);
                iTween.ColorTo(m_cupFoam.gameObject, iTween.Hash("r", 0.5f, "g", 0.5f, "b", 0.5f, "a", 1.0f, "time", 0.5f, "oncomplete", "StartBaristaState", "oncompletetarget", gameObject, "oncompleteparams", BaristaState.HideCup));
                break;

            case BaristaState.HideCup:
                Vector3 localPosition = m_cupDestinationPosition + new Vector3(0.0f, -200.0f, 0.0f);

                // Waits 0.5 s so the finished coffee can be seen, then slides the cup down while
                // the cup, coffee and foam fade out together.
                iTween.MoveTo(m_cup.gameObject, iTween.Hash("delay", 0.5f, "x", localPosition.x, "y", localPosition.y, "z", localPosition.z, "time", 0.25f, "easetype", iTween.EaseType.linear, "islocal", true, "oncomplete", "StartBaristaState", "oncompletetarget", gameObject, "oncompleteparams", BaristaState.Finished));

                iTween.ColorTo(m_cup.gameObject, iTween.Hash("delay", 0.5f, "r", 0.5f, "g", 0.5f, "b", 0.5f, "a", 0.0f, "time", 0.25f));
                iTween.ColorTo(m_cupCoffee.gameObject, iTween.Hash("delay", 0.5f, "r", 0.5f, "g", 0.5f, "b", 0.5f, "a", 0.0f, "time", 0.25f));
                iTween.ColorTo(m_cupFoam.gameObject, iTween.Hash("delay", 0.5f, "r", 0.5f, "g", 0.5f, "b", 0.5f, "a", 0.0f, "time", 0.25f));
                break;

            case BaristaState.Finished:
                m_cup.gameObject.SetActiveRecursively(false);
                m_cupCoffee.gameObject.SetActiveRecursively(false);
                m_cupFoam.gameObject.SetActiveRecursively(false);

                m_finalResult = Customer.EmotionType.Like;
                CloseMicroGame();
                break;
        }
    }

    public override void CloseMicroGame()
    {
        base.CloseMicroGame();

        // The cup has already gone out, so the window closes on the next Update.
        m_timer = 0.0f;
    }
}
