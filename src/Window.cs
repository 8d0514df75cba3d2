/*
 * Base for windows that can be shown and closed, built on an optional UIPanel. ShowWindow
 * optionally takes input focus and shows a darkness layer for modal use, then runs the panel
 * transition or simply activates the object. CloseWindow reverses the modal steps, starts the
 * dismiss transition and locks UI input. Input stays locked until WindowClosed runs, which
 * deactivates the object and unlocks input; it is reached through TransitionComplete after the
 * panel transition, or through the iTween callback of DefaultCloseWindowTransition.
 */
using UnityEngine;

public abstract class Window : Base 
{
	public bool m_startWindowActive = false;
	
	protected UIPanel m_panel;
	protected bool m_modal = false;
	
	public bool m_doTransitions = true;
	protected bool m_useDarknessLayer = true;  
	
	public override void Awake()
	{
		base.Awake();
		
		m_panel = gameObject.GetComponent<UIPanel>();
			
		gameObject.SetActiveRecursively(m_startWindowActive);
		
		InterfaceManager.Instance.AddGameObject(gameObject);
	}
	
	public override void OnDestroy()
	{
		base.OnDestroy();
		
		m_panel = null;
	}
	
	public virtual void ShowWindow(bool modal) 
	{
		m_modal = modal;
			
		transform.localScale = m_defaultLocalScale;	        
		
		if(m_modal)
		{
			InterfaceManager.Instance.PushFocus(gameObject);
		}
		
		if(m_doTransitions)
		{
			if(m_panel)
			{
				m_panel.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);	
			}
		}
		else
		{
			gameObject.SetActiveRecursively(true);
		}
            
		if(m_modal)
		{
			// Darkness layer sort order is 3300 unless the window has its own renderer, whose
			// material render queue is used instead.
			int showLayerSortOrder = 3300;
			
			if(gameObject.renderer != null)
			{
				showLayerSortOrder = gameObject.renderer.material.renderQueue;
			}
			
			if (m_useDarknessLayer)
			{
				ScreenManager.Instance.ShowDarknessLayer(gameObject, showLayerSortOrder);
			}
		}
	}
	
	public virtual void CloseWindow () 
	{
		if(m_modal)
		{
			InterfaceManager.Instance.PopFocus(gameObject);
				
			if (m_useDarknessLayer)
			{
				ScreenManager.Instance.HideDarknessLayer();
			}
		}
			
		if(m_doTransitions)
		{
			if(m_panel)
			{
				m_panel.StartTransition(UIPanelManager.SHOW_MODE.DismissForward);
				// The temporary delegate makes the panel report the end of its transition to
				// TransitionComplete, which finishes the close.
				m_panel.SetTempTransitionDelegate(TransitionComplete);
			}
		}

		// Input is locked whether or not a transition started; without a panel or transition,
		// WindowClosed must be reached some other way or input stays locked.
		UIManager.instance.LockInput();
	}
	
	public virtual void WindowClosed()
	{
		if(gameObject.active)
		{
			gameObject.SetActiveRecursively(false);
		}
			
		UIManager.instance.UnlockInput();
	}
	
	public void TransitionComplete(UIPanelBase panel, EZTransition transition)
	{
		// Transitions reported for any other panel are ignored.
		if(panel == m_panel)
		{
			WindowClosed();	
		}
	}
	
	public void DefaultShowWindowTransition()
	{
		// Starts 1500 units above at z -900 and eases to the local origin in 0.5 s;
		// ignoretimescale keeps it moving while the game is paused.
		transform.localPosition = new Vector3(0, 1500, -900);
		
		iTween.MoveTo(gameObject, iTween.Hash("x", 0.0f, "y", 0.0f, "z", -900.0f, "time", 0.5f, "easetype", iTween.EaseType.easeOutExpo, "islocal", true, "ignoretimescale", true));
	}
    
	public void DefaultCloseWindowTransition()
	{
		// Slides down to y -1500 in 0.25 s, then iTween calls WindowClosed by name.
		iTween.MoveTo(gameObject, iTween.Hash ("x", 0.0f, "y", -1500.0f, "z", -900.0f, "time", 0.25f, "easetype", iTween.EaseType.easeInQuint, "islocal", true, "oncomplete", "WindowClosed", "ignoretimescale", true));
	}
}
