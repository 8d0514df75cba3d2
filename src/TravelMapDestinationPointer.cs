/*
 * A destination marker on the travel map globe. It shows a postcard frame picked by destination
 * type, starts hidden, and fades in or out through Show.
 */
using UnityEngine;

public class TravelMapDestinationPointer : Base
{	
	public Global.FlightDestinationType m_flightDestinationType;	
	public PackedSprite					m_postCardSprite;
	public Vector3						m_globalAngle;
		
	public override void Awake()
	{
		base.Awake();
		// Frame index comes from the destination type, and pausing holds that frame.
		m_postCardSprite.PlayAnim(0, (int)m_flightDestinationType );
		m_postCardSprite.PauseAnim();		
		this.gameObject.SetActiveRecursively(false);
	}
	
	public override void OnDestroy()
	{
		base.OnDestroy();
		m_postCardSprite = null;
	}
	
	public void Show( bool value )
	{		
		iTween.Stop(this.gameObject);
		if(value){
			if(!this.gameObject.active){
				this.gameObject.SetActiveRecursively(true);
				// A newly activated pointer starts fully transparent so the fade-in is visible.
				this.renderer.material.color = new Color(0.5f, 0.5f, 0.5f, 0.0f);
			}			
			iTween.ColorTo(this.gameObject, iTween.Hash(	"r", 0.5f, 
															"g", 0.5f, 
															"b", 0.5f, 
															"a", 1.0f, 
															"time", 0.5f));						
		} else {
			// Hiding only fades alpha to zero, and the object stays active.
			iTween.ColorTo(this.gameObject, iTween.Hash(	"r", 0.5f, 
															"g", 0.5f, 
															"b", 0.5f, 
															"a", 0.0f, 
															"time", 0.5f));						
		}
		
	}
}
