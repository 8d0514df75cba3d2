// Small replacement for EZ GUI's UIManager, written from the game's calls: the input lock, the
// focused control (fed typed text each frame), the mouse-over control, and the host's Tap/Press/Hover,
// which deliver what EZ GUI's input pump would after its raycast hit a control. It also runs the
// panels' transitions.
using UnityEngine;
using System.Collections.Generic;

public class UIManager : MonoBehaviour
{
	public enum RAY_ACTIVE_STATE
	{
		Momentary,
		RayActive,
		HighPriority
	}

	static UIManager s_instance;

	int m_lockCount;
	IUIObject m_focus;
	GameObject m_mouseOver;
	float m_lastRealTime = -1f;
	readonly List<UIPanelBase> m_transitions = new List<UIPanelBase>();

	// The scene's UIManager, or one made on demand (kept across level loads).
	public static UIManager instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = FindObjectOfType(typeof(UIManager)) as UIManager;
				if (s_instance == null)
				{
					GameObject go = new GameObject("UIManager");
					DontDestroyOnLoad(go);
					s_instance = go.AddComponent<UIManager>();
				}
			}
			return s_instance;
		}
	}

	public RAY_ACTIVE_STATE RayActive { get; set; }

	// Input stays blocked until every LockInput has had its UnlockInput.
	public bool blockInput
	{
		get { return m_lockCount > 0; }
	}

	public void LockInput()
	{
		m_lockCount++;
	}

	public void UnlockInput()
	{
		if (m_lockCount > 0)
		{
			m_lockCount--;
		}
	}

	// EZ GUI's UIManager is an object of the scene: a new level starts with input unlocked and
	// nothing focused, whatever the old level's windows held.
	void OnLevelWasLoaded(int level)
	{
		m_lockCount = 0;
		m_focus = null;
	}

	public IUIObject FocusObject
	{
		get { return m_focus; }
		set
		{
			if (m_focus == value)
			{
				return;
			}
			IUIObject old = m_focus;
			m_focus = value;
			if (old != null)
			{
				old.LostFocus();
			}
			if (value != null)
			{
				value.GotFocus();
			}
		}
	}

	// Mouse-over handling is always on for a mouse pointer.
	public bool DoMouseOver()
	{
		return true;
	}

	public bool MouseOverUIControl
	{
		get { return m_mouseOver != null && m_mouseOver.active; }
	}

	internal bool IsMouseOver(GameObject go)
	{
		return MouseOverUIControl && m_mouseOver == go;
	}

	// Host: a press, release and tap on the control, unless input is blocked or the control is
	// inactive, disabled or not a control. Returns whether they were delivered.
	public bool Tap(GameObject control)
	{
		AutoSpriteControlBase target = Receiver(control);
		if (target == null)
		{
			return false;
		}
		FocusObject = target;
		POINTER_INFO ptr = Pointer(target, POINTER_INFO.INPUT_EVENT.PRESS);
		ptr.active = true;
		target.OnInput(ptr);
		ptr.active = false;
		ptr.evt = POINTER_INFO.INPUT_EVENT.RELEASE;
		target.OnInput(ptr);
		ptr.evt = POINTER_INFO.INPUT_EVENT.TAP;
		target.OnInput(ptr);
		return true;
	}

	// Host: the mouse button goes down on the control (PRESS; the pointer is over it) or up again
	// (RELEASE), as the input pump hands a drag that starts on a control. Returns whether it was a control.
	public bool Press(GameObject control, bool down)
	{
		AutoSpriteControlBase target = Receiver(control);
		if (target == null)
		{
			return false;
		}
		m_mouseOver = down ? control : null;
		POINTER_INFO ptr = Pointer(target, down ? POINTER_INFO.INPUT_EVENT.PRESS : POINTER_INFO.INPUT_EVENT.RELEASE);
		ptr.active = down;
		target.OnInput(ptr);
		return true;
	}

	// Host: the pointer is now over this control (null: over no control). The control left gets
	// MOVE_OFF, the new one MOVE.
	public void Hover(GameObject control)
	{
		GameObject old = m_mouseOver;
		m_mouseOver = (control != null && control.active) ? control : null;
		if (old != null && old != m_mouseOver)
		{
			AutoSpriteControlBase left = Receiver(old);
			if (left != null)
			{
				left.OnInput(Pointer(left, POINTER_INFO.INPUT_EVENT.MOVE_OFF));
			}
		}
		AutoSpriteControlBase target = Receiver(m_mouseOver);
		if (target != null)
		{
			target.OnInput(Pointer(target, POINTER_INFO.INPUT_EVENT.MOVE));
		}
	}

	AutoSpriteControlBase Receiver(GameObject go)
	{
		if (go == null || !go.active || blockInput)
		{
			return null;
		}
		AutoSpriteControlBase c = go.GetComponent<AutoSpriteControlBase>();
		return (c != null && c.controlIsEnabled) ? c : null;
	}

	// The pointer over the control's centre, as seen by the topmost camera that draws its layer;
	// hitInfo is that ray's hit on the control's collider (or just its position).
	static POINTER_INFO Pointer(AutoSpriteControlBase target, POINTER_INFO.INPUT_EVENT evt)
	{
		POINTER_INFO ptr = new POINTER_INFO();
		ptr.evt = evt;
		ptr.targetObj = target;
		GameObject go = target.gameObject;
		Vector3 pos = target.transform.position;
		ptr.hitInfo.point = pos;
		Camera cam = null;
		foreach (Camera c in Camera.allCameras)
		{
			if ((c.cullingMask & (1 << go.layer)) != 0 && (cam == null || c.depth > cam.depth))
			{
				cam = c;
			}
		}
		if (cam == null)
		{
			return ptr;
		}
		ptr.devicePos = cam.WorldToScreenPoint(pos);
		ptr.devicePos.z = 0f;
		ptr.ray = cam.ScreenPointToRay(ptr.devicePos);
		ptr.hitInfo.distance = Vector3.Distance(ptr.ray.origin, pos);
		foreach (RaycastHit hit in Physics.RaycastAll(ptr.ray, Mathf.Infinity, 1 << go.layer))
		{
			if (hit.collider != null && hit.collider.gameObject == go)
			{
				ptr.hitInfo = hit;
			}
		}
		return ptr;
	}

	internal void AddTransition(UIPanelBase panel)
	{
		if (!m_transitions.Contains(panel))
		{
			m_transitions.Add(panel);
		}
	}

	void Update()
	{
		float now = Time.realtimeSinceStartup;
		float dt = (m_lastRealTime < 0f) ? 0f : Mathf.Max(0f, now - m_lastRealTime);
		m_lastRealTime = now;

		foreach (UIPanelBase panel in m_transitions.ToArray())
		{
			if (panel == null || !panel.StepTransition(dt))
			{
				m_transitions.Remove(panel);
			}
		}

		TypeIntoFocus(Input.inputString);
	}

	// Typed characters go, one at a time, to the focused control if it is active and enabled;
	// '\b' deletes the last character, line breaks are ignored.
	void TypeIntoFocus(string typed)
	{
		Component focus = m_focus as Component;
		if (string.IsNullOrEmpty(typed) || blockInput || focus == null || !focus.gameObject.active || !m_focus.controlIsEnabled)
		{
			return;
		}
		foreach (char ch in typed)
		{
			KEYBOARD_INFO info = new KEYBOARD_INFO();
			string current = m_focus.GetInputText(ref info);
			if (current == null)
			{
				return;
			}
			int caret = Mathf.Clamp(info.insert, 0, current.Length);
			if (ch == '\b')
			{
				if (caret > 0)
				{
					m_focus.SetInputText(current.Remove(caret - 1, 1), caret - 1);
				}
			}
			else if (!char.IsControl(ch))
			{
				m_focus.SetInputText(current.Insert(caret, ch.ToString()), caret + 1);
			}
		}
	}

	void OnDestroy()
	{
		if (s_instance == this)
		{
			s_instance = null;
		}
	}
}
