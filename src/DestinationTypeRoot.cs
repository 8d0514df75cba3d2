/*
 * Base for destination roots; returns null for every service type unless a subclass overrides the
 * lookup.
 */
using UnityEngine;

[AddComponentMenu("Screens/Level/Destination Type Root")]
public class DestinationTypeRoot : Base
{
	public virtual BaseMicroGame GetMicroGameForServiceType( ServicesManager.ServiceType serviceType )
	{
		return null;
	}


}
