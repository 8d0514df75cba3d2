/*
 * Slides a single trophy-unlock banner in, holds it for m_notifierTime seconds, then slides it out
 * and deactivates it. ShowWindow refuses to start unless the state is Closed. States advance from
 * Opening to Open to Closing to Closed. The tweens call SetNotifierState by name when they finish,
 * and Update moves Open to Closing when the timer runs out.
 */
using UnityEngine;

[System.Serializable]
public class TrophyUnlockNotifier : Window
{
	public enum NotifierState
	{
		None = -1,
		Opening,
		Open,
		Closing,
		Closed,
	}
	
	public AudioClip m_unlockAudioClip;

	public PackedSprite m_iconSprite;
	public BMTextMesh m_titleLabel;
	public BMTextMesh m_descriptionLabel;
	
	public float m_notifierTime = 5.0f;
	
	private Vector3 m_offScreenPosition;
	private Vector3 m_onScreenPosition;
	
	private NotifierState m_notifierState;
	
	private float m_timer;
	
	public override void Awake()
	{
		base.Awake();

		// The position set in the editor is the shown position; the hidden one is 200 units higher
		// in local y.
		m_onScreenPosition = transform.localPosition;
		m_offScreenPosition = m_onScreenPosition + new Vector3(0.0f, 200.0f, 0.0f);
		
		// Starting from None makes the Closed transition run instead of being skipped as a repeat,
		// so the banner begins hidden and inactive.
		m_notifierState = NotifierState.None;
		SetNotifierState(NotifierState.Closed);
	}
	
	public override void OnDestroy()
	{
		base.OnDestroy();
		
		m_unlockAudioClip = null;

		m_iconSprite = null;
		m_titleLabel = null;
		m_descriptionLabel = null;
	}

	public void ShowWindow(TrophyManager.TrophyType trophyType)
	{
		if (m_notifierState != NotifierState.Closed)
		{
			return;
		}
		
		base.ShowWindow(false);
		
		// Set the texts and the icon.
		m_titleLabel.Text = TextManager.Instance.GetText(TrophyManager.Instance.m_trophyInfo[(int)trophyType].m_titleString);
		m_descriptionLabel.Text = TextManager.Instance.GetText(TrophyManager.Instance.m_trophyInfo[(int)trophyType].m_descriptionString);
		m_iconSprite.PlayAnim(0, (int)trophyType + 1);
		m_iconSprite.PauseAnim();
		
		AudioManager.Instance.Play(m_unlockAudioClip, transform);
		
		SetNotifierState(NotifierState.Opening);
	}
	
	public void Update()
	{
		switch (m_notifierState)
		{
			case NotifierState.Open:
				
				// Counts down by Game.RealDeltaTime; with the default 5 s, the banner stays fully
				// shown for 5 s after it arrives.
				m_timer -= Game.RealDeltaTime;
				if (m_timer <= 0.0f)
				{
					SetNotifierState(NotifierState.Closing);
					return;
				}
				break;
		}
	}
	
	public void SetNotifierState(NotifierState notifierState)
	{
		// A request for the current state is ignored, so re-entering a state does not restart its
		// tween or timer.
		if (m_notifierState == notifierState)
		{
			return;
		}
		
		m_notifierState = notifierState;
		
		switch (m_notifierState)
		{
			case NotifierState.Open:
				m_timer = m_notifierTime;
				break;
				
			case NotifierState.Opening:
				// Half-second tween that ignores time scale; when it completes, it sends
				// SetNotifierState to this object with Open, or Closed for the closing tween.
				iTween.MoveTo(gameObject, iTween.Hash( "x", m_onScreenPosition.x, "y", m_onScreenPosition.y, "z", m_onScreenPosition.z, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeOutCubic, "ignoretimescale", true, "oncomplete", "SetNotifierState", "oncompletetarget", gameObject, "oncompleteparams", NotifierState.Open));
				break;
				
			case NotifierState.Closing:
				iTween.MoveTo(gameObject, iTween.Hash( "x", m_offScreenPosition.x, "y", m_offScreenPosition.y, "z", m_offScreenPosition.z, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeOutCubic, "ignoretimescale", true, "oncomplete", "SetNotifierState", "oncompletetarget", gameObject, "oncompleteparams", NotifierState.Closed));
				break;
				
			case NotifierState.Closed:
				transform.localPosition = m_offScreenPosition;
				gameObject.SetActiveRecursively(false);
				break;
		}
	}
}
