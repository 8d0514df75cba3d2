/*
 * Holds the travel map globe and drops that reference on destroy.
 */
using UnityEngine;

public class TravelMapBackgroundRoot : Base
{	
	public TravelMapGlobe 	m_travelMapGlobe;
	
	public override void Awake()
	{
		base.Awake();
	}
	
	public override void OnDestroy()
	{
		base.OnDestroy();
		m_travelMapGlobe = null;
	}
}
