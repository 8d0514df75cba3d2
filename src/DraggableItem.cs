/*
 * Lets a prop be dragged with the left mouse button across a fixed plane while tracking which
 * Customer it is over. MousePressed moves from ReadyToBeDragged to BeingDragged, stores the grab
 * offset and registers the transform as the current screen's dragged object; MouseReleased clears
 * that and re-arms the item. While dragging, Update follows the mouse each frame and sends
 * MouseExit/MouseEnter as the hovered Customer changes. ReturnToHomePosition tweens back home, and
 * Update re-arms dragging once within one unit.
 */
using UnityEngine;

public class DraggableItem : Prop
{
	#region private data
	
	// states
	protected enum DragState{
		ReadyToBeDragged,
		BeingDragged,
		ReturningToHomePosition
	}
	protected DragState m_dragState;
	
	// dragging
	protected Plane m_movePlane;
	protected Vector3 m_draggingOffset;
	protected GameObject m_mouseOverGameObject;
	#endregion
	
	#region accessor metohds

	public Vector3 HomePosition{ set{ m_homePosition = value; }}
	public GameObject SpawnParent{ set{ m_spawnParent = value; }}

	#endregion
	#region protected constants and data
	
	protected Vector3 m_homePosition;
	protected GameObject m_spawnParent;
		
	#endregion

	public override void Awake()
	{
		base.Awake();
		m_spawnParent = null;
		// The plane faces along z through z = 1200, so a dragged item keeps that depth wherever
		// the mouse goes.
		m_movePlane = new Plane(Vector3.forward, new Vector3(0, 0, 1200));
		m_dragState = DragState.ReadyToBeDragged;
		m_mouseOverGameObject = null;
	}
	
	
	public override void OnDestroy()
	{
		base.OnDestroy();
		m_mouseOverGameObject = null;
		m_spawnParent = null;
	}
	
	public void MouseEnter()
	{
		Highlight(true);
	}
	
	public void MouseExit()
	{
		Highlight(false);
	}
	
	public override bool MousePressed(int button, Vector3 hitPositionOnObject)
	{
		if( button != 0)
		{
			return false;
		}
		
		if( m_dragState != DragState.ReadyToBeDragged)
		{
			return false;
		}
		// Stops any tween still running so it cannot fight the per-frame positioning in Update.
		iTween.Stop(gameObject);
		
		Highlight(true);
		
		m_dragState = DragState.BeingDragged;
		// Item at (10,0,1200) clicked at (12,1,1200) gives offset (-2,-1,0), so the grab point
		// stays under the cursor instead of the item jumping.
		m_draggingOffset = transform.position - hitPositionOnObject;
		((BaseGameScreen)ScreenManager.Instance.CurrentScreen).DraggingObject = transform;
		m_mouseOverGameObject = null;
		return true;
	}
	
	public override void MouseReleased(int button)
	{
		if( button != 0)
		{
			return;
		}
		
		((BaseGameScreen)ScreenManager.Instance.CurrentScreen).DraggingObject = null;
		m_dragState = DragState.ReadyToBeDragged;
		Highlight(false);
	}
	
	public virtual void Update()
	{
		if(m_dragState == DragState.BeingDragged)
		{
			// move
			Camera camera = Game.Instance.GameCamera;
			Ray ray = camera.ScreenPointToRay(Input.mousePosition);
			float enter = 0;
			// If the ray misses the plane, the item stays where it was this frame.
			if(m_movePlane.Raycast(ray, out enter) )
			{
				transform.position = ray.GetPoint(enter) + m_draggingOffset;
			}
			
			// moving Mouse Enter to object
			GameObject newMouseOverGO = null;
			GameObject mouseOverGO = GetValidMouseOverGameObjectFromHits(((BaseGameScreen)ScreenManager.Instance.CurrentScreen).RaycastHits);
			if( mouseOverGO != null )
			{
				newMouseOverGO = mouseOverGO;
			}
			
			// Hover messages go out only on a change: from customer A to B, A gets MouseExit then
			// B gets MouseEnter.
			if( m_mouseOverGameObject != newMouseOverGO )
			{
				if( m_mouseOverGameObject != null )
				{
					m_mouseOverGameObject.SendMessage("MouseExit", true, SendMessageOptions.DontRequireReceiver);
					m_mouseOverGameObject = null;
				}
				
				m_mouseOverGameObject = newMouseOverGO;
				if( m_mouseOverGameObject != null )
				{
					m_mouseOverGameObject.SendMessage("MouseEnter", SendMessageOptions.DontRequireReceiver);
				}
			}
			
		}
		else if(m_dragState == DragState.ReturningToHomePosition)
		{
			// Compares local position because the home tween runs with islocal set.
			if( Vector3.Distance(transform.localPosition, m_homePosition) <= 1)
			{
				m_dragState = DragState.ReadyToBeDragged;
			}
		}
	}
	
	/// <summary>
	/// Returns the first hit whose parent, checked first, or whose own object has a Customer
	/// component, or null.
	/// </summary>
	public virtual GameObject GetValidMouseOverGameObjectFromHits(RaycastHit[] hits)
	{
		foreach(RaycastHit hit in hits)
		{
			if(hit.transform.parent != null)
			{
				if(hit.transform.parent.gameObject == this)
				{
					// If we have the parent selected then any child
					// is just a selected representation of the parent, move on to the next
					continue;
				}
				
				if( hit.transform.parent.GetComponent(typeof(Customer)) )
				{
					return hit.transform.parent.gameObject;
				}
			}
			
			if( hit.transform.GetComponent(typeof(Customer)) )
			{
				if( hit.transform.gameObject == this)
				{
					// If the hit item is us, move on to the next raycast hit
					continue;
				}
				return hit.transform.gameObject;
			}
		}
		return null;
	}
	
	protected void ReturnToHomePosition()
	{
		// Setting the state first makes MousePressed refuse clicks during the 0.25-second
		// ease-out.
		m_dragState = DragState.ReturningToHomePosition;
		iTween.MoveTo(gameObject, iTween.Hash("x", m_homePosition.x, "y", m_homePosition.y, "z", m_homePosition.z, 
				"islocal", true, "time", 0.25F, "easetype", iTween.EaseType.easeOutCubic));
	}
}
