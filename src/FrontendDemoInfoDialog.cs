/*
 * A window whose single close button shuts it; only a tap on that button closes it.
 */
using UnityEngine;

public class FrontendDemoInfoDialog : Window 
{
	public UIButton m_closeButton = null;

	public override void Awake()
	{
		base.Awake();
		m_closeButton.SetInputDelegate(ButtonInputDelegate);
	}

	void ButtonInputDelegate (ref POINTER_INFO pointerInfo)
	{
		if (pointerInfo.evt == POINTER_INFO.INPUT_EVENT.TAP && pointerInfo.targetObj == m_closeButton)
		{
			CloseWindow();
		}
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		m_closeButton = null;
	}
}
