/*
 * Pool station type, where characters can never wait before performing service.
 */
using UnityEngine;


public class PoolStation : Station
{
	public override void Awake()
	{
		base.Awake();

		m_stationType = StationType.Pool;
	}

	public override bool CanWaitAtStationBeforePerformingService(Character character)
	{
		return false;
	}

}
