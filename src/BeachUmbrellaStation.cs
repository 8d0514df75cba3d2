using UnityEngine;

/// <summary>
/// A beach umbrella: each tourist arriving at the beach settles under a free one, and drinks and
/// sea shells are brought to it there.
/// </summary>
public class BeachUmbrellaStation : Station
{
	public override void Awake()
	{
		base.Awake();

		m_stationType = StationType.BeachUmbrella;
	}
}
