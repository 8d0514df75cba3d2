/*
 * A passport-photo mini-game run as a sub-state machine inside the base Action state. Showing it
 * places a pooled customer portrait and, when the customer has one, a pooled photograph parented
 * to the camera. It then picks a random sweet-spot focus and a start focus at least 0.2 away, and
 * begins with a curtain swipe gesture. Finishing the gesture tweens the curtain in; that tween's
 * oncomplete calls StartPassportState by name to slide the camera up, whose own tween then enters
 * FocusCamera. Dragging the focus button scrolls the grip texture and changes focus, Update moves
 * the arrow and picks a blur frame, and confirm yields Like within 0.05 of the sweet spot,
 * otherwise Dislike. WindowClosed returns the photograph and flash effect to the pool.
 */
using System;
using UnityEngine;

[Serializable]
public class MicroGamePassport : MicroGame
{
	public GestureControl m_curtainGesture;
	public PackedSprite m_camera;
	public PackedSprite m_curtain;
	public Vector3 m_portraitPosition;
	public UIButton m_cameraFocusButton;
	public Material m_cameraGripMaterial;
	public PackedSprite m_cameraFocusGrip;
	public PackedSprite m_cameraFocusArrow;
	public PackedSprite m_cameraFocusSweetSpot;
	public PackedSprite m_cameraFrameBackground;
	/// <summary>
	/// Height in local units of the focus slider; focus fractions 0..1 map across it, centred on
	/// the slider's origin.
	/// </summary>
	public float m_cameraFocusSliderSize = 220.0f;
	public AudioClip m_cameraFlashAudioclip;
	public AudioClip m_focusClickAudioClip;
	public AudioClip m_curtainAudioClip;
	public GameObject m_cameraFlashEffectPrefab;

	private MicroGamePassport.PassportState m_passportState;

	private Vector3 m_curtainPosition;
	private Vector3 m_cameraPosition;

	public Vector3 m_photoPortraitPosition = new Vector3(-50.0f, -134.0f, 0.0f);
	protected MicroGamePhotographPortrait m_photographPortrait;

	/// <summary>
	/// Set by a PRESS on the focus button during Action and cleared in Update once mouse button 0
	/// is released.
	/// </summary>
	private bool m_draggingCameraFocus;
	/// <summary>
	/// Mouse position, texture offset and focus at the PRESS; Update measures each frame's drag
	/// from these rather than accumulating deltas.
	/// </summary>
	private Vector3 m_draggingCameraFocusStartMousePosition;
	/// <summary>
	/// Vertical mouse travel in pixels; it is scaled by 0.015 only when written to the grip
	/// material as a UV offset.
	/// </summary>
	private Vector3 m_focusTextureOffset;
	private Vector3 m_startFocusTextureOffset;
	/// <summary>
	/// Target focus, drawn from 0.05..0.95 so the sweet-spot marker sits inside the slider.
	/// </summary>
	private float m_sweetSpotFocus;
	private float m_currentFocus;
	private float m_startDraggingFocus;
	private Vector3 m_cameraFocusArrowPosition;
	/// <summary>
	/// Blur frame currently shown on the photograph; -1 forces the next UpdatePortraitFocus to set
	/// one.
	/// </summary>
	private int m_photoPortraitFrame;
	private float m_lastFocusClick;

	private GameObject m_cameraFlashEffect;

	private string m_defaultHeaderString;

	public override void Awake()
	{
		base.Awake();

		m_defaultHeaderString = TextManager.Instance.GetText("STR_HEADER_PASSPORT_01");

		m_confirmButton.SetInputDelegate(ButtonInputDelegate);
		m_cameraFocusButton.SetInputDelegate(ButtonInputDelegate);

		m_curtainPosition = m_curtain.transform.localPosition;
		m_cameraPosition = m_camera.transform.localPosition;

		// The grip's material is swapped, but its previous render queue is carried over so draw
		// order does not change.
		int renderQueue = m_cameraFocusGrip.renderer.material.renderQueue;
		m_cameraFocusGrip.renderer.material = m_cameraGripMaterial;
		m_cameraFocusGrip.renderer.material.renderQueue = renderQueue;
		// Update scrolls the grip by changing this material's mainTextureOffset instead of moving
		// the sprite.
		m_cameraFocusGrip.SetUVs(new Rect(0.0f, 0.0f, 1.0f, 10.0f));

		m_cameraFocusArrowPosition = m_cameraFocusArrow.transform.localPosition;
	}

	public override void OnDestroy()
	{
		base.OnDestroy();

		m_curtainGesture = null;
		m_camera = null;
		m_curtain = null;
		m_cameraFocusButton = null;
		m_cameraGripMaterial = null;
		m_cameraFocusGrip = null;
		m_cameraFocusArrow = null;
		m_cameraFocusSweetSpot = null;
		m_cameraFrameBackground = null;
		m_cameraFlashAudioclip = null;
		m_focusClickAudioClip = null;
		m_curtainAudioClip = null;
		m_cameraFlashEffectPrefab = null;

		m_photographPortrait = null;
		m_cameraFlashEffect = null;

		m_defaultHeaderString = null;
	}

	public override void ShowMicroGame(Station station, Customer customer)
	{
		base.ShowMicroGame(station, customer);

		// always start off with confirm button hiden
		m_confirmButton.gameObject.SetActiveRecursively(false);

		// create the portrait
		GameObject portraitGo = ObjectPoolManager.Instance.CreatePooled(customer.m_microGamePortraitPrefab);
		m_portrait = portraitGo.GetComponent<MicroGamePortrait>();
		m_portrait.transform.parent = transform;
		m_portrait.transform.localScale = Vector3.one;
		m_portrait.transform.localPosition = m_portraitPosition;
		m_portrait.SetExpression(Customer.EmotionType.Neutral);

		m_photographPortrait = null;
		if (customer.m_microGamePhotographPortraitPrefab != null)
		{
			GameObject photographPortraitGo = ObjectPoolManager.Instance.CreatePooled(customer.m_microGamePhotographPortraitPrefab);
			m_photographPortrait = photographPortraitGo.GetComponent<MicroGamePhotographPortrait>();
			RenderQueue renderQueue = m_photographPortrait.GetComponentInChildren<RenderQueue>();
			if (renderQueue != null)
			{
				// The photograph's render offset is forced to 9 and reapplied only when it
				// differs.
				if (renderQueue.m_renderOffset != 9)
				{
					renderQueue.m_renderOffset = 9;
					renderQueue.SetMaterialRenderQueueOrder();
				}
			}
		}
		if (m_photographPortrait != null)
		{
			// Parenting to the camera makes the photograph follow the camera's slide-in and share
			// its visibility.
			m_photographPortrait.transform.parent = m_camera.transform;
			m_photographPortrait.transform.localScale = Vector3.one;
			m_photographPortrait.transform.localPosition = m_photoPortraitPosition;
		}

		m_draggingCameraFocus = false;
		m_focusTextureOffset = Vector3.zero;
		m_cameraFocusGrip.renderer.material.mainTextureOffset = m_focusTextureOffset;

		// calculate focus stuff
		m_sweetSpotFocus = UnityEngine.Random.Range(0.05f, 0.95f);
		Vector3 cameraSweetSpotLocalPosition = m_cameraFocusSweetSpot.transform.localPosition;
		// Maps a fraction f to y = size/2 - size*f, so 0 is the top and 1 the bottom; with size
		// 220 and f = 0.25, y = 55.
		cameraSweetSpotLocalPosition.y = -(-(m_cameraFocusSliderSize / 2.0f) + (m_cameraFocusSliderSize * m_sweetSpotFocus));
		m_cameraFocusSweetSpot.transform.localPosition = cameraSweetSpotLocalPosition;

		// Redraws until the start focus is more than 0.2 from the sweet spot, so the photo never
		// opens near focus; the 0.9-wide range always leaves room.
		do
		{
			m_currentFocus = UnityEngine.Random.Range(0.05f, 0.95f);
		} while (Mathf.Abs(m_currentFocus - m_sweetSpotFocus) <= 0.2f);

		m_cameraFocusArrowPosition.y = -(-(m_cameraFocusSliderSize / 2.0f) + (m_cameraFocusSliderSize * m_currentFocus));
		m_cameraFocusArrow.transform.localPosition = m_cameraFocusArrowPosition;

		m_photoPortraitFrame = -1;

		// Baseline for the click sound, which plays after every 0.05 of focus change.
		m_lastFocusClick = m_currentFocus;

		StartPassportState(PassportState.SlideCurtainGesture);

		m_headerLabel.Text = m_defaultHeaderString;
	}

	private void ButtonInputDelegate(ref POINTER_INFO pointerInfo)
	{
		if (pointerInfo.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			UIButton buttonPressed = (UIButton)pointerInfo.targetObj;
			if (buttonPressed == m_confirmButton)
			{
				ConfirmButtonPressed();
			}
		}
		else if (pointerInfo.evt == POINTER_INFO.INPUT_EVENT.PRESS)
		{
			UIButton buttonPressed = (UIButton)pointerInfo.targetObj;
			// A press starts a drag only in Action and records the start values that Update
			// offsets from.
			if (buttonPressed == m_cameraFocusButton && m_state == State.Action)
			{
				m_draggingCameraFocus = true;
				m_draggingCameraFocusStartMousePosition = Input.mousePosition;
				m_startFocusTextureOffset = m_focusTextureOffset;
				m_startDraggingFocus = m_currentFocus;
			}
		}
	}

	public void ConfirmButtonPressed()
	{
		AudioManager.Instance.Play(m_cameraFlashAudioclip, transform);

		// The flash is stopped after 0.1 s, but the reference is kept so WindowClosed can return
		// it to the pool.
		m_cameraFlashEffect = ParticleSystemManager.Instance.StartSystem(m_cameraFlashEffectPrefab, m_cameraFrameBackground.transform.position, Quaternion.identity, transform);
		if (m_cameraFlashEffect != null)
		{
		    ParticleSystemManager.Instance.StopSystem(m_cameraFlashEffect, 0.1f);
		}

		m_confirmButton.gameObject.SetActiveRecursively(false);

		StartPassportState(MicroGamePassport.PassportState.HideCamera);

		// Uses the same 0.05 tolerance as blur frame 0, so a Like is exactly the sharpest photo.
		if (Mathf.Abs(m_sweetSpotFocus - m_currentFocus) <= 0.05f)
		{
			m_finalResult = Customer.EmotionType.Like;
			m_headerLabel.Text = TextManager.Instance.GetText("STR_HEADER_PASSPORT_GOOD");
		}
		else
		{
			m_finalResult = Customer.EmotionType.Dislike;
			m_headerLabel.Text = TextManager.Instance.GetText("STR_HEADER_PASSPORT_BAD");
		}

		m_portrait.SetExpression(m_finalResult);

		CloseMicroGame();

		StartMicroGameEffect(m_finalResult);
	}

	public override void CloseWindow()
	{
		// The camera is hidden here because the HideCamera state does nothing itself.
		base.CloseWindow();

		m_camera.gameObject.SetActiveRecursively(false);
	}

	public override void Update()
	{
		base.Update();

		switch (m_state)
		{
			case State.Action:
				if (m_draggingCameraFocus)
				{
					m_focusTextureOffset = m_startFocusTextureOffset;

					// Moving the mouse down (screen y falling) raises both the texture offset and
					// the focus.
					m_focusTextureOffset.y = m_focusTextureOffset.y + (m_draggingCameraFocusStartMousePosition.y - Input.mousePosition.y);

					Vector3 uvOffset = m_focusTextureOffset;
					uvOffset.y = uvOffset.y * 0.015f;

					m_cameraFocusGrip.renderer.material.mainTextureOffset = uvOffset;

					// Focus changes by 0.0035 per pixel of travel, then is clamped; 100 pixels
					// down from a start of 0.4 gives 0.75.
					m_currentFocus = m_startDraggingFocus + ((m_draggingCameraFocusStartMousePosition.y - Input.mousePosition.y) * 0.0035f);
					m_currentFocus = Mathf.Clamp01(m_currentFocus);

					if (Mathf.Abs(m_currentFocus - m_lastFocusClick) > 0.05f)
					{
						m_lastFocusClick = m_currentFocus;
						AudioManager.Instance.Play(m_focusClickAudioClip, transform);
					}

					// Confirm appears once the grip has moved from where this drag began, and
					// stays visible after that.
					if (m_focusTextureOffset != m_startFocusTextureOffset && m_confirmButton.gameObject.active == false)
					{
						m_confirmButton.gameObject.SetActiveRecursively(true);
					}

					// Release is checked after this frame's drag is applied, so the final mouse
					// position still counts.
					if (Input.GetMouseButton(0) == false)
					{
						m_draggingCameraFocus = false;
					}
				}

				// The arrow is placed every Action frame with the same mapping as the sweet spot,
				// so the two markers can be compared directly.
				m_cameraFocusArrowPosition.y = -(-(m_cameraFocusSliderSize / 2.0f) + (m_cameraFocusSliderSize * m_currentFocus));
				m_cameraFocusArrow.transform.localPosition = m_cameraFocusArrowPosition;

				UpdatePortraitFocus();

				switch (m_passportState)
				{
					case PassportState.SlideCurtainGesture:
					{
						if (m_curtainGesture.IsComplete == true)
						{
							StartPassportState(PassportState.ShowCurtain);
						}
						break;
					}
				}

				break;
		}
	}

	/// <summary>
	/// Also invoked by iTween through the oncomplete string "StartPassportState" with one
	/// PassportState argument, so renaming it or changing its parameters breaks the
	/// curtain-to-camera-to-focus chain.
	/// </summary>
	private void StartPassportState(PassportState passportState)
	{
		m_passportState = passportState;

		switch (passportState)
		{
			case PassportState.SlideCurtainGesture:
			{
				// The camera stays hidden until ShowCamera; the curtain is parked 380 units left,
				// ready to tween in.
				m_camera.gameObject.SetActiveRecursively(false);
				m_curtainGesture.gameObject.SetActiveRecursively(false);

				m_curtain.gameObject.transform.localPosition = m_curtainPosition + new Vector3(-380.0f, 0.0f, 0.0f);
				m_curtainGesture.Restart();
				m_curtainGesture.FadeIn();
				break;
			}
			case PassportState.ShowCurtain:
			{
				m_curtainGesture.FadeOut();
				AudioManager.Instance.Play(m_curtainAudioClip, transform);
				iTween.MoveTo(m_curtain.gameObject, iTween.Hash(
					"x", m_curtainPosition.x,
					"y", m_curtainPosition.y,
					"z", m_curtainPosition.z,
					"time", 0.5f,
					"easetype", iTween.EaseType.spring,
					"islocal", true,
					"oncomplete", "StartPassportState",
					"oncompletetarget", gameObject,
					"oncompleteparams", PassportState.ShowCamera
				));
				break;
			}
			case PassportState.ShowCamera:
			{
				m_camera.gameObject.SetActiveRecursively(true);

				m_confirmButton.gameObject.SetActiveRecursively(false);

				// The camera starts 600 units below rest and springs up over 0.5 s.
				m_camera.gameObject.transform.localPosition = m_cameraPosition + new Vector3(0.0f, -600.0f, 0.0f);
				iTween.MoveTo(m_camera.gameObject, iTween.Hash(
					"x", m_cameraPosition.x,
					"y", m_cameraPosition.y,
					"z", m_cameraPosition.z,
					"time", 0.5f,
					"easetype", iTween.EaseType.spring,
					"islocal", true,
					"oncomplete", "StartPassportState",
					"oncompletetarget", gameObject,
					"oncompleteparams", PassportState.FocusCamera
				));
				break;
			}
			case PassportState.FocusCamera:
			{
				m_headerLabel.Text = TextManager.Instance.GetText("STR_HEADER_PASSPORT_02");
				break;
			}
			case PassportState.HideCamera:
			{
				break;
			}
		}
	}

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
			ObjectPoolManager.Instance.DestroyPooled(m_cameraFlashEffect.gameObject);
			m_cameraFlashEffect = null;
		}
	}

	/// <summary>
	/// Picks a blur frame from the distance d to the sweet spot: 0 when d &lt;= 0.05, otherwise 1 +
	/// floor((d - 0.05) / 0.1), capped at 4. For d = 0.27 this gives 1 + floor(2.2) = 3. The frame
	/// is replayed and paused only when it changes, so the photograph holds one still frame.
	/// </summary>
	private void UpdatePortraitFocus()
	{
		if (m_photographPortrait == null)
		{
			return;
		}

		float diffBetweenSweetSpotAndCurrent = Mathf.Abs(m_sweetSpotFocus - m_currentFocus);
		int frame = 0;

		if (diffBetweenSweetSpotAndCurrent <= 0.05f)
		{
			frame = 0;
		}
		else
		{
			diffBetweenSweetSpotAndCurrent -= 0.05f;
			frame = 1 + (int)(diffBetweenSweetSpotAndCurrent / 0.1f);
		}

		if (frame < 0)
		{
			frame = 0;
		}
		if (frame > 4)
		{
			frame = 4;
		}

		if (m_photoPortraitFrame != frame)
		{
			m_photoPortraitFrame = frame;
			m_photographPortrait.m_portrait1.PlayAnim(0, m_photoPortraitFrame);
			m_photographPortrait.m_portrait1.PauseAnim();
		}
	}

	/// <summary>
	/// Steps of the passport sequence, kept in m_passportState while the base state is Action.
	/// </summary>
	private enum PassportState
	{
		SlideCurtainGesture,	// slide the curtain across
		ShowCurtain,			// show the curtain
		ShowCamera,				// slide the camera up
		FocusCamera,			// focus the camera
		HideCamera,
	}
}
