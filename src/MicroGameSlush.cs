/*
 * Runs one round of a coconut slushy minigame as a chain of animation steps: the coconut springs
 * into view, a first gesture slices it, the top flies off, a second gesture squirts slush into the
 * bottom half, an umbrella drops in, and the remaining pieces fade away before the game closes.
 * StartSlushState is the single entry point for every step. Steps driven by tweens pass the next
 * state to it through iTween's oncomplete callback, while Update advances the two gesture steps,
 * and only while the base state is Play. Awake caches the resting positions each round animates
 * back to, and ShowMicroGame hides and resets every piece before starting at ShowCoconut.
 */
using System;
using UnityEngine;

[Serializable]
public class MicroGameSlush : MicroGame
{
    /// <summary>
    /// Steps of one round, in the order they run; each is entered only through StartSlushState.
    /// </summary>
    private enum SlushState
    {
        ShowCoconut = 0,
        SliceCoconut,
        RemoveCoconutTop,
        SquirtSlush,
        AddSlushToCoconut,
        ShowUmbrella,
        HideCoconut,
        Finished
    }

    public PackedSprite m_coconut;
    public PackedSprite m_coconutSlush;
    public PackedSprite m_coconutTop;
    public PackedSprite m_coconutBottom;
    public PackedSprite m_nozzle;
    public PackedSprite m_umbrella;

    public GestureControl m_gestureControl1;
    public GestureControl m_gestureControl2;

    public AudioClip m_sliceAudioClip;
    public AudioClip m_squirtAudioClip;

    public ParticleEmitter m_slushParticleEmitter;

    private SlushState m_slushState = SlushState.ShowCoconut;

    /// <summary>
    /// Resting local positions read in Awake from the scene layout; each round offsets objects from
    /// these and tweens them back.
    /// </summary>
    private Vector3 m_coconutDestinationPosition;
    private Vector3 m_coconutTopDestinationPosition;
    private Vector3 m_coconutBottomDestinationPosition;
    private Vector3 m_umbrellaDestinationPosition;
    private string m_headerString1;
    private string m_headerString2;
    private string m_headerString3;

    /// <summary>
    /// Counts slices made by this instance across rounds; it is reset only in Awake, so the trophy
    /// check below can be met over several rounds.
    /// </summary>
    private int m_numCoconutsSliced;


    // Called when the script instance is being loaded.
    public override void Awake()
    {
        base.Awake();

        // The tutorial flag is set from the profile when the script loads, and cleared again in
        // the Finished state after the first completed round.
        ProfileManager.PlayerProfile playerProfile = ProfileManager.Instance.CurrentPlayerProfile;
        if (!playerProfile.GetHasSeenTutorial(Global.TutorialType.MicroGameSlush))
        {
            m_tutorialActive = true;
        }

        // Captured before any tween moves the objects, so these are the positions they were placed
        // at in the scene.
        m_coconutDestinationPosition = m_coconut.transform.localPosition;
        m_coconutTopDestinationPosition = m_coconutTop.transform.localPosition;
        m_coconutBottomDestinationPosition = m_coconutBottom.transform.localPosition;
        m_umbrellaDestinationPosition = m_umbrella.transform.localPosition;

        m_slushParticleEmitter.emit = false;

        m_headerString1 = TextManager.Instance.GetText("STR_HEADER_SLUSHY_01");
        m_headerString2 = TextManager.Instance.GetText("STR_HEADER_SLUSHY_02");
        m_headerString3 = TextManager.Instance.GetText("STR_HEADER_SLUSHY_03");

        m_numCoconutsSliced = 0;
    }

    // Called when the script object is about to be destroyed.
    public override void OnDestroy()
    {
        base.OnDestroy();

        m_coconut = null;
        m_coconutSlush = null;
        m_coconutTop = null;
        m_coconutBottom = null;
        m_nozzle = null;
        m_umbrella = null;

        m_gestureControl1 = null;
        m_gestureControl2 = null;

        m_sliceAudioClip = null;
        m_squirtAudioClip = null;

        m_slushParticleEmitter = null;
        m_headerString1 = null;
        m_headerString2 = null;
        m_headerString3 = null;
    }

    // Shows the microgame.
    public override void ShowMicroGame(Station station, Customer customer)
    {
        // Same grey tint the tweens use, but with zero alpha, so every ColorTo fade-in below
        // starts fully transparent.
        Color inactiveColor = new Color(0.5f, 0.5f, 0.5f, 0.0f);

        base.ShowMicroGame(station, customer);

        m_coconut.renderer.material.color = inactiveColor;
        m_coconutSlush.renderer.material.color = inactiveColor;
        m_umbrella.renderer.material.color = inactiveColor;

        // All pieces start hidden; each state turns on only what it animates.
        m_coconut.gameObject.SetActiveRecursively(false);
        m_coconutSlush.gameObject.SetActiveRecursively(false);
        m_coconutTop.gameObject.SetActiveRecursively(false);
        m_coconutBottom.gameObject.SetActiveRecursively(false);
        m_gestureControl1.gameObject.SetActiveRecursively(false);
        m_gestureControl2.gameObject.SetActiveRecursively(false);
        m_umbrella.gameObject.SetActiveRecursively(false);

        // Clears slush particles left from the previous round.
        m_slushParticleEmitter.ClearParticles();
        m_slushParticleEmitter.emit = false;

        StartSlushState(SlushState.ShowCoconut);

        m_headerLabel.Text = m_headerString1;

        if (m_tutorialActive)
        {
            ShowTutorialWindow(m_tutorialInfoPanels[0]);
        }
        else
        {
            m_tutorialRoot.gameObject.SetActiveRecursively(false);
        }
    }

    // Called when the buttons are pressed.
    void ButtonInputDelegate(ref POINTER_INFO pointerInfo)
    {
    }

    // Updates the microgame.
    public override void Update()
    {
        base.Update();

        if (m_state == State.Play)
        {
            // Only the two gesture steps are polled here; every other step advances from a tween's
            // completion callback, so gesture steps stall while the base state is not Play.
            switch (m_slushState)
            {
                case SlushState.SliceCoconut:
                    if (m_gestureControl1.IsComplete)
                    {
                        StartSlushState(SlushState.RemoveCoconutTop);
                    }
                    break;
                case SlushState.SquirtSlush:
                    if (m_gestureControl2.IsComplete)
                    {
                        StartSlushState(SlushState.AddSlushToCoconut);
                    }
                    break;
            }
        }
    }

    // Starts the specified slush state.
    private void StartSlushState(SlushState slushState)
    {
        // The state is stored before the switch so Update polls the new step from the next frame.
        m_slushState = slushState;

        Vector3 localPosition;

        switch (slushState)
        {
            case SlushState.ShowCoconut:
                // Stops any tween still running on the two halves before the new round resets
                // them.
                iTween.Stop(m_coconutTop.gameObject);
                iTween.Stop(m_coconutBottom.gameObject);

                m_coconut.gameObject.SetActiveRecursively(true);
                // Starts 300 units below its resting spot and springs up over 0.5 s while fading
                // in; completion calls this method again with SliceCoconut.
                m_coconut.transform.localPosition = m_coconutDestinationPosition + new Vector3(0.0f, -300.0f, 0.0f);

                iTween.ColorTo(m_coconut.gameObject, iTween.Hash("r", 0.5f, "g", 0.5f, "b", 0.5f, "a", 1.0f, "time", 0.5f));
                iTween.MoveTo(m_coconut.gameObject, iTween.Hash("x", m_coconutDestinationPosition.x, "y", m_coconutDestinationPosition.y, "z", m_coconutDestinationPosition.z, "time", 0.5f, "easetype", iTween.EaseType.spring, "islocal", true, "oncomplete", "StartSlushState", "oncompletetarget", gameObject, "oncompleteparams", SlushState.SliceCoconut));
                break;

            case SlushState.SliceCoconut:
                // Restarted each round before Update begins polling its IsComplete in this state.
                m_gestureControl1.Restart();
                m_gestureControl1.FadeIn();
                break;

            case SlushState.RemoveCoconutTop:
                m_headerLabel.Text = m_headerString2;

                AudioManager.Instance.Play(m_sliceAudioClip, transform);

                m_gestureControl1.FadeOut();

                // The whole coconut is swapped for its two halves, each put back at its resting
                // position at full opacity; the top's rotation is reset because the previous
                // round's RotateBy left it turned.
                m_coconut.gameObject.SetActiveRecursively(false);

                m_coconutTop.gameObject.SetActiveRecursively(true);
                m_coconutTop.renderer.material.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
                m_coconutTop.transform.localPosition = m_coconutTopDestinationPosition;
                m_coconutTop.transform.localRotation = Quaternion.identity;

                m_coconutBottom.gameObject.SetActiveRecursively(true);
                m_coconutBottom.renderer.material.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
                m_coconutBottom.transform.localPosition = m_coconutBottomDestinationPosition;

                Vector3 dropLocalPosition;
                float dropAngle;

                // Random.Range with int bounds excludes the maximum, so this picks 0 or 1: a throw
                // to the right or a mirrored throw to the left. A right throw lands 200 to 400
                // units right and 100 to 200 up.
                if (UnityEngine.Random.Range(0, 2) == 1)
                {
                    dropLocalPosition = new Vector3(UnityEngine.Random.Range(200.0f, 400.0f), UnityEngine.Random.Range(100.0f, 200.0f), 0.0f);
                    // Between 45 and 100 degrees, kept in radians; for example π/2 becomes 0.25 in
                    // the RotateBy call below.
                    dropAngle = UnityEngine.Random.Range(Mathf.PI * 0.25f, 100.0f * Mathf.Deg2Rad);
                }
                else
                {
                    dropLocalPosition = new Vector3(-UnityEngine.Random.Range(200.0f, 400.0f), UnityEngine.Random.Range(100.0f, 200.0f), 0.0f);
                    dropAngle = UnityEngine.Random.Range(-Mathf.PI * 0.25f, -100.0f * Mathf.Deg2Rad);
                }

                // Three-point arc: start, landing point, and their midpoint lifted 200 to 400
                // units. For a start of (0, 0, 0) and a drop of (300, 150, 0), the midpoint is
                // (150, 75, 0), or (150, 375, 0) after a lift of 300.
                Vector3[] path = new Vector3[3];
                path[0] = m_coconutTopDestinationPosition;
                path[2] = m_coconutTopDestinationPosition + dropLocalPosition;
                path[1] = (path[0] + path[2]) / 2.0f;
                path[1].y += UnityEngine.Random.Range(200.0f, 400.0f);

                // The flight, spin and fade all take 0.5 s; only the flight's completion advances
                // to SquirtSlush, which then hides the faded top.
                iTween.MoveTo(m_coconutTop.gameObject, iTween.Hash("x", path[2].x, "y", path[2].y, "z", path[2].z, "time", 0.5f, "path", path, "islocal", true, "easetype", iTween.EaseType.easeInOutSine, "oncomplete", "StartSlushState", "oncompletetarget", gameObject, "oncompleteparams", SlushState.SquirtSlush));
                // RotateBy takes whole turns.
                iTween.RotateBy(m_coconutTop.gameObject, iTween.Hash("z", dropAngle / (2.0f * Mathf.PI), "time", 0.5f));
                iTween.ColorTo(m_coconutTop.gameObject, iTween.Hash("r", 0.5f, "g", 0.5f, "b", 0.5f, "a", 0.0f, "time", 0.5f));

                m_numCoconutsSliced++;

                // Unlocks on the fourth slice or later, only at Location1, and only once because
                // of the IsTrophyUnlocked guard.
                if (Game.CurrentLocation == Global.LocationType.Location1 && m_numCoconutsSliced >= 4 && !TrophyManager.Instance.IsTrophyUnlocked(TrophyManager.TrophyType.Trophy05_Location01_FruitNinja))
                {
                    TrophyManager.Instance.UnlockTrophy(TrophyManager.TrophyType.Trophy05_Location01_FruitNinja);
                }
                break;

            case SlushState.SquirtSlush:
                // The second gesture is restarted and shown as the top is hidden; Update then
                // waits for it to complete.
                m_gestureControl2.Restart();
                m_gestureControl2.FadeIn();

                m_coconutTop.gameObject.SetActiveRecursively(false);
                break;

            case SlushState.AddSlushToCoconut:
                // Hides the first tutorial panel once the player has done the second gesture.
                if (m_tutorialActive)
                {
                    m_tutorialInfoPanels[0].gameObject.SetActiveRecursively(false);
                }

                // Slush particles keep emitting through the fill and umbrella steps until
                // HideCoconut turns them off.
                m_slushParticleEmitter.emit = true;

                AudioManager.Instance.Play(m_squirtAudioClip, transform);

                m_gestureControl2.FadeOut();

                m_coconutSlush.gameObject.SetActiveRecursively(true);

                // The slush fill fades in over 0.5 s; its completion moves on to ShowUmbrella.
                iTween.ColorTo(m_coconutSlush.gameObject, iTween.Hash("r", 0.5f, "g", 0.5f, "b", 0.5f, "a", 1.0f, "time", 0.5f, "oncomplete", "StartSlushState", "oncompletetarget", gameObject, "oncompleteparams", SlushState.ShowUmbrella));
                break;

            case SlushState.ShowUmbrella:
                m_headerLabel.Text = m_headerString3;

                m_umbrella.gameObject.SetActiveRecursively(true);
                localPosition = m_umbrellaDestinationPosition;
                // The umbrella starts 100 units above its resting spot, fades in over 0.25 s and
                // springs down over 0.5 s; the move's completion starts HideCoconut.
                m_umbrella.transform.localPosition = m_umbrellaDestinationPosition + new Vector3(0.0f, 100.0f, 0.0f);

                iTween.ColorTo(m_umbrella.gameObject, iTween.Hash("r", 0.5f, "g", 0.5f, "b", 0.5f, "a", 1.0f, "time", 0.25f));
                iTween.MoveTo(m_umbrella.gameObject, iTween.Hash("x", localPosition.x, "y", localPosition.y, "z", localPosition.z, "time", 0.5f, "easetype", iTween.EaseType.spring, "islocal", true, "oncomplete", "StartSlushState", "oncompletetarget", gameObject, "oncompleteparams", SlushState.HideCoconut));
                break;

            case SlushState.HideCoconut:
                m_slushParticleEmitter.emit = false;

                // Target is 200 units below the bottom half's resting spot.
                localPosition = m_coconutBottomDestinationPosition + new Vector3(0.0f, -200.0f, 0.0f);

                // After a 0.5 s pause the bottom drops and fades while the umbrella fades, all
                // over 0.25 s; only the drop's completion leads to Finished.
                iTween.MoveTo(m_coconutBottom.gameObject, iTween.Hash("delay", 0.5f, "x", localPosition.x, "y", localPosition.y, "z", localPosition.z, "time", 0.25f, "easetype", iTween.EaseType.linear, "islocal", true, "oncomplete", "StartSlushState", "oncompletetarget", gameObject, "oncompleteparams", SlushState.Finished));

                iTween.ColorTo(m_coconutBottom.gameObject, iTween.Hash("delay", 0.5f, "r", 0.5f, "g", 0.5f, "b", 0.5f, "a", 0.0f, "time", 0.25f));
                iTween.ColorTo(m_umbrella.gameObject, iTween.Hash("delay", 0.5f, "r", 0.5f, "g", 0.5f, "b", 0.5f, "a", 0.0f, "time", 0.25f));

                break;

            case SlushState.Finished:
                m_coconutBottom.gameObject.SetActiveRecursively(false);

                // The tutorial is marked as seen in the profile only when it was active and its
                // root exists, so later rounds skip it.
                if (m_tutorialActive && m_tutorialRoot != null)
                {
                    ProfileManager.PlayerProfile playerProfile = ProfileManager.Instance.CurrentPlayerProfile;
                    playerProfile.SetHasSeenTutorial(Global.TutorialType.MicroGameSlush, true);

                    m_tutorialRoot.gameObject.SetActiveRecursively(false);
                    m_tutorialActive = false;
                }

                CloseMicroGame();
                break;
        }
    }

    // Closes the microgame.
    public override void CloseMicroGame()
    {
        // The timer is zeroed after the base close has run.
        base.CloseMicroGame();

        m_timer = 0.0f;
    }
}
