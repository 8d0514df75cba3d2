/*
 * A station whose Awake sets its type to Tickets.
 */
using UnityEngine;

public class TicketsStation : Station
{	
	public override void Awake()
	{
		base.Awake();
		m_stationType = Station.StationType.Tickets;
	}
}
