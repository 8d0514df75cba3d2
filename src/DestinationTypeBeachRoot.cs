/*
 * Maps service types to the beach destination's micro games: only SuntanTurn returns a game and
 * every other type gets null, while Awake hides the slush start tutorial.
 */
using UnityEngine;

[AddComponentMenu("Screens/Level/Destination Type Beach Root")]
public class DestinationTypeBeachRoot : DestinationTypeRoot
{
	public MicroGameSlush m_microGameSlush = null;
	public MicroGameGestureWindow m_microGameSunTanTurn = null;

	public GameObject m_startSlushTutorial = null;

	public override void Awake()
	{
		base.Awake();
		m_startSlushTutorial.gameObject.SetActiveRecursively( false );
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		m_microGameSlush = null;
		m_microGameSunTanTurn = null;
	}

	public override BaseMicroGame GetMicroGameForServiceType( ServicesManager.ServiceType serviceType )
	{
		switch( serviceType )
		{
			case ServicesManager.ServiceType.SuntanTurn:
				return m_microGameSunTanTurn;
		}
		
		return null;
	}
}
