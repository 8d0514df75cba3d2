/*
 * Plays the world-map rank-up sequence as a small timed state machine, then records the new rank
 * in the player profile. Enter hides the interface buttons, locks input, picks the log-book star
 * for the next rank and starts DrainProgressbars. After that, each Update calls UpdateRankUpState,
 * which counts down the shared m_timer and, when it runs out, calls StartRankUpState to move to
 * the next stage. The order is fixed: draining the three bars spawns three badge clones, AddStar
 * flies the excitement badge onto the destination star, ShowButtons fades the buttons back in, and
 * Finished saves the profile and hands control to the ShowDialogs state. StartRankUpState does
 * each stage's one-time setup, while UpdateRankUpState does the per-frame work.
 */
using UnityEngine;

/// <summary>
/// Every method reaches the interface through ScreenManager.Instance.CurrentScreen, so the current
/// screen must be a WorldMapScreen whose GameMode is a GameModeWorldMap, or the casts throw.
/// </summary>
public class GameModeWorldMapState_RankUp : GameModeWorldMapState
{
    /// <summary>
    /// Stages in the order they run. None is only a starting value, so the first StartRankUpState
    /// call is never ignored as a repeat; Finished has no per-frame work in UpdateRankUpState.
    /// </summary>
    public enum RankUpState
    {
        None = -1,
        DrainProgressbars = 0,
        AddStar,
        ShowButtons,
        Finished,
    }
    /// <summary>
    /// Current stage; it is changed only through StartRankUpState, which ignores a request for the
    /// stage already running.
    /// </summary>
    private RankUpState m_rankUpState;

    /// <summary>
    /// Log-book star for the rank being reached; it is both the template cloned for each badge and
    /// the target the excitement badge flies to.
    /// </summary>
    private PackedSprite m_destinationStar;

    /// <summary>
    /// Countdown in seconds for the current stage, lowered every frame in UpdateRankUpState and set
    /// anew by each stage start; the stage advances once it is at or below zero.
    /// </summary>
    private float m_timer;

    /// <summary>
    /// Seconds still to wait before each bar starts draining; the 0.5 s steps set in
    /// StartRankUpState make the three bars start one after another, and each delay is pinned at
    /// zero once it runs out.
    /// </summary>
    private float m_drainExcitementDelay;
    private float m_drainAppealDelay;
    private float m_drainSatisfactionDelay;
    /// <summary>
    /// Seconds of draining left for each bar, counted down from 2; the bar shows this value divided
    /// by 2, so it goes from full to empty in two seconds.
    /// </summary>
    private float m_excitementTimer;
    private float m_appealTimer;
    private float m_satisfactionTimer;

    /// <summary>
    /// Badge clones spawned when each bar empties; null means not yet spawned, which is what keeps
    /// each clone from being made more than once.
    /// </summary>
    private PackedSprite m_excitementBadge;
    private PackedSprite m_appealBadge;
    private PackedSprite m_satisfactionBadge;

    /// <summary>
    /// Looping drain sounds, one per bar, created when the bar starts draining and stopped,
    /// destroyed and set back to null when it empties.
    /// </summary>
    private AudioSource m_excitementLoopAudioSource;
    private AudioSource m_appealLoopAudioSource;
    private AudioSource m_satisfactionLoopAudioSource;

    /// <summary>
    /// Starts in None; the stages begin only when Enter runs.
    /// </summary>
    public GameModeWorldMapState_RankUp(string name, GameStateController gameStateController)
        : base(name, gameStateController)
    {
        m_rankUpState = RankUpState.None;
    }

    /// <summary>
    /// The finalizer only drops the references held in fields; it destroys no objects.
    /// </summary>
    ~GameModeWorldMapState_RankUp()
    {
        m_destinationStar = null;

        m_excitementBadge = null;
        m_appealBadge = null;
        m_satisfactionBadge = null;

        m_excitementLoopAudioSource = null;
        m_appealLoopAudioSource = null;
        m_satisfactionLoopAudioSource = null;
    }

    /// <summary>
    /// Prepares a run: clears leftovers from an earlier run, locks UI input, hides the buttons,
    /// picks the destination star and starts the first stage. param1 and param2 are not read.
    /// </summary>
    public override void Enter(object param1, object param2)
    {
        WorldMapRoot worldMapRoot = ((WorldMapScreen)ScreenManager.Instance.CurrentScreen).WorldMapRoot;

        // Cleared so the null checks in UpdateRankUpState spawn fresh badges and sounds instead of
        // reusing ones from a previous rank-up.
        m_excitementBadge = null;
        m_appealBadge = null;
        m_satisfactionBadge = null;

        m_excitementLoopAudioSource = null;
        m_appealLoopAudioSource = null;
        m_satisfactionLoopAudioSource = null;

        // Input stays locked for the whole sequence; the Finished stage releases it.
        UIManager.instance.LockInput();
        // The eight buttons are set at once (time 0) to grey with zero alpha, so they cannot be
        // seen during the animation; ShowButtons later fades them back to alpha 1 with the same
        // grey tint.
        iTween.ColorTo(worldMapRoot.m_worldMapInterfaceScreen.m_backButton.gameObject,
                       iTween.Hash("r", 0.5f,
                                   "g", 0.5f,
                                   "b", 0.5f,
                                   "a", 0.0f,
                                   "time", 0.0f));
        iTween.ColorTo(worldMapRoot.m_worldMapInterfaceScreen.m_worldMapLogBook.m_trophiesButton.gameObject,
                       iTween.Hash("r", 0.5f,
                                   "g", 0.5f,
                                   "b", 0.5f,
                                   "a", 0.0f,
                                   "time", 0.0f));
        iTween.ColorTo(worldMapRoot.m_worldMapInterfaceScreen.m_worldMapLogBook.m_playButton.gameObject,
                       iTween.Hash("r", 0.5f,
                                   "g", 0.5f,
                                   "b", 0.5f,
                                   "a", 0.0f,
                                   "time", 0.0f));
        iTween.ColorTo(worldMapRoot.m_worldMapInterfaceScreen.m_worldMapLogBook.m_playButtonActive.gameObject,
                       iTween.Hash("r", 0.5f,
                                   "g", 0.5f,
                                   "b", 0.5f,
                                   "a", 0.0f,
                                   "time", 0.0f));
        iTween.ColorTo(worldMapRoot.m_worldMapInterfaceScreen.m_worldMapLogBook.m_shoppingButton.gameObject,
                       iTween.Hash("r", 0.5f,
                                   "g", 0.5f,
                                   "b", 0.5f,
                                   "a", 0.0f,
                                   "time", 0.0f));
        iTween.ColorTo(worldMapRoot.m_worldMapInterfaceScreen.m_worldMapLogBook.m_shoppingButtonActive.gameObject,
                       iTween.Hash("r", 0.5f,
                                   "g", 0.5f,
                                   "b", 0.5f,
                                   "a", 0.0f,
                                   "time", 0.0f));
        iTween.ColorTo(worldMapRoot.m_worldMapInterfaceScreen.m_worldMapLogBook.m_travelButton.gameObject,
                       iTween.Hash("r", 0.5f,
                                   "g", 0.5f,
                                   "b", 0.5f,
                                   "a", 0.0f,
                                   "time", 0.0f));
        iTween.ColorTo(worldMapRoot.m_worldMapInterfaceScreen.m_worldMapLogBook.m_travelButtonActive.gameObject,
                       iTween.Hash("r", 0.5f,
                                   "g", 0.5f,
                                   "b", 0.5f,
                                   "a", 0.0f,
                                   "time", 0.0f));

        ProfileManager.PlayerProfile profile = ProfileManager.Instance.CurrentPlayerProfile;
        ProfileManager.PlayerProfile.LocationData locationData = profile.GetLocationData(Game.CurrentLocation);
        // The star one place past the current rank is the one being earned; for example, a rank of
        // 2 picks m_serviceRankStar[3]. The rank is only raised later, in Finished, so this index
        // comes from the old value.
        m_destinationStar = worldMapRoot.m_worldMapInterfaceScreen.m_worldMapLogBook.m_serviceRankStar[(int)locationData.m_serviceRank + 1];

        // Reset to None first, because StartRankUpState returns early when asked for the stage
        // already set.
        m_rankUpState = RankUpState.None;
        StartRankUpState(RankUpState.DrainProgressbars);
    }

    /// <summary>
    /// Nothing is undone here; input and button visibility are restored by the ShowButtons and
    /// Finished stages.
    /// </summary>
    public override void Exit()
    {
    }

    /// <summary>
    /// Runs the sequence one frame at a time; all stage logic lives in UpdateRankUpState.
    /// </summary>
    public override void Update()
    {
        UpdateRankUpState();
    }

    /// <summary>
    /// Switches to a stage and performs its one-time setup of timers, tweens, particles and sounds.
    /// A request for the stage already running is ignored.
    /// </summary>
    public void StartRankUpState(RankUpState rankUpState)
    {
        WorldMapRoot worldMapRoot = ((WorldMapScreen)ScreenManager.Instance.CurrentScreen).WorldMapRoot;
        GameModeWorldMap gameModeWorldMap = (GameModeWorldMap)ScreenManager.Instance.CurrentScreen.GameMode;

        if (m_rankUpState == rankUpState)
        {
            return;
        }
        m_rankUpState = rankUpState;
        switch (m_rankUpState)
        {
            // Staggered starts of 0.5, 1.0 and 1.5 s, with 2 s of draining each, mean the bars
            // empty at 2.5, 3.0 and 3.5 s. The 5 s stage timer leaves 1.5 s after the last badge
            // spawns for its 1.25 s of punch and fly-in tweens, and all three badges exist before
            // AddStar uses them.
            case RankUpState.DrainProgressbars:
                {
                    m_drainExcitementDelay = 0.5f;
                    m_drainAppealDelay = 1.0f;
                    m_drainSatisfactionDelay = 1.5f;
                    m_excitementTimer = 2.0f;
                    m_appealTimer = 2.0f;
                    m_satisfactionTimer = 2.0f;
                    m_timer = 5.0f;
                }
                break;
            // Turns the excitement badge into the new star: it is set to a different paused frame,
            // the other two badges are switched off, and it turns, flies and shrinks onto the
            // destination star.
            case RankUpState.AddStar:
                {
                    // Restarts the sprite's animation with the arguments 0 and 1 and pauses it, so
                    // the badge holds a still image different from the one it showed on the bar.
                    m_excitementBadge.PlayAnim(0, 1);
                    m_excitementBadge.PauseAnim();

                    // Only the excitement badge carries on; the other two are deactivated along
                    // with their children.
                    m_appealBadge.gameObject.SetActiveRecursively(false);
                    m_satisfactionBadge.gameObject.SetActiveRecursively(false);

                    // The local position is used with islocal, and the badge shares the star's
                    // parent, so the badge lands exactly on the star.
                    Vector3 position = m_destinationStar.transform.localPosition;
                    iTween.MoveTo(m_excitementBadge.gameObject,
                                  iTween.Hash("delay", 1.0f,
                                              "x", position.x,
                                              "y", position.y,
                                              "z", position.z,
                                              "islocal", true,
                                              "time", 1.0f,
                                              "easetype", iTween.EaseType.easeInOutSine));
                    // The half turn about y starts at once and lasts 1 s, ending as the move and
                    // scale tweens begin after their 1 s delay; scaling back to 1 undoes the 4x
                    // enlargement from the drain stage.
                    iTween.RotateTo(m_excitementBadge.gameObject,
                                    iTween.Hash("x", 0.0f,
                                                "y", -180.0f,
                                                "z", 0.0f,
                                                "islocal", true,
                                                "time", 1.0f,
                                                "easetype", iTween.EaseType.easeInOutCirc));
                    iTween.ScaleTo(m_excitementBadge.gameObject,
                                   iTween.Hash("delay", 1.0f,
                                               "x", 1.0f,
                                               "y", 1.0f,
                                               "z", 1.0f,
                                               "islocal", true,
                                               "time", 1.0f,
                                               "easetype", iTween.EaseType.easeInOutSine));
                    // Particles are drawn one render-queue step above the star, offset by -100 on
                    // z and parented to the star; the values 2.0 and 0.1 are passed straight to
                    // the particle manager.
                    RenderQueue renderQueue = m_destinationStar.gameObject.GetComponent<RenderQueue>();
                    int renderQueueOrder = renderQueue.GetRenderQueueValue() + 1;
                    ParticleSystemManager.Instance.StartSystem(gameModeWorldMap.m_rankUpStarAddEffect,
                                                               m_destinationStar.transform.position + new Vector3(0, 0, -100),
                                                               Quaternion.identity,
                                                               m_destinationStar.transform,
                                                               2.0f,
                                                               0.1f,
                                                               renderQueueOrder);

                    // The flip sound is timed to the middle of the 1 s rotation and the land sound
                    // to its end.
                    AudioManager.Instance.PlayDelayed(gameModeWorldMap.m_badgeFlipAudioClip, gameModeWorldMap.transform, 0.5f);
                    AudioManager.Instance.PlayDelayed(gameModeWorldMap.m_badgeLandAudioClip, gameModeWorldMap.transform, 1.0f);

                    // 3 s in total: the move and scale tweens finish at 2 s, leaving one more
                    // second on the finished star.
                    m_timer = 1.0f + 1.0f /*position tween delay*/ + 1.0f /*scale tween duration*/;
                }
                break;
            // Fades all eight buttons hidden in Enter back to full alpha over 0.5 s, keeping the
            // same 0.5 grey tint.
            case RankUpState.ShowButtons:
                {
                    iTween.ColorTo(worldMapRoot.m_worldMapInterfaceScreen.m_backButton.gameObject,
                                   iTween.Hash("r", 0.5f,
                                               "g", 0.5f,
                                               "b", 0.5f,
                                               "a", 1.0f,
                                               "time", 0.5f));
                    iTween.ColorTo(worldMapRoot.m_worldMapInterfaceScreen.m_worldMapLogBook.m_trophiesButton.gameObject,
                                   iTween.Hash("r", 0.5f,
                                               "g", 0.5f,
                                               "b", 0.5f,
                                               "a", 1.0f,
                                               "time", 0.5f));
                    iTween.ColorTo(worldMapRoot.m_worldMapInterfaceScreen.m_worldMapLogBook.m_playButton.gameObject,
                                   iTween.Hash("r", 0.5f,
                                               "g", 0.5f,
                                               "b", 0.5f,
                                               "a", 1.0f,
                                               "time", 0.5f));
                    iTween.ColorTo(worldMapRoot.m_worldMapInterfaceScreen.m_worldMapLogBook.m_playButtonActive.gameObject,
                                   iTween.Hash("r", 0.5f,
                                               "g", 0.5f,
                                               "b", 0.5f,
                                               "a", 1.0f,
                                               "time", 0.5f));
                    iTween.ColorTo(worldMapRoot.m_worldMapInterfaceScreen.m_worldMapLogBook.m_shoppingButton.gameObject,
                                   iTween.Hash("r", 0.5f,
                                               "g", 0.5f,
                                               "b", 0.5f,
                                               "a", 1.0f,
                                               "time", 0.5f));
                    iTween.ColorTo(worldMapRoot.m_worldMapInterfaceScreen.m_worldMapLogBook.m_shoppingButtonActive.gameObject,
                                   iTween.Hash("r", 0.5f,
                                               "g", 0.5f,
                                               "b", 0.5f,
                                               "a", 1.0f,
                                               "time", 0.5f));
                    iTween.ColorTo(worldMapRoot.m_worldMapInterfaceScreen.m_worldMapLogBook.m_travelButton.gameObject,
                                   iTween.Hash("r", 0.5f,
                                               "g", 0.5f,
                                               "b", 0.5f,
                                               "a", 1.0f,
                                               "time", 0.5f));
                    iTween.ColorTo(worldMapRoot.m_worldMapInterfaceScreen.m_worldMapLogBook.m_travelButtonActive.gameObject,
                                   iTween.Hash("r", 0.5f,
                                               "g", 0.5f,
                                               "b", 0.5f,
                                               "a", 1.0f,
                                               "time", 0.5f));

                    // 2 s in all, of which only the first 0.5 s is the fade.
                    m_timer = 0.5f + 1.0f + 0.5f /*buffer*/;
                }
                break;
            // Commits the rank-up and leaves this state; Finished has no per-frame work, so this
            // runs once.
            case RankUpState.Finished:
                {
                    ProfileManager.PlayerProfile profile = ProfileManager.Instance.CurrentPlayerProfile;
                    ProfileManager.PlayerProfile.LocationData locationData = profile.GetLocationData(Game.CurrentLocation);
                    // The rank goes up by one, then ResetAfterRankUp runs on the same location
                    // data. The profile is written after both changes, and SetupContents is called
                    // after the write.
                    locationData.m_serviceRank++;
                    locationData.ResetAfterRankUp();
                    // Clears any chosen flight destination.
                    Game.CurrentFlightDestination = Global.FlightDestinationType.None;
                    ProfileManager.Instance.WriteProfiles();
                    worldMapRoot.m_worldMapInterfaceScreen.m_worldMapLogBook.SetupContents();

                    // Unlocks repeatedly until blockInput reads false, so every outstanding lock
                    // is released, not only the one taken in Enter.
                    while (UIManager.instance.blockInput)
                    {
                        UIManager.instance.UnlockInput();
                    }

                    // m_justRankedUp is set before ChangeState, so the flag is already in place
                    // when the ShowDialogs state is entered.
                    WorldMapScreen worldMapScreen = (WorldMapScreen)ScreenManager.Instance.CurrentScreen;
                    worldMapScreen.m_justRankedUp = true;
                    m_gameMode.GameStateController.ChangeState("ShowDialogs", null, null);
                }
                break;
        }
    }

    /// <summary>
    /// Per-frame driver: lowers m_timer by Time.deltaTime and advances to the next stage when it
    /// runs out; during DrainProgressbars it also animates the three bars, their sounds and their
    /// badges.
    /// </summary>
    public void UpdateRankUpState()
    {
        WorldMapRoot worldMapRoot = ((WorldMapScreen)ScreenManager.Instance.CurrentScreen).WorldMapRoot;
        GameModeWorldMap gameModeWorldMap = (GameModeWorldMap)ScreenManager.Instance.CurrentScreen.GameMode;

        // Lowered in every stage, so each stage timer measures time since that stage started.
        m_timer -= Time.deltaTime;
        switch (m_rankUpState)
        {
            case RankUpState.DrainProgressbars:
                {
                    //Excitement Progress Bar
                    m_drainExcitementDelay -= Time.deltaTime;
                    // The three bar blocks run the same steps with different delays: each waits
                    // out its delay, drains over 2 s, then spawns its badge once.
                    if (m_drainExcitementDelay <= 0.0f)
                    {
                        // The loop sound starts only on the first drain frame; it is not restarted
                        // after being stopped, because the timer is then no longer above zero.
                        if (m_excitementLoopAudioSource == null &&
                            m_excitementTimer > 0.0f)
                        {
                            m_excitementLoopAudioSource = AudioManager.Instance.PlayLooping(gameModeWorldMap.m_barDrainLoopAudioClip, gameModeWorldMap.transform, 0.5f, 1.0f);
                        }

                        // Pinned at zero so the delay stops falling on later frames.
                        m_drainExcitementDelay = 0.0f;
                        m_excitementTimer -= Time.deltaTime;
                        // The bar value is the remaining fraction of 2 s; for example, 1.0 s left
                        // gives 0.5, and clamping holds it at 0 once the timer goes negative.
                        float excitement = Mathf.Clamp01(m_excitementTimer / 2.0f);
                        worldMapRoot.m_worldMapInterfaceScreen.m_worldMapLogBook.m_excitementProgressBar.SetValue(excitement, 0, true);

                        if (m_excitementLoopAudioSource != null)
                        {
                            // Pitch falls as the bar drains, from 1.25 when full to 0.5 when
                            // empty; at half full it is 0.875.
                            m_excitementLoopAudioSource.pitch = 0.5f + (excitement * 0.75f);
                        }

                        // Runs once, on the first frame the bar is empty, because the badge
                        // reference is non-null afterwards.
                        if (m_excitementBadge == null &&
                            m_excitementTimer <= 0.0f)
                        {
                            if (m_excitementLoopAudioSource != null)
                            {
                                m_excitementLoopAudioSource.Stop();
                                // The sound's GameObject is destroyed with it, and the field is
                                // cleared.
                                Object.Destroy(m_excitementLoopAudioSource.gameObject);
                                m_excitementLoopAudioSource = null;
                            }

                            AudioManager.Instance.Play(gameModeWorldMap.m_badgeSpawnAudioClip, gameModeWorldMap.transform);

                            // The badge is a copy of the destination star under the same parent,
                            // so AddStar can move it onto the star in local coordinates.
                            GameObject badge = (GameObject)Object.Instantiate(m_destinationStar.gameObject);
                            m_excitementBadge = badge.GetComponent<PackedSprite>();
                            m_excitementBadge.transform.parent = m_destinationStar.transform.parent;
                            RenderQueue badgeQueue = m_excitementBadge.gameObject.GetComponent<RenderQueue>();
                            // Offsets of +10, +11 and +12 for the three badges give each clone its
                            // own draw order; SetMaterialRenderQueueOrder applies the new offset.
                            badgeQueue.m_renderOffset += 10;
                            badgeQueue.SetMaterialRenderQueueOrder();

                            GameObject starGoal = worldMapRoot.m_worldMapInterfaceScreen.m_worldMapLogBook.m_excitementProgressBar.transform.FindChild("Badge").gameObject;
                            // Starts at the position of the bar's child named Badge.
                            m_excitementBadge.transform.position = starGoal.transform.position;

                            // Each badge is paused right after PlayAnim with a different second
                            // argument (2 here, 3 for appeal, 4 for satisfaction), so the three
                            // clones look different.
                            m_excitementBadge.PlayAnim(0, 2);
                            m_excitementBadge.PauseAnim();

                            // Punch over 1 s; then, after a 1 s delay, the badge moves in world
                            // space to (0, 0, -500) and grows to 4x on x and y within 0.25 s.
                            // AddStar later scales it back to 1.
                            iTween.PunchScale(m_excitementBadge.gameObject,
                                iTween.Hash("x", 1.0f,
                                            "y", 1.0f,
                                            "z", 1.0f,
                                            "time", 1.0f,
                                            "easetype", iTween.EaseType.easeInOutCubic));
                            iTween.MoveTo(m_excitementBadge.gameObject,
                                          iTween.Hash("delay", 1.0f,
                                                      "x", 0.0f,
                                                      "y", 0.0f,
                                                      "z", -500.0f,
                                                      "time", 0.25f,
                                                      "easetype", iTween.EaseType.easeInOutCubic));
                            iTween.ScaleTo(m_excitementBadge.gameObject,
                                           iTween.Hash("delay", 1.0f,
                                                       "x", 4.0f,
                                                       "y", 4.0f,
                                                       "z", 1.0f,
                                                       "time", 0.25f,
                                                       "easetype", iTween.EaseType.easeInOutCubic));

                            // The build sound plays half a second into the punch.
                            AudioManager.Instance.PlayDelayed(gameModeWorldMap.m_badgeBuildAudioClip, gameModeWorldMap.transform, 0.5f);

                            // Only the excitement badge gets a particle effect here; it is
                            // parented to the badge so it follows the moves, and drawn 50 steps
                            // above the badge's own queue.
                            ParticleSystemManager.Instance.StartSystem(gameModeWorldMap.m_rankUpStarAddEffect,
                                                                       m_excitementBadge.transform.position,
                                                                       Quaternion.identity,
                                                                       m_excitementBadge.transform,
                                                                       1.0f,
                                                                       2.0f,
                                                                       badgeQueue.GetRenderQueueValue() + 50);
                        }
                    }

                    //Appeal Progress Bar
                    m_drainAppealDelay -= Time.deltaTime;
                    // Same steps as the excitement bar, starting 0.5 s later.
                    if (m_drainAppealDelay <= 0.0f)
                    {
                        if (m_appealLoopAudioSource == null &&
                            m_appealTimer > 0.0f)
                        {
                            m_appealLoopAudioSource = AudioManager.Instance.PlayLooping(gameModeWorldMap.m_barDrainLoopAudioClip, gameModeWorldMap.transform, 0.5f, 1.0f);
                        }

                        m_drainAppealDelay = 0.0f;
                        m_appealTimer -= Time.deltaTime;
                        float appeal = Mathf.Clamp01(m_appealTimer / 2.0f);
                        worldMapRoot.m_worldMapInterfaceScreen.m_worldMapLogBook.m_appealProgressBar.SetValue(appeal, 0, true);

                        if (m_appealLoopAudioSource != null)
                        {
                            m_appealLoopAudioSource.pitch = 0.5f + (appeal * 0.75f);
                        }

                        if (m_appealBadge == null &&
                            m_appealTimer <= 0.0f)
                        {
                            if (m_appealLoopAudioSource != null)
                            {
                                m_appealLoopAudioSource.Stop();
                                Object.Destroy(m_appealLoopAudioSource.gameObject);
                                m_appealLoopAudioSource = null;
                            }

                            AudioManager.Instance.Play(gameModeWorldMap.m_badgeSpawnAudioClip, gameModeWorldMap.transform);

                            GameObject badge = (GameObject)Object.Instantiate(m_destinationStar.gameObject);
                            m_appealBadge = badge.GetComponent<PackedSprite>();
                            m_appealBadge.transform.parent = m_destinationStar.transform.parent;
                            RenderQueue badgeQueue = m_appealBadge.gameObject.GetComponent<RenderQueue>();
                            badgeQueue.m_renderOffset += 11;
                            badgeQueue.SetMaterialRenderQueueOrder();

                            GameObject starGoal = worldMapRoot.m_worldMapInterfaceScreen.m_worldMapLogBook.m_appealProgressBar.transform.FindChild("Badge").gameObject;
                            // Unlike the other two, the appeal badge starts 20 units higher in y
                            // than its bar's Badge child.
                            m_appealBadge.transform.position = starGoal.transform.position + new Vector3(0.0f, 20.0f, 0.0f);

                            m_appealBadge.PlayAnim(0, 3);
                            m_appealBadge.PauseAnim();

                            iTween.PunchScale(m_appealBadge.gameObject,
                                iTween.Hash("x", 1.0f,
                                            "y", 1.0f,
                                            "z", 1.0f,
                                            "time", 1.0f,
                                            "easetype", iTween.EaseType.easeInOutCubic));
                            iTween.MoveTo(m_appealBadge.gameObject,
                                          iTween.Hash("delay", 1.0f,
                                                      "x", 0.0f,
                                                      "y", 0.0f,
                                                      "z", -500.0f,
                                                      "time", 0.25f,
                                                      "easetype", iTween.EaseType.easeInOutCubic));
                            iTween.ScaleTo(m_appealBadge.gameObject,
                                           iTween.Hash("delay", 1.0f,
                                                       "x", 4.0f,
                                                       "y", 4.0f,
                                                       "z", 1.0f,
                                                       "time", 0.25f,
                                                       "easetype", iTween.EaseType.easeInOutCubic));

                            AudioManager.Instance.PlayDelayed(gameModeWorldMap.m_badgeBuildAudioClip, gameModeWorldMap.transform, 0.5f);
                        }
                    }

                    //Satisfaction Progress Bar
                    m_drainSatisfactionDelay -= Time.deltaTime;
                    // Starts last, 1.5 s in, and is the only bar block that also checks the stage
                    // timer.
                    if (m_drainSatisfactionDelay <= 0.0f)
                    {
                        if (m_satisfactionLoopAudioSource == null &&
                            m_satisfactionTimer > 0.0f)
                        {
                            m_satisfactionLoopAudioSource = AudioManager.Instance.PlayLooping(gameModeWorldMap.m_barDrainLoopAudioClip, gameModeWorldMap.transform, 0.5f, 1.0f);
                        }

                        m_drainSatisfactionDelay = 0.0f;
                        m_satisfactionTimer -= Time.deltaTime;
                        float satisfaction = Mathf.Clamp01(m_satisfactionTimer / 2.0f);
                        worldMapRoot.m_worldMapInterfaceScreen.m_worldMapLogBook.m_satisfactionProgressBar.SetValue(satisfaction, 0, true);

                        if (m_satisfactionLoopAudioSource != null)
                        {
                            m_satisfactionLoopAudioSource.pitch = 0.5f + (satisfaction * 0.75f);
                        }

                        if (m_satisfactionBadge == null &&
                            m_satisfactionTimer <= 0.0f)
                        {
                            if (m_satisfactionLoopAudioSource != null)
                            {
                                m_satisfactionLoopAudioSource.Stop();
                                Object.Destroy(m_satisfactionLoopAudioSource.gameObject);
                                m_satisfactionLoopAudioSource = null;
                            }

                            AudioManager.Instance.Play(gameModeWorldMap.m_badgeSpawnAudioClip, gameModeWorldMap.transform);

                            GameObject badge = (GameObject)Object.Instantiate(m_destinationStar.gameObject);
                            m_satisfactionBadge = badge.GetComponent<PackedSprite>();
                            m_satisfactionBadge.transform.parent = m_destinationStar.transform.parent;
                            RenderQueue badgeQueue = m_satisfactionBadge.gameObject.GetComponent<RenderQueue>();
                            badgeQueue.m_renderOffset += 12;
                            badgeQueue.SetMaterialRenderQueueOrder();

                            GameObject starGoal = worldMapRoot.m_worldMapInterfaceScreen.m_worldMapLogBook.m_satisfactionProgressBar.transform.FindChild("Badge").gameObject;
                            m_satisfactionBadge.transform.position = starGoal.transform.position;

                            m_satisfactionBadge.PlayAnim(0, 4);
                            m_satisfactionBadge.PauseAnim();

                            iTween.PunchScale(m_satisfactionBadge.gameObject,
                                iTween.Hash("x", 1.0f,
                                            "y", 1.0f,
                                            "z", 1.0f,
                                            "time", 1.0f,
                                            "easetype", iTween.EaseType.easeInOutCubic));
                            iTween.MoveTo(m_satisfactionBadge.gameObject,
                                          iTween.Hash("delay", 1.0f,
                                                      "x", 0.0f,
                                                      "y", 0.0f,
                                                      "z", -500.0f,
                                                      "time", 0.25f,
                                                      "easetype", iTween.EaseType.easeInOutCubic));
                            iTween.ScaleTo(m_satisfactionBadge.gameObject,
                                           iTween.Hash("delay", 1.0f,
                                                       "x", 4.0f,
                                                       "y", 4.0f,
                                                       "z", 1.0f,
                                                       "time", 0.25f,
                                                       "easetype", iTween.EaseType.easeInOutCubic));

                            AudioManager.Instance.PlayDelayed(gameModeWorldMap.m_badgeBuildAudioClip, gameModeWorldMap.transform, 0.5f);
                        }

                        // Checked after all three badge checks in the same frame, so even one very
                        // long frame spawns every badge before AddStar starts. It sits inside the
                        // satisfaction block, reached only after the 1.5 s delay, which the 5 s
                        // timer outlasts anyway.
                        if (m_timer <= 0.0f)
                        {
                            StartRankUpState(RankUpState.AddStar);
                        }
                    }
                }
                break;
            case RankUpState.AddStar:
                {
                    // Waits the 3 s set by AddStar for the star animation.
                    if (m_timer <= 0.0f)
                    {
                        StartRankUpState(RankUpState.ShowButtons);
                    }
                }
                break;
            case RankUpState.ShowButtons:
                {
                    // Waits the 2 s set by ShowButtons before committing the rank.
                    if (m_timer <= 0.0f)
                    {
                        StartRankUpState(RankUpState.Finished);
                    }
                }
                break;
        }
    }
}
