/*
 * Runs the end-of-day results sequence. ShowWindow writes the day's money and excitement to the
 * player profile, advances the stage count, posts the location's money total to the leaderboard,
 * and builds three TallyController animations. Update then moves through phases that only go
 * forward: it fills the excitement bar, counts up the money earned, then counts up the new money
 * total, with a 0.25 second pause before each money count. Each phase starts and stops its own
 * looping sound and particle effect, and the last phase reveals the continue button and checks the
 * earnings trophies. All values are read from InGameTopInterfaceBar, so it must still hold the
 * day's totals when the window opens.
 */
using UnityEngine;

/// <summary>
/// The in-game tally screen.
/// </summary>
[System.Serializable]
public class InGameTallyScreen : Window
{
    /// <summary>
    /// Phases of the results sequence, advanced in declaration order by Update. Finished has no
    /// case of its own, so once it is reached only the per-frame tally updates keep running.
    /// </summary>
    private enum TallyState
    {
        TallyExcitement,
        ShowMoneyEarned,
        TallyMoneyEarned,
        ShowMoneyTotal,
        TallyMoneyTotal,
        Finished,
    }

    public UIButton m_continueButton = null;

    public BMTextMesh m_moneyEarntLabel = null;
    public BMTextMesh m_moneyTotalLabel = null;
    public ProgressBarAdvanced m_excitementProgressBar = null;
    public BMTextMesh m_excitementProgressBarMaxedLabel = null;

    public AudioClip m_tallyAudioClip = null;
    public AudioClip m_cashAudioClip = null;
    public AudioClip m_barFillLoopAudioClip = null;
    public AudioClip m_barFillAudioClip = null;

    public GameObject m_cashOutEffectPrefab = null;
    public GameObject m_barFillParticleSystemPrefab = null;
    public GameObject m_progressBarGlintPrefab = null;

    public PackedSprite m_progressBarIcon = null;

    /// <summary>
    /// Current phase. ShowWindow resets it to TallyExcitement each time the window opens.
    /// </summary>
    private TallyState m_tallyState = TallyState.TallyExcitement;
    /// <summary>
    /// All three tallies are created fresh in ShowWindow and stepped every frame at the end of
    /// Update, so ShowWindow must run before Update reaches them.
    /// </summary>
    private TallyController m_moneyEarntTally = null;
    private TallyController m_moneyTotalTally = null;
    private TallyController m_excitementTally = null;

    /// <summary>
    /// Countdown in seconds for the pauses before each money count. Update lowers it by the frame
    /// time and holds it at zero.
    /// </summary>
    private float m_tallyTimer = 0.0f;

    /// <summary>
    /// Looping sound for whichever money count is running. One field serves both counts because
    /// they never overlap.
    /// </summary>
    private AudioSource m_tallyLoopAudioSource = null;
    private AudioSource m_barFillLoopAudioSource = null;

    /// <summary>
    /// Set in ShowWindow when the end excitement progress reaches 1, so the maxed label can still
    /// be shown when the fill ends.
    /// </summary>
    private bool m_excitementMaxed = false;

    /// <summary>
    /// Particle effect kept at the bar's fill edge during the excitement phase. It is nulled once
    /// stopped, so later frames skip it.
    /// </summary>
    private GameObject m_barFillParticleSystem = null;
    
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

        m_moneyEarntLabel = null;
        m_moneyTotalLabel = null;
        m_excitementProgressBar = null;
        m_excitementProgressBarMaxedLabel = null;

        m_tallyAudioClip = null;
        m_cashAudioClip = null;
        m_barFillLoopAudioClip = null;
        m_barFillAudioClip = null;

        m_cashOutEffectPrefab = null;
        m_barFillParticleSystemPrefab = null;
        m_progressBarGlintPrefab = null;

        m_progressBarIcon = null;

        m_moneyEarntTally = null;
        m_moneyTotalTally = null;
        m_excitementTally = null;

        m_tallyLoopAudioSource = null;
        m_barFillLoopAudioSource = null;

        m_barFillParticleSystem = null;
    }

    
    /// <summary>
    /// Raises the input delegate event.
    /// </summary>
    private void ButtonInputDelegate(ref POINTER_INFO pointerInfo)
    {
        // Only a tap on the continue button reacts, and that button is only made active when the
        // Finished phase is reached.
        if (pointerInfo.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            if (pointerInfo.targetObj == m_continueButton)
            {
                AudioManager.Instance.PlayDefaultButtonClick();

                CloseWindow();

                // The current screen must be an InGameScreen, or the cast throws. This window
                // closes before the flight destination results window is shown.
                InGameRoot inGameRoot = ((InGameScreen)ScreenManager.Instance.CurrentScreen).InGameRoot;
                inGameRoot.m_inGameFlightDestinationTallyScreen.ShowWindow(true);
            }
        }
    }

    /// <summary>
    /// Shows the window.
    /// </summary>
    public override void ShowWindow(bool modal)
    {
        base.ShowWindow(modal);

        ProfileManager.PlayerProfile playerProfile = ProfileManager.Instance.CurrentPlayerProfile;
        ProfileManager.PlayerProfile.LocationData currentLocationData = playerProfile.GetLocationData(Game.CurrentLocation);

        InGameRoot inGameRoot = ((InGameScreen)ScreenManager.Instance.CurrentScreen).InGameRoot;

        // The tutorial never advances the location's stage number. Other modes add one each time
        // this window opens, so stage 3 becomes 4.
        if (Game.GameModeType != Global.GameModeType.CareerTutorial)
        {
            playerProfile.SetLocationStageNumber(Game.CurrentLocation, playerProfile.GetLocationStageNumber(Game.CurrentLocation) + 1);
        }
        
        // Money banked before today, read before m_moneyEarned is increased below. The total tally
        // counts from here to moneyAvailable + moneyEarned: 2000 banked plus 450 earned counts
        // 2000 up to 2450.
        int moneyAvailable = playerProfile.GetMoneyAvailable(Game.CurrentLocation);

        int moneyEarned = inGameRoot.m_inGameTopInterfaceBar.MoneyEarned;
        int newMoneyTotal = moneyAvailable + moneyEarned;
        
        // PreviousExcitement is the value the top bar loaded in its Awake, so the fill runs from
        // the day's starting progress to its current progress.
        float startExcitementValue = RankManager.GetExcitementProgress(inGameRoot.m_inGameTopInterfaceBar.PreviousExcitement);
        float endExcitementValue = RankManager.GetExcitementProgress(inGameRoot.m_inGameTopInterfaceBar.Excitement);

        // Set the progress bar
        m_excitementProgressBar.SetValue(startExcitementValue, 0, true);
        // Decided from the end value alone, and read again when the fill finishes.
        m_excitementMaxed = false;

        if (endExcitementValue >= 1.0f)
        {
            m_excitementMaxed = true;
        }

        float excitementTallyTime = 0.0f;

        // The fill takes ten seconds per full bar, clamped to 0.5 to 3 seconds. A change of 0.15
        // gives 1.5 s, 0.02 gives 0.2 which is raised to 0.5, and 0.4 gives 4 which is cut to 3.
        // Equal values give 0, and a negative difference is also raised to 0.5.
        if (startExcitementValue == endExcitementValue)
        {
            excitementTallyTime = 0.0f;
        }
        else
        {
            excitementTallyTime = (endExcitementValue - startExcitementValue) * 10.0f;

            if (excitementTallyTime < 0.5f)
            {
                excitementTallyTime = 0.5f;
            }

            if (excitementTallyTime > 3.0f)
            {
                excitementTallyTime = 3.0f;
            }
        }

        // Update the money earned
        currentLocationData.m_moneyEarned += inGameRoot.m_inGameTopInterfaceBar.MoneyEarned;
        // Posts the location's accumulated money after adding today's earnings, not today's
        // earnings alone.
        LeaderboardManager.Instance.PostMoneyEarnedAtLocation(Game.CurrentLocation, currentLocationData.m_moneyEarned);

        // Update the excitement earned
        currentLocationData.m_excitementEarned = inGameRoot.m_inGameTopInterfaceBar.Excitement;
    
        // Each money tally lasts one second, while the excitement tally uses the clamped duration.
        // Only the excitement tally starts now; Update starts each money tally when its phase
        // begins.
        m_excitementTally = new TallyController(m_excitementProgressBar, startExcitementValue, endExcitementValue, excitementTallyTime, false);
        m_moneyEarntTally = new TallyController(m_moneyEarntLabel, 0.0f, inGameRoot.m_inGameTopInterfaceBar.MoneyEarned, 1.0f, true);
        m_moneyTotalTally = new TallyController(m_moneyTotalLabel, moneyAvailable, newMoneyTotal, 1.0f, true);

        m_tallyState = TallyState.TallyExcitement;

        m_excitementTally.Start();

        // The bar-fill loop plays for the whole excitement phase, and Update raises its pitch as
        // the tally progresses.
        m_barFillLoopAudioSource = AudioManager.Instance.PlayLooping(m_barFillLoopAudioClip, transform, 1.0f, 1.0f);

        // Particles start at the fill layer's full width to the right and half its height down,
        // relative to the bar. Update recomputes this position on every frame of the excitement
        // phase.
        UnityEngine.Vector3 barFillParticleSystemPosition = m_excitementProgressBar.transform.localPosition +
                           new Vector3(m_excitementProgressBar.m_scrollingFillLayer.m_width * 1,
                                       -(m_excitementProgressBar.m_scrollingFillLayer.m_height / 2.0f),
                                       0.0f);

        m_barFillParticleSystem = ParticleSystemManager.Instance.StartSystem(m_barFillParticleSystemPrefab,
                                                                             barFillParticleSystemPosition,
                                                                             Quaternion.identity,
                                                                             transform);

        // The maxed label, both money labels and the continue button stay hidden until their
        // phases reveal them.
        m_excitementProgressBarMaxedLabel.gameObject.SetActiveRecursively(false);
        m_continueButton.gameObject.SetActiveRecursively(false);
        m_moneyEarntLabel.gameObject.SetActiveRecursively(false);
        m_moneyTotalLabel.gameObject.SetActiveRecursively(false);

        m_moneyEarntLabel.Text = Global.ToMoneyString(inGameRoot.m_inGameTopInterfaceBar.MoneyEarned);

        DefaultShowWindowTransition();
    }

    /// <summary>
    /// Closes the window.
    /// </summary>
    public override void CloseWindow()
    {
        base.CloseWindow();

        DefaultCloseWindowTransition();
    }

    /// <summary>
    /// Raises the update event.
    /// </summary>
    public void Update()
    {
        // The timer only matters in the two Show phases. It is clamped at zero so their <= 0
        // checks pass on the first frame after the pause.
        m_tallyTimer -= Time.deltaTime;

        if (m_tallyTimer < 0.0f)
        {
            m_tallyTimer = 0.0f;
        }

        switch (m_tallyState)
        {
            #region TallyExcitement

            case TallyState.TallyExcitement:
            {
                // Shows the maxed label on the first frame the bar's value reaches 1 during the
                // fill. The active check stops this block and the end-of-fill block from both
                // firing.
                if (m_excitementProgressBarMaxedLabel.gameObject.active == false &&
                    m_excitementProgressBar.GetValue() >= 1.0f)
                {
                    AudioManager.Instance.Play(m_barFillAudioClip, transform);

                    m_excitementProgressBarMaxedLabel.gameObject.SetActiveRecursively(true);

                    {
                        // Glint particles get the icon's render queue value minus one, so they
                        // render just before the icon. Without a RenderQueue component the base
                        // value stays 0.
                        int renderQueueValue = 0;

                        RenderQueue renderQueue = m_progressBarIcon.GetComponent<RenderQueue>();

                        if (renderQueue != null)
                        {
                            renderQueueValue = renderQueue.GetRenderQueueValue();
                        }

                        UnityEngine.GameObject glintParticleSystem = ParticleSystemManager.Instance.StartSystem(m_progressBarGlintPrefab,
                                                                                            Vector3.zero,
                                                                                            Quaternion.identity,
                                                                                            m_progressBarIcon.transform);

                        if (glintParticleSystem != null)
                        {
                            // Puts the glint on the icon's origin in local space after it is
                            // parented to the icon.
                            glintParticleSystem.transform.localPosition = Vector3.zero;

                            ParticleRenderer[] particleRenderers = glintParticleSystem.gameObject.GetComponentsInChildren<ParticleRenderer>();
                            foreach (ParticleRenderer particleRenderer in particleRenderers)
                            {
                                particleRenderer.material.renderQueue = renderQueueValue - 1;
                            }
                        }
                    }
                }

                if (m_barFillLoopAudioSource != null)
                {
                    // Pitch rises linearly with tally progress: a progress of 0.5 gives 1.375 and
                    // a progress of 1 gives 1.75.
                    m_barFillLoopAudioSource.pitch = 1.0f + ((float)m_excitementTally.GetProgress() * 0.75f);
                }

                if (m_barFillParticleSystem != null)
                {
                    m_barFillParticleSystem.transform.localPosition = m_excitementProgressBar.transform.localPosition +
                                  new Vector3(m_excitementProgressBar.m_scrollingFillLayer.m_width * 1,
                                              -(m_excitementProgressBar.m_scrollingFillLayer.m_height / 2.0f),
                                              0.0f);
                }

                // When the fill ends, this block stops the loop sound, shows the maxed label if it
                // is still due, stops the fill particles, then waits 0.25 s before showing the
                // money earned.
                if (m_excitementTally.IsFinished == true)
                {
                    if (m_barFillLoopAudioSource != null)
                    {
                        m_barFillLoopAudioSource.Stop();

                        // Destroying the source's GameObject ends the loop. The field is nulled so
                        // the pitch update above skips it on later frames.
                        GameObject.Destroy(m_barFillLoopAudioSource.gameObject);
                        m_barFillLoopAudioSource = null;
                    }

                    // Covers a maxed result that the mid-fill check above has not already shown.
                    if (m_excitementProgressBarMaxedLabel.gameObject.active == false &&
                        m_excitementMaxed == true)
                    {
                        AudioManager.Instance.Play(m_barFillAudioClip, transform);

                        m_excitementProgressBarMaxedLabel.gameObject.SetActiveRecursively(true);

                        {
                            int renderQueueValue = 0;

                            RenderQueue renderQueue = m_progressBarIcon.GetComponent<RenderQueue>();

                            if (renderQueue != null)
                            {
                                renderQueueValue = renderQueue.GetRenderQueueValue();
                            }

                            UnityEngine.GameObject glintParticleSystem = ParticleSystemManager.Instance.StartSystem(m_progressBarGlintPrefab,
                                                                                                Vector3.zero,
                                                                                                Quaternion.identity,
                                                                                                m_progressBarIcon.transform);

                            if (glintParticleSystem != null)
                            {
                                glintParticleSystem.transform.localPosition = Vector3.zero;

                                ParticleRenderer[] particleRenderers = glintParticleSystem.gameObject.GetComponentsInChildren<ParticleRenderer>();
                                foreach (ParticleRenderer particleRenderer in particleRenderers)
                                {
                                    particleRenderer.material.renderQueue = renderQueueValue - 1;
                                }
                            }
                        }
                    }

                    if (m_barFillParticleSystem != null)
                    {
                        ParticleSystemManager.Instance.StopSystem(m_barFillParticleSystem);
                        m_barFillParticleSystem = null;
                    }

                    m_tallyState = TallyState.ShowMoneyEarned;
                    m_tallyTimer = 0.25f;
                }

                break;
            }

            #endregion

            #region ShowMoneyEarned

            case TallyState.ShowMoneyEarned:
            {
                // After the 0.25 s pause, reveals the label, starts its count and starts the tally
                // loop sound.
                if (m_tallyTimer <= 0.0f)
                {
                    m_moneyEarntLabel.gameObject.SetActiveRecursively(true);
                    m_moneyEarntTally.Start();
                    m_tallyState = TallyState.TallyMoneyEarned;
                    m_tallyLoopAudioSource = AudioManager.Instance.PlayLooping(m_tallyAudioClip, transform, 1.0f, 1.0f);
                }

                break;
            }

            #endregion

            #region TallyMoneyEarned

            case TallyState.TallyMoneyEarned:
            {
                // When the earned count finishes, this block stops the loop, plays the cash sound
                // and starts an effect 50 units right of the label, then pauses again before the
                // total.
                if (m_moneyEarntTally.IsFinished == true)
                {
                    if (m_tallyLoopAudioSource != null)
                    {
                        m_tallyLoopAudioSource.Stop();

                        GameObject.Destroy(m_tallyLoopAudioSource.gameObject);
                        m_tallyLoopAudioSource = null;
                    }

                    AudioManager.Instance.Play(m_cashAudioClip, transform);

                    ParticleSystemManager.Instance.StartSystem(m_cashOutEffectPrefab,
                        m_moneyEarntLabel.transform.localPosition + new Vector3(50, 0, 0),
                        Quaternion.identity,
                        transform,
                        0.0f,
                        1.0f,
                        3410);

                    m_tallyState = TallyState.ShowMoneyTotal;
                    m_tallyTimer = 0.25f;
                }

                break;
            }

            #endregion

            #region ShowMoneyTotal

            case TallyState.ShowMoneyTotal:
            {
                if (m_tallyTimer <= 0.0f)
                {
                    m_moneyTotalLabel.gameObject.SetActiveRecursively(true);
                    m_moneyTotalTally.Start();
                    m_tallyState = TallyState.TallyMoneyTotal;
                   // Reuses the loop field that the previous phase released.
                   m_tallyLoopAudioSource = AudioManager.Instance.PlayLooping(m_tallyAudioClip, transform, 1.0f, 1.0f);
                }

                break;
            }

            #endregion

            #region TallyMoneyTotal

            case TallyState.TallyMoneyTotal:
            {
                if (m_moneyTotalTally.IsFinished == true)
                {
                    if (m_tallyLoopAudioSource != null)
                    {
                        m_tallyLoopAudioSource.Stop();

                        GameObject.Destroy(m_tallyLoopAudioSource.gameObject);
                        m_tallyLoopAudioSource = null;
                    }

                    AudioManager.Instance.Play(m_cashAudioClip, transform);

                    ParticleSystemManager.Instance.StartSystem(m_cashOutEffectPrefab,
                        m_moneyTotalLabel.transform.localPosition + new Vector3(50, 0, 0),
                        Quaternion.identity,
                        transform,
                        0.0f,
                        1.0f,
                        3410);

                    // Finished is set here, so this block runs only once per opening of the
                    // window.
                    m_tallyState = TallyState.Finished;

                    m_continueButton.gameObject.SetActiveRecursively(true);

                    // Punches the button's scale by 1.1 over one second to draw the eye to it.
                    iTween.PunchScale(m_continueButton.gameObject, iTween.Hash("x",        1.1f,
                                                                               "y",        1.1f,
                                                                               "z",        1.1f,
                                                                               "time",     1.0f,
                                                                               "easetype", iTween.EaseType.easeInOutCubic));
                    
                    InGameRoot inGameRoot = ((InGameScreen)ScreenManager.Instance.CurrentScreen).InGameRoot;

                    // The earnings trophies compare today's MoneyEarned, not the banked total.
                    // Location1 needs at least 1500 and Location2 needs at least 3000, and each
                    // trophy is unlocked only if it is not already.
                    if (Game.CurrentLocation == Global.LocationType.Location1)
                    {
                        if (TrophyManager.Instance.IsTrophyUnlocked(TrophyManager.TrophyType.Trophy01_Location01_Earnings) == false &&
                            inGameRoot.m_inGameTopInterfaceBar.MoneyEarned >= 1500)
                        {
                            TrophyManager.Instance.UnlockTrophy(TrophyManager.TrophyType.Trophy01_Location01_Earnings);
                        }
                    }
                    else if (Game.CurrentLocation == Global.LocationType.Location2)
                    {
                        if (TrophyManager.Instance.IsTrophyUnlocked(TrophyManager.TrophyType.Trophy09_Location02_Earnings) == false &&
                            inGameRoot.m_inGameTopInterfaceBar.MoneyEarned >= 3000)
                        {
                            TrophyManager.Instance.UnlockTrophy(TrophyManager.TrophyType.Trophy09_Location02_Earnings);
                        }
                    }
                }

                break;
            }

            #endregion
        }

        // All three tallies are stepped every frame whatever the phase, including Finished.
        m_moneyEarntTally.Update();
        m_moneyTotalTally.Update();
        m_excitementTally.Update();
    }
}
