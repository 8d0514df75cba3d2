/*
 * Hides the take-order tutorial on Awake and returns null for every service type, so this root
 * offers no micro game through the lookup.
 */
using UnityEngine;

[AddComponentMenu("Screens/Level/Destination Type Food Root")]
public class DestinationTypeFoodRoot : DestinationTypeRoot
{
	public MicroGameBarista m_microGameBarista = null;

	public GameObject m_takeOrderTutorial = null;

	public override void Awake()
	{
		base.Awake();
		m_takeOrderTutorial.gameObject.SetActiveRecursively( false );
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		m_microGameBarista = null;
	}

	public override BaseMicroGame GetMicroGameForServiceType( ServicesManager.ServiceType serviceType )
	{
		return null;
	}
}
