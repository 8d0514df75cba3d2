using UnityEngine;

/// <summary>
/// A micro-game where the player makes a choice for the customer: the customer's portrait shows how
/// they feel about each choice, and the confirmed choice is reported to the station as the result.
/// </summary>
public abstract class MicroGame : BaseMicroGame
{
	public enum State
	{
		Closed,
		Running,
		Closing,

		// Other names the micro-games use for the running state.
		Action = Running,
		Play = Running,
	}

	public UIButton m_confirmButton;
	public BMTextMesh m_headerLabel;
	public GameObject m_likeEffectPrefab;
	public GameObject m_dislikeEffectPrefab;
	// Seconds the result stays on screen before the window closes.
	public float m_closeDelay = 1.5f;

	protected State m_state = State.Closed;
	protected float m_timer;
	protected Station m_station;
	protected Customer m_customer;
	protected MicroGamePortrait m_portrait;

	// Sized for the largest choice list, the flight game's destinations.
	protected Customer.EmotionType[] m_choicePreference = new Customer.EmotionType[(int)Global.FlightDestinationType.Num];
	protected int m_numChoices;
	protected int m_currentChoice;
	protected Customer.EmotionType m_finalResult = Customer.EmotionType.Neutral;

	public override void OnDestroy()
	{
		base.OnDestroy();

		m_confirmButton = null;
		m_headerLabel = null;
		m_likeEffectPrefab = null;
		m_dislikeEffectPrefab = null;
		m_station = null;
		m_customer = null;
		m_portrait = null;
	}

	public override void ShowMicroGame(Station station, Customer customer)
	{
		m_station = station;
		m_customer = customer;

		m_state = State.Running;
		m_timer = 0.0f;
		// -1 so that the first right arrow shows choice 0 and the first left arrow the last one.
		m_currentChoice = -1;
		m_finalResult = Customer.EmotionType.Neutral;

		base.ShowMicroGame(station, customer);
	}

	/// <summary>
	/// Sets every choice to Neutral, then marks numLike random choices Like and numDislike others
	/// Dislike. Counts beyond the choices left are dropped.
	/// </summary>
	protected void ChoosePreferences(int numChoices, int numLike, int numDislike)
	{
		m_numChoices = Mathf.Min(numChoices, m_choicePreference.Length);
		for (int i = 0; i < m_choicePreference.Length; ++i)
		{
			m_choicePreference[i] = Customer.EmotionType.Neutral;
		}

		PlacePreference(Customer.EmotionType.Like, numLike);
		PlacePreference(Customer.EmotionType.Dislike, numDislike);
	}

	private void PlacePreference(Customer.EmotionType emotionType, int count)
	{
		// Never more than the neutral choices left, so the loop always ends.
		int numNeutral = 0;
		for (int i = 0; i < m_numChoices; ++i)
		{
			if (m_choicePreference[i] == Customer.EmotionType.Neutral)
			{
				numNeutral++;
			}
		}
		count = Mathf.Min(count, numNeutral);

		while (count > 0)
		{
			int index = Random.Range(0, m_numChoices);
			if (m_choicePreference[index] == Customer.EmotionType.Neutral)
			{
				m_choicePreference[index] = emotionType;
				count--;
			}
		}
	}

	/// <summary>
	/// Plays the result effect over the portrait (or the window when there is none).
	/// </summary>
	protected void StartMicroGameEffect(Customer.EmotionType result)
	{
		Transform target = (m_portrait != null) ? m_portrait.transform : transform;

		GameObject effectPrefab = null;
		if (result == Customer.EmotionType.Like)
		{
			effectPrefab = m_likeEffectPrefab;
		}
		else if (result == Customer.EmotionType.Dislike)
		{
			effectPrefab = m_dislikeEffectPrefab;
		}

		if (effectPrefab != null)
		{
			ParticleSystemManager.Instance.StartSystem(effectPrefab, target.position, Quaternion.identity, transform, 0.0f, 0.5f, 0);
		}

		if (m_portrait != null)
		{
			iTween.PunchScale(m_portrait.gameObject, iTween.Hash("x", 0.25f, "y", 0.25f, "z", 0.0f, "time", 0.75f));
		}
	}

	/// <summary>
	/// Ends the game: after m_timer runs out, Update reports m_finalResult to the station and
	/// closes the window.
	/// </summary>
	public virtual void CloseMicroGame()
	{
		m_state = State.Closing;
		m_timer = m_closeDelay;
	}

	public virtual void Update()
	{
		if (m_state == State.Closing)
		{
			m_timer -= Time.deltaTime;
			if (m_timer <= 0.0f)
			{
				m_state = State.Closed;

				Station station = m_station;
				m_station = null;
				m_customer = null;

				if (station != null)
				{
					station.FinishedMicroGameWithResult(m_finalResult);
				}

				CloseWindow();
				// Without a panel transition nothing else calls WindowClosed.
				if (m_doTransitions == false || m_panel == null)
				{
					WindowClosed();
				}
			}
		}
	}

	public override void WindowClosed()
	{
		base.WindowClosed();

		// The portrait is taken from the pool by each game's ShowMicroGame.
		if (m_portrait != null)
		{
			ObjectPoolManager.Instance.DestroyPooled(m_portrait.gameObject);
			m_portrait = null;
		}
	}
}
