// Small replacement for EZ GUI's POINTER_INFO: the pointer event a control's OnInput and input
// delegate receive, written from the game's calls (evt, targetObj) and what UIManager.Tap/Press/Hover fill.
using UnityEngine;

public struct POINTER_INFO
{
	public enum INPUT_EVENT
	{
		NO_CHANGE,
		PRESS,
		RELEASE,
		TAP,
		MOVE,
		MOVE_OFF
	}

	public INPUT_EVENT evt;
	public IUIObject targetObj;		// the control the event is for
	public Vector3 devicePos;		// screen position of the pointer
	public Ray ray;					// ray from the control's camera through devicePos
	public RaycastHit hitInfo;		// where that ray met the control
	public bool active;				// pointer button held (PRESS) or not
}
