/*
 * Maps the Dance service type to the dance micro game and every other service type to null.
 */
using UnityEngine;

[AddComponentMenu("Screens/Level/Destination Type Dance Root")]
public class DestinationTypeDanceRoot : DestinationTypeRoot
{
	public MicroGameDance m_microGameDance = null;

	public override void OnDestroy()
	{
		base.OnDestroy();
		m_microGameDance = null;
	}

	public override BaseMicroGame GetMicroGameForServiceType( ServicesManager.ServiceType serviceType )
	{
		switch( serviceType )
		{
			case ServicesManager.ServiceType.Dance:
				return m_microGameDance;
		}

		return null;
	}
}
