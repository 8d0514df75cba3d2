using UnityEngine;

/// <summary>
/// A beach mat: a tourist who wants a suntan is dragged onto one, and asks there to be turned over.
/// </summary>
public class BeachMatStation : Station
{
	public override void Awake()
	{
		base.Awake();

		m_stationType = StationType.BeachMat;
	}
}
