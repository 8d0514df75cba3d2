/*
 * Runs a camera-focus minigame in which the player drags a grip up or down to move a focus value
 * between 0 and 1 toward a randomly placed sweet spot. The confirm button shows only while focus
 * is within 0.05 of that spot. ShowMicroGame resets each round and places the sweet-spot marker
 * and the arrow. One shared input delegate starts a drag on a press of the focus button and takes
 * the photo on a tap of confirm. Update applies the drag, moves the arrow, toggles confirm and
 * picks a focus frame for the customer's portrait. WindowClosed returns the pooled portrait and
 * flash effect.
 */
using System;
using System.Xml.Serialization;

[Serializable]
public class MicroGamePhotograph : MicroGame
{
    /// <summary>
    /// Length of the focus track in local units; focus f maps to y = size/2 - size*f, so with 220
    /// focus 0 sits at y 110, 0.5 at 0 and 1 at -110.
    /// </summary>
    public float m_cameraFocusSliderSize = 220.0f;
    public UIButton m_cameraFocusButton;
    public UnityEngine.Material m_cameraGripMaterial;
    public PackedSprite m_cameraFocusGrip;
    public PackedSprite m_cameraFocusArrow;
    public PackedSprite m_cameraFocusSweetSpot;
    public PackedSprite m_cameraFrameBackground;
    public UnityEngine.AudioClip m_cameraFlashAudioclip;
    public UnityEngine.AudioClip m_focusClickAudioClip;
    public UnityEngine.GameObject m_cameraFlashEffectPrefab;
    /// <summary>
    /// Local position given to the pooled portrait once it is parented under this object.
    /// </summary>
    public UnityEngine.Vector3 m_photoPortraitPosition = new UnityEngine.Vector3(-50.0f, -134.0f, 0.0f);

    /// <summary>
    /// Null when the customer has no portrait prefab; UpdatePortraitFocus does nothing while it is
    /// null.
    /// </summary>
    protected MicroGamePhotographPortrait m_photographPortrait = null;

    /// <summary>
    /// Set by a press on the focus button and cleared in Update once the left mouse button is no
    /// longer held.
    /// </summary>
    private bool m_draggingCameraFocus;
    /// <summary>
    /// Mouse position, texture offset and focus captured at drag start; Update applies the whole
    /// drag as one delta from these rather than adding per-frame steps.
    /// </summary>
    private UnityEngine.Vector3 m_draggingCameraFocusStartMousePosition;
    private UnityEngine.Vector3 m_focusTextureOffset;
    private UnityEngine.Vector3 m_startFocusTextureOffset;
    /// <summary>
    /// Target focus, drawn in 0.05..0.95 each round.
    /// </summary>
    private float m_sweetSpotFocus;
    private float m_currentFocus;
    private float m_startDraggingFocus;
    private UnityEngine.Vector3 m_cameraFocusArrowPosition;
    /// <summary>
    /// Last portrait frame shown; -1 makes the first UpdatePortraitFocus of a round always set a
    /// frame.
    /// </summary>
    private int m_portraitFrame;
    /// <summary>
    /// Focus at the last click sound; another click plays once focus moves more than 0.05 away from
    /// it.
    /// </summary>
    private float m_lastFocusClick;
    private UnityEngine.GameObject m_cameraFlashEffect = null;
    /// <summary>
    /// Awake zeroes it and ShowMicroGame does not, so it accumulates over every round this instance
    /// plays.
    /// </summary>
    private int m_numPhotosTaken;

    public override void Awake()
    {
        base.Awake();

        ProfileManager.PlayerProfile currentPlayerProfile = ProfileManager.Instance.CurrentPlayerProfile;

        // The tutorial runs in the career tutorial mode, or until the profile records this
        // minigame's tutorial as seen.
        if ((Game.GameModeType == Global.GameModeType.CareerTutorial) || (currentPlayerProfile.GetHasSeenTutorial(Global.TutorialType.MicroGamePhotograph) == false))
        {
            m_tutorialActive = true;
        }

        m_numPhotosTaken = 0;
        m_cameraFlashEffect = null;

        // Both buttons share one delegate, which tells them apart by the event's target object.
        m_confirmButton.SetInputDelegate(ButtonInputDelegate);

        m_cameraFocusButton.SetInputDelegate(ButtonInputDelegate);

        // Assigning the grip material replaces the renderer's material, so the old render queue is
        // saved and put back on the new one to keep the grip's draw order.
        int rqCache = m_cameraFocusGrip.renderer.material.renderQueue;
        m_cameraFocusGrip.renderer.material = m_cameraGripMaterial;
        m_cameraFocusGrip.renderer.material.renderQueue = rqCache;
        
        // The grip gets a UV rect ten units tall; Update scrolls this material's texture offset
        // vertically while dragging.
        m_cameraFocusGrip.SetUVs(new UnityEngine.Rect(0.0f, 0.0f, 1.0f, 10.0f));

        // Only the y of this cached position is changed later, so x and z stay as authored.
        m_cameraFocusArrowPosition = m_cameraFocusArrow.transform.localPosition;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        m_cameraFocusButton = null;
        m_cameraGripMaterial = null;
        m_cameraFocusGrip = null;
        m_cameraFocusArrow = null;
        m_cameraFocusSweetSpot = null;
        m_cameraFrameBackground = null;
        m_cameraFlashAudioclip = null;
        m_focusClickAudioClip = null;
        m_cameraFlashEffectPrefab = null;

        m_photographPortrait = null;
        m_cameraFlashEffect = null;
    }

    public override void ShowMicroGame(Station station, Customer customer)
    {
        base.ShowMicroGame(station, customer);
        // Cleared first so that a customer without a portrait prefab leaves the field null.
        m_photographPortrait = null;

        if (customer.m_microGamePhotographPortraitPrefab != null)
        {
            m_photographPortrait = ObjectPoolManager.Instance.CreatePooled(customer.m_microGamePhotographPortraitPrefab).GetComponent<MicroGamePhotographPortrait>();
        }

        if (m_photographPortrait != null)
        {
            m_photographPortrait.transform.parent = this.transform;
            m_photographPortrait.transform.localScale = UnityEngine.Vector3.one;
            m_photographPortrait.transform.localPosition = m_photoPortraitPosition;
        }

        // The cast throws unless the current game mode is a GameModeDestinationSightSeeing; its
        // frame number picks the still frame held on the camera background.
        GameModeDestinationSightSeeing gameMode = (GameModeDestinationSightSeeing)ScreenManager.Instance.CurrentScreen.GameMode;
        m_cameraFrameBackground.PlayAnim(0, gameMode.m_cameraBackgroundFrameNumber);
        m_cameraFrameBackground.PauseAnim();

        m_draggingCameraFocus = false;

        // The grip texture offset restarts at zero each round.
        m_focusTextureOffset = UnityEngine.Vector3.zero;
		m_cameraFocusGrip.renderer.material.mainTextureOffset = m_focusTextureOffset;
        // With the default size, a sweet spot of 0.3 puts its marker at y = 110 - 220*0.3 = 44.
        m_sweetSpotFocus = UnityEngine.Random.Range(0.05f, 0.95f);
        UnityEngine.Vector3 sweetSpotPosition = m_cameraFocusSweetSpot.transform.localPosition;
        sweetSpotPosition.y = -(-(m_cameraFocusSliderSize / 2.0f) + m_cameraFocusSliderSize * m_sweetSpotFocus);
        m_cameraFocusSweetSpot.transform.localPosition = sweetSpotPosition;

        // Redraws the starting focus until it is more than 0.2 from the sweet spot, so a round
        // never starts in or near focus; for example, sweet spot 0.3 rejects any draw in 0.1..0.5.
        while (true)
        {
            m_currentFocus = UnityEngine.Random.Range(0.05f, 0.95f);

            if (UnityEngine.Mathf.Abs(m_currentFocus - m_sweetSpotFocus) > 0.2f)
            { break; }
        }

        m_cameraFocusArrowPosition.y = -(-(m_cameraFocusSliderSize / 2.0f) + m_cameraFocusSliderSize * m_currentFocus);
        m_cameraFocusArrow.transform.localPosition = m_cameraFocusArrowPosition;

        // Stays hidden until Update finds focus within 0.05 of the sweet spot.
        m_confirmButton.gameObject.SetActiveRecursively(false);

        m_portraitFrame = -1;

        // The click reference starts at the initial focus, so the first click needs a 0.05 move.
        m_lastFocusClick = m_currentFocus;
        
        if (m_tutorialActive)
        {
            ShowTutorialWindow(m_tutorialInfoPanels[0]);
        }
        else
        {
            m_tutorialRoot.gameObject.SetActiveRecursively(false);
        }

    }

    /// <summary>
    /// Both checks run for every event. A tap on confirm takes the photo. A press on the focus
    /// button while Running starts a drag and snapshots the mouse, texture offset and focus.
    /// </summary>
    private void ButtonInputDelegate(ref POINTER_INFO pointerInfo)
    {
        if (pointerInfo.evt == POINTER_INFO.INPUT_EVENT.TAP && pointerInfo.targetObj == m_confirmButton)
        {
            ConfirmButtonPressed();
        }

        if (pointerInfo.evt == POINTER_INFO.INPUT_EVENT.PRESS && pointerInfo.targetObj == m_cameraFocusButton && m_state == State.Running)
        {
            m_draggingCameraFocus = true;
            m_draggingCameraFocusStartMousePosition = UnityEngine.Input.mousePosition;
            m_startFocusTextureOffset = m_focusTextureOffset;
            m_startDraggingFocus = m_currentFocus;
        }
    }

	public override void Update ()
	{
        base.Update();

        // Dragging, the arrow, the confirm toggle and the portrait frame all update only while
        // Running.
        if (m_state == State.Running)
        {
            // Update the camera focus.
            if (m_draggingCameraFocus)
            {
                // Recomputed from drag-start values plus the total mouse travel; moving the mouse
                // down makes the y offset grow.
                m_focusTextureOffset = m_startFocusTextureOffset;
                m_focusTextureOffset.y += m_draggingCameraFocusStartMousePosition.y - UnityEngine.Input.mousePosition.y;

                UnityEngine.Vector3 t_focusTextureOffset = m_focusTextureOffset;
                // Only the scaled copy goes to the material, so the unscaled offset is what the
                // next drag starts from; 100 pixels of travel shift the texture by 1.5.
                t_focusTextureOffset.y *= 0.015f;

                m_cameraFocusGrip.renderer.material.mainTextureOffset = t_focusTextureOffset;

                // Focus changes by 0.0035 per pixel of downward travel: starting at 0.2, dragging
                // 100 pixels down gives 0.55, which moves the arrow down since y falls as focus
                // rises; Clamp01 bounds it.
                m_currentFocus = m_startDraggingFocus + (m_draggingCameraFocusStartMousePosition.y - UnityEngine.Input.mousePosition.y) * 0.0035f;
                m_currentFocus = UnityEngine.Mathf.Clamp01(m_currentFocus);

                // A click plays every time focus moves more than 0.05 from the last click point,
                // in either direction.
                if (UnityEngine.Mathf.Abs(m_currentFocus - m_lastFocusClick) > 0.05f)
                {
                    m_lastFocusClick = m_currentFocus;
                    AudioManager.Instance.Play(m_focusClickAudioClip, this.transform);
                }

                // Checked after this frame's movement is applied, so the last position before
                // release still counts.
                if (UnityEngine.Input.GetMouseButton(0) == false)
                {
                    m_draggingCameraFocus = false;
                }
            }

            m_cameraFocusArrowPosition.y = -(-(m_cameraFocusSliderSize / 2.0f) + m_cameraFocusSliderSize * m_currentFocus);
            m_cameraFocusArrow.transform.localPosition = m_cameraFocusArrowPosition;


            // Confirm is active within 0.05 of the sweet spot and hidden outside it; the active
            // checks avoid toggling it every frame.
            if (UnityEngine.Mathf.Abs(m_sweetSpotFocus - m_currentFocus) <= 0.05f)
            {
                if (!m_confirmButton.gameObject.active)
                {
                    m_confirmButton.gameObject.SetActiveRecursively(true);
                }
            }
            else
            {
                if (m_confirmButton.gameObject.active)
                {

                    m_confirmButton.gameObject.SetActiveRecursively(false);
                }
            }

            UpdatePortraitFocus();
        }
	}

    /// <summary>
    /// Reached from a confirm tap. Plays the flash sound and effect at the camera frame, counts the
    /// photo and finishes the tutorial before closing with a Like result.
    /// </summary>
    public void ConfirmButtonPressed()
    {
        AudioManager.Instance.Play(m_cameraFlashAudioclip, this.transform);
        m_cameraFlashEffect = ParticleSystemManager.Instance.StartSystem
            (
            m_cameraFlashEffectPrefab,
            m_cameraFrameBackground.transform.position,
            UnityEngine.Quaternion.identity,
            this.transform
            );

        // The handle is kept so WindowClosed can return it to the pool, while StopSystem is asked
        // to stop it after 0.1.
        if (m_cameraFlashEffect != null)
        {
            ParticleSystemManager.Instance.StopSystem(m_cameraFlashEffect, 0.1f);
        }

        m_numPhotosTaken++;

        // Needs Location1, the NiagaraFalls destination and at least 10 photos from this instance;
        // the unlocked check avoids a second unlock.
        if (Game.CurrentLocation == Global.LocationType.Location1 &&  Game.CurrentFlightDestination == Global.FlightDestinationType.NiagaraFalls &&
            m_numPhotosTaken >= 10 && !TrophyManager.Instance.IsTrophyUnlocked(TrophyManager.TrophyType.Trophy07_Location01_FocusFalls))
        {
            TrophyManager.Instance.UnlockTrophy(TrophyManager.TrophyType.Trophy07_Location01_FocusFalls);
        }

		m_confirmButton.gameObject.SetActiveRecursively( false );

		// Recording the tutorial as seen on the first photo makes later Awake calls skip it,
		// unless the game mode is the career tutorial.
		if (m_tutorialActive && m_tutorialRoot != null)
		{
			ProfileManager.PlayerProfile currentPlayerProfile = ProfileManager.Instance.CurrentPlayerProfile;
			currentPlayerProfile.SetHasSeenTutorial(Global.TutorialType.MicroGamePhotograph,true);

			m_tutorialRoot.gameObject.SetActiveRecursively(false);
			m_tutorialActive = false;
		}

        // Set the final result for the microgame.
        m_finalResult = Customer.EmotionType.Like;

        // Close the microgame.
        CloseMicroGame();
    }

    /// <summary>
    /// Returns the portrait and any flash effect to the pool and nulls both, so the next
    /// ShowMicroGame starts without them.
    /// </summary>
    public override void WindowClosed()
    {
        base.WindowClosed();

        if (m_photographPortrait != null)
        {
            ObjectPoolManager.Instance.DestroyPooled(m_photographPortrait.gameObject);
            m_photographPortrait = null;
        }

        if (m_cameraFlashEffect != null)
        {
			ObjectPoolManager.Instance.DestroyPooled( m_cameraFlashEffect.gameObject );
            m_cameraFlashEffect = null;
        }
    }

    /// <summary>
    /// Maps distance from the sweet spot to frames 0..4. Within 0.05 gives frame 0, then one frame
    /// for each further 0.1. For example, a difference of 0.25 gives 1 + (int)(0.2/0.1) = 3.
    /// </summary>
    private void UpdatePortraitFocus()
    {
        if (m_photographPortrait == null)
        {
            return;
        }

        float difference = UnityEngine.Mathf.Abs(m_sweetSpotFocus - m_currentFocus);
        int portraitFrame = 0;

        if (difference <= 0.05f)
        {
            portraitFrame = 0;
        }
        else
        {
            difference -= 0.05f;
            portraitFrame = 1 + (int)(difference / 0.1f);
        }

        if (portraitFrame < 0)
        {
            portraitFrame = 0;
        }

        // Larger differences all show frame 4.
        if (portraitFrame > 4)
        {
            portraitFrame = 4;
        }

        // The sprite is replayed only when the frame changes.
        if (m_portraitFrame != portraitFrame)
        {
            m_portraitFrame = portraitFrame;
            m_photographPortrait.m_portrait1.PlayAnim(0, m_portraitFrame);
            m_photographPortrait.m_portrait1.PauseAnim();
        }
    }
} // MicroGamePhotograph
