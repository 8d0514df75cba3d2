using UnityEngine;
using System.Collections;

public class AudioManager : Base
{
	private static AudioManager m_instance = null;
	public static AudioManager Instance
	{
		get
		{
			// Uses an existing instance in the scene first and creates one only when none is
			// found.
			if (m_instance == null)
			{
				m_instance = FindObjectOfType(typeof(AudioManager)) as AudioManager;

				if (m_instance == null)
				{
					GameObject gameObject = new GameObject("AudioManager");
					m_instance = gameObject.AddComponent<AudioManager>();
				}
			}

			return m_instance;
		}
	}

	public AudioClip m_defaultButtonAudioClip;
	private AudioSource m_currentMusicTrack;
	private bool m_isPaused;
	private float m_musicVolume = 1f;
	private float m_soundEffectVolume = 1f;

	private void OnApplicationQuit()
	{
		// Cleared on quit so the getter does not hand out an instance that is being torn down.
		m_instance = null;
	}

	public override void Awake()
	{
		base.Awake();

		m_musicVolume = 1f;
		m_soundEffectVolume = 1f;
		m_isPaused = false;

		DontDestroyOnLoad(gameObject);
	}

	public override void OnDestroy()
	{
		base.OnDestroy();

		m_currentMusicTrack = null;
	}

	public void Pause()
	{
		if (!m_isPaused)
		{
			m_isPaused = true;
			// AudioListener.pause stops every source at once; the flag keeps repeated calls from
			// doing the work twice.
			AudioListener.pause = true;
		}
	}

	public void Resume()
	{
		if (m_isPaused)
		{
			m_isPaused = false;
			AudioListener.pause = false;
		}
	}

	public AudioSource Play(AudioClip clip, Transform emitter)
	{
		return Play(clip, emitter, 1f, 1f);
	}

	public AudioSource Play(AudioClip clip, Transform emitter, float volume)
	{
		return Play(clip, emitter, volume, 1f);
	}

	public void PlayDelayed(AudioClip clip, Transform emitter, float delay)
	{
		StartCoroutine(PlayCoroutine(clip, emitter, delay));
	}
	
	IEnumerator PlayCoroutine(AudioClip clip, Transform emitter, float delay)
	{
		if (delay > 0f)
		{
			yield return new WaitForSeconds(delay);
		}
		
		Play(clip, emitter, 1f, 1f);
	}
	
	public AudioSource Play(AudioClip clip, Transform emitter, float volume, float pitch)
	{
		//Create an empty game object
		GameObject go = new GameObject("Audio: " + clip.name);
		go.transform.position = emitter.position;
		go.transform.parent = emitter;
		
		//Create the source
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = clip;
		source.volume = volume;
		source.pitch = pitch;
		source.Play();
		// The temporary object is destroyed once the clip has played: its length in seconds over
		// the pitch, so a pitch below 1 plays longer than the clip's length.
		Destroy(go, clip.length / pitch);
		return source;
	}

	public AudioSource PlayIgnoreMasterVolume(AudioClip clip, Transform emitter, float volume)
	{
		//Create an empty game object
		GameObject go = new GameObject("Audio: " + clip.name);
		go.transform.position = emitter.position;
		go.transform.parent = emitter;

		//Create the source
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = clip;
		source.volume = volume;
		source.pitch = 1f;
		source.ignoreListenerVolume = true;
		source.Play();
		Destroy(go, clip.length);
		return source;
	}
	
	/// <summary>
	/// Looping sources are never destroyed here; the caller owns the returned source and must stop
	/// or destroy it.
	/// </summary>
	public AudioSource PlayLooping(AudioClip clip, Transform emitter, float volume, float pitch)
	{
		//Create an empty game object
		GameObject go = new GameObject("Audio: " + clip.name);
		go.transform.position = emitter.position;
		go.transform.parent = emitter;
		
		//Create the source
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = clip;
		source.volume = volume;
		source.pitch = pitch;
		source.loop = true;
		source.Play();
		return source;
	}
	
	public void ChangeMusicTrack(AudioClip clip, bool loop)
	{
		ChangeMusicTrack(clip, loop, 2f, 2f);
	}

	public void ChangeMusicTrack(AudioClip clip, bool loop, float fadeOutTime, float fadeInTime)
	{
		bool isLaggedBecauseOfFadeOut = false;
		//If the same clip, don't do anything
		if (m_currentMusicTrack != null && m_currentMusicTrack.clip == clip)
		{
			return;
		}

		//Fade out the current track
		if (m_currentMusicTrack != null)
		{
			StartCoroutine(FadeOutAudioSourceCoroutine(	m_currentMusicTrack, 
														0f, 
														fadeOutTime, 
														true));
			// The old source now belongs only to its fade coroutine, which destroys it when the
			// fade ends; clearing the field keeps volume changes and pauses from reaching it.
			m_currentMusicTrack = null;
			isLaggedBecauseOfFadeOut = true;
		}
		
		//Add the track
		if (clip != null)
		{
			//Create an empty game object
			GameObject go = new GameObject("Music: " + clip.name);
			go.transform.position = transform.position;
			go.transform.parent = transform;
			
			//Create the source
			m_currentMusicTrack = go.AddComponent<AudioSource>();
			m_currentMusicTrack.clip = clip;
			m_currentMusicTrack.volume = 0f;
			m_currentMusicTrack.loop = loop;
			// Music skips the listener volume so that SoundEffectVolume, which drives
			// AudioListener.volume, leaves music loudness alone.
			m_currentMusicTrack.ignoreListenerVolume = true;
		}
		
		//Fade in the new source
		if (m_currentMusicTrack != null)
		{
			// A replaced track starts fading in halfway through the old track's fade-out, so the
			// two overlap; with the 2 second defaults the new track waits 1 second, then takes 2
			// seconds to reach the music volume.
			float delay = 0f;
			float duration = fadeInTime;
			if (isLaggedBecauseOfFadeOut)
			{
				delay = fadeOutTime / 2f;
			}
			
			StartCoroutine(FadeInAudioSourceCoroutine(m_currentMusicTrack, delay, duration, m_musicVolume));
		}
	}
	
	IEnumerator FadeOutAudioSourceCoroutine(AudioSource audioSource, float delay, float fadeDuration, bool destroyOnFinish)
	{
		if (delay > 0f)
		{
			yield return new WaitForSeconds(delay);
		}
		float currentVolume = audioSource.volume;
		const float destinationVolume = 0f;
		// The step is spread over fadeDuration seconds of real time; from volume 0.8 over 2
		// seconds, delta is -0.4 per second. A zero duration gives an infinite step, which the
		// clamp below turns into a drop to zero on the first frame.
		float delta = (destinationVolume - currentVolume) / (fadeDuration);
		while (currentVolume > destinationVolume)
		{
			currentVolume += delta * Game.RealDeltaTime;
			if (currentVolume < destinationVolume)
			{
				currentVolume = destinationVolume;
			}

			audioSource.volume = currentVolume;
			yield return 0;
		}

		if (destroyOnFinish)
		{
			Destroy(audioSource.gameObject);
		}
	}
	
	IEnumerator FadeInAudioSourceCoroutine(AudioSource audioSource, float delay, float fadeDuration, float destinationVolume)
	{
		if (delay > 0f)
		{
			yield return new WaitForSeconds(delay);
		}
		// A track replaced during the delay belongs to its fade-out, which may have destroyed it.
		if (audioSource == null || audioSource != m_currentMusicTrack)
		{
			yield break;
		}
		if (!audioSource.isPlaying)
		{
			audioSource.Play();
		}

		float currentVolume = audioSource.volume;
		// Starts from the source's current volume, which ChangeMusicTrack sets to 0, and climbs at
		// the pace that reaches the music volume captured when the fade began. Each step goes on
		// from the source's volume up to the music volume of the moment, so a volume set during
		// the fade holds; a replaced track is left to its fade-out.
		float delta = (destinationVolume - currentVolume) / (fadeDuration);
		while (currentVolume < m_musicVolume && audioSource == m_currentMusicTrack)
		{
			currentVolume = audioSource.volume + delta * Game.RealDeltaTime;
			if (currentVolume > m_musicVolume)
			{
				currentVolume = m_musicVolume;
			}

			audioSource.volume = currentVolume;
			yield return 0;
		}
	}
	
	public float MusicVolume
	{
		get
		{
			return m_musicVolume;
		}
		set
		{
			//Set the internal variables
			m_musicVolume = Mathf.Clamp01(value);
		
			//Change the volumes of the music tracks
			if (m_currentMusicTrack != null)
			{
				// Setting the volume during a fade-in jumps the track straight to the new level;
				// the running fade stops once the volume is at or above its target.
				m_currentMusicTrack.volume = m_musicVolume;
			}
		}
	}
	
	public float SoundEffectVolume
	{
		get
		{
			return m_soundEffectVolume;
		}
		set
		{
			//Set the internal variables
			m_soundEffectVolume = Mathf.Clamp01(value);
			
			// Effect volume is applied through the global listener, so it scales every source
			// except those with ignoreListenerVolume set.
			AudioListener.volume = m_soundEffectVolume;
		}
	}

	public void PlayDefaultButtonClick()
	{
		Play(m_defaultButtonAudioClip, transform, 1f);
	}

	public void PauseMusicTrack(bool value)
	{
		if (value == true)
		{
			if (m_currentMusicTrack != null)
			{
				m_currentMusicTrack.Pause();
			}
		}
		else
		{
			if (m_currentMusicTrack != null)
			{
				m_currentMusicTrack.Play();
			}
		}
	}
}
