// Small replacement for EZ GUI's controls (a control base, UIButton, UITextField), written from the
// game's calls: controls keep their state and text, and hand pointer events to their input delegate.
using UnityEngine;

public class AutoSpriteControlBase : AutoSpriteBase, IUIObject
{
	// Set by a scene: the text shown, and the event that acts (UIActionBtn reads it).
	public string text = "";
	public POINTER_INFO.INPUT_EVENT whenToInvoke = POINTER_INFO.INPUT_EVENT.TAP;

	protected int m_state;		// index of the shown state (UIButton.CONTROL_STATE for buttons)
	bool m_controlIsEnabled = true;
	EZInputDelegate m_inputDelegate;
	protected EZValueChangedDelegate m_changeDelegate;

	public string Text
	{
		get { return text; }
		set { text = value ?? ""; }
	}

	// A disabled control shows its disabled state and takes no input; enabling it shows it normal.
	public virtual bool controlIsEnabled
	{
		get { return m_controlIsEnabled; }
		set
		{
			m_controlIsEnabled = value;
			SetState(value ? (int)UIButton.CONTROL_STATE.NORMAL : (int)UIButton.CONTROL_STATE.DISABLED);
		}
	}

	public virtual void SetState(int index)
	{
		m_state = index;
	}

	public IUIContainer Container { get; set; }

	public bool RequestContainership(IUIContainer cont)
	{
		Container = cont;
		return true;
	}

	public virtual bool GotFocus() { return false; }
	public virtual void LostFocus() { }

	// null: this control takes no typed text.
	public virtual string GetInputText(ref KEYBOARD_INFO info) { return null; }
	public virtual string SetInputText(string inputText, int insert) { return text; }

	public EZInputDelegate SetInputDelegate(EZInputDelegate del)
	{
		m_inputDelegate = del;
		return del;
	}

	public EZValueChangedDelegate SetValueChangedDelegate(EZValueChangedDelegate del)
	{
		m_changeDelegate = del;
		return del;
	}

	public virtual void OnInput(POINTER_INFO ptr)
	{
		if (!m_controlIsEnabled)
		{
			return;
		}
		switch (ptr.evt)
		{
			case POINTER_INFO.INPUT_EVENT.PRESS: SetState((int)UIButton.CONTROL_STATE.ACTIVE); break;
			case POINTER_INFO.INPUT_EVENT.MOVE: SetState((int)UIButton.CONTROL_STATE.OVER); break;
			case POINTER_INFO.INPUT_EVENT.RELEASE:
			case POINTER_INFO.INPUT_EVENT.TAP:
				SetState(UIManager.instance.IsMouseOver(gameObject) ? (int)UIButton.CONTROL_STATE.OVER : (int)UIButton.CONTROL_STATE.NORMAL);
				break;
			case POINTER_INFO.INPUT_EVENT.MOVE_OFF: SetState((int)UIButton.CONTROL_STATE.NORMAL); break;
		}
		if (m_inputDelegate != null)
		{
			m_inputDelegate(ref ptr);
		}
	}
}

public class UIButton : AutoSpriteControlBase
{
	public enum CONTROL_STATE
	{
		NORMAL,
		OVER,
		ACTIVE,
		DISABLED
	}

	public bool repeat;		// set by a scene: the button acts for as long as it is held

	public CONTROL_STATE controlState
	{
		get { return (CONTROL_STATE)m_state; }
	}
}

// Takes typed characters while it has UIManager's focus (UIManager feeds it Input.inputString).
public class UITextField : AutoSpriteControlBase
{
	public override bool GotFocus()
	{
		return controlIsEnabled;
	}

	public override string GetInputText(ref KEYBOARD_INFO info)
	{
		info.insert = text.Length;
		return text;
	}

	// Takes the edited text; the value-changed delegate hears of each change.
	// Setting Text does not call it, so the delegate may rewrite Text.
	public override string SetInputText(string inputText, int insert)
	{
		if (inputText == null)
		{
			inputText = "";
		}
		if (inputText != text)
		{
			text = inputText;
			if (m_changeDelegate != null)
			{
				m_changeDelegate(this);
			}
		}
		return text;
	}
}
