using UnityEngine;

/**
 * @ingroup EZGUI
 * Wrapper class for UIButton. 
 * Used to disable raycasts when pressed, and release their lock when released.
 */
[AddComponentMenu("EZ GUI/Controls/Action Button")]
public class UIActionBtn : UIButton 
{	
    public override void OnInput(POINTER_INFO ptr)
    {
    	base.OnInput(ptr);
    	
    	// Repeating buttons hold high priority only while active; others give a momentary ray when
    	// their invoke event fires.
    	if (repeat)
    	{
    		UIManager.instance.RayActive = (controlState == CONTROL_STATE.ACTIVE) ? UIManager.RAY_ACTIVE_STATE.HighPriority : UIManager.RAY_ACTIVE_STATE.RayActive;
    	}
    	else if (ptr.evt == whenToInvoke)
    	{
    		UIManager.instance.RayActive= UIManager.RAY_ACTIVE_STATE.Momentary;
    	}
    }
}
