using UnityEngine;

/// <summary>
/// The till where a customer's chain of services ends with the Pay service; the player may also
/// wait here for customers still on their way (see Station.CanWaitAtStationBeforePerformingService).
/// </summary>
public class CashStation : Station
{
	public override void Awake()
	{
		base.Awake();
		m_stationType = StationType.Cash;
	}
}
