/*
 * Maps the Picture service type to the photograph micro game and Sightseeing to the sightseeing
 * micro game; any other type returns null.
 */
using UnityEngine;

[AddComponentMenu("Screens/Level/Destination Type Sight Seeing Root")]
public class DestinationTypeSightSeeingRoot : DestinationTypeRoot
{
	public MicroGamePhotograph m_microGamePhotograph = null;
	public MicroGameSightSeeing m_microGameSightSeeing = null;

	public override void OnDestroy()
	{
		base.OnDestroy();
		m_microGamePhotograph = null;
		m_microGameSightSeeing = null;
	}

	public override BaseMicroGame GetMicroGameForServiceType( ServicesManager.ServiceType serviceType )
	{
		switch( serviceType )
		{
			case ServicesManager.ServiceType.Picture:
				return m_microGamePhotograph;
			case ServicesManager.ServiceType.Sightseeing:
				return m_microGameSightSeeing;
		}
		
		return null;
	}
}
