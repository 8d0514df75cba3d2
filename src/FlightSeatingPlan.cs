using UnityEngine;

/// <summary>
/// Ticket card of one flight destination: its name and postcard, and a row of seats drawn full or
/// empty for the passengers booked so far, out of the plane's seats at the current location.
/// </summary>
public class FlightSeatingPlan : Base
{
	public BMTextMesh m_destinationNameLabel;
	/// <summary>
	/// Frame index is the FlightDestinationType value, as on the travel map's postcards.
	/// </summary>
	public PackedSprite m_postCardSprite;
	/// <summary>
	/// Frame 0 is an empty seat, frame 1 a full one; seats past Global.GetMaxPlaneSeats() are hidden.
	/// </summary>
	public PackedSprite[] m_seatSprites;
	/// <summary>
	/// Shown once every seat is full.
	/// </summary>
	public GameObject m_planeFullObject;
	public AudioClip m_seatFilledAudioClip;
	public AudioClip m_planeFullAudioClip;

	private int m_currentNumFullSeats;
	private int m_newNumFullSeats;
	private bool m_audioEnabled;

	public override void Awake()
	{
		base.Awake();

		m_currentNumFullSeats = 0;
		m_newNumFullSeats = 0;
		m_audioEnabled = false;
	}

	public override void OnDestroy()
	{
		base.OnDestroy();

		m_destinationNameLabel = null;
		m_postCardSprite = null;
		m_seatSprites = null;
		m_planeFullObject = null;
		m_seatFilledAudioClip = null;
		m_planeFullAudioClip = null;
	}

	/// <summary>
	/// Seats drawn full. Raising it while audio is enabled plays the seat sound, or the plane-full
	/// sound when the last seat fills.
	/// </summary>
	public int CurrentNumFullSeats
	{
		get { return m_currentNumFullSeats; }
		set
		{
			int previous = m_currentNumFullSeats;
			m_currentNumFullSeats = value;
			UpdateSeats();

			if (m_audioEnabled && value > previous)
			{
				int maxSeats = Global.GetMaxPlaneSeats();
				if (previous < maxSeats && value >= maxSeats && m_planeFullAudioClip != null)
				{
					AudioManager.Instance.Play(m_planeFullAudioClip, transform);
				}
				else if (m_seatFilledAudioClip != null)
				{
					AudioManager.Instance.Play(m_seatFilledAudioClip, transform);
				}
			}
		}
	}

	/// <summary>
	/// Seat count the tally fills up to.
	/// </summary>
	public int NewNumFullSeats
	{
		get { return m_newNumFullSeats; }
		set { m_newNumFullSeats = value; }
	}

	public void SetFlightDestination(Global.FlightDestinationType flightDestinationType)
	{
		if (m_destinationNameLabel != null)
		{
			m_destinationNameLabel.Text = Global.GetFlightDestinationNameString(flightDestinationType);
		}
		if (m_postCardSprite != null)
		{
			m_postCardSprite.PlayAnim(0, (int)flightDestinationType);
			m_postCardSprite.PauseAnim();
		}
	}

	public void Show(bool value)
	{
		gameObject.SetActiveRecursively(value);

		// Activating the whole card also shows the spare seats and the full stamp, so redraw.
		if (value)
		{
			UpdateSeats();
		}
	}

	public void EnableAudio(bool value)
	{
		m_audioEnabled = value;
	}

	private void UpdateSeats()
	{
		int maxSeats = Global.GetMaxPlaneSeats();

		if (m_seatSprites != null)
		{
			for (int i = 0; i < m_seatSprites.Length; ++i)
			{
				PackedSprite seat = m_seatSprites[i];
				if (seat == null)
				{
					continue;
				}

				if (i >= maxSeats)
				{
					if (seat.gameObject.active)
					{
						seat.gameObject.SetActiveRecursively(false);
					}
					continue;
				}

				if (!seat.gameObject.active && gameObject.active)
				{
					seat.gameObject.SetActiveRecursively(true);
				}
				seat.PlayAnim(0, (i < m_currentNumFullSeats) ? 1 : 0);
				seat.PauseAnim();
			}
		}

		if (m_planeFullObject != null && gameObject.active)
		{
			m_planeFullObject.SetActiveRecursively(m_currentNumFullSeats >= maxSeats);
		}
	}
}
