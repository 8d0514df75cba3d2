// Small replacement for EZ GUI's panels (UIPanelBase, UIPanel, UIPanelManager.SHOW_MODE, EZTransition,
// EZTransitionList), written from the game's calls: a transition shows or hides the panel over a
// short real-time span, then calls the temporary transition delegate once.
using UnityEngine;

public class EZTransition
{
	public string name;

	public EZTransition(string name)
	{
		this.name = name;
	}
}

// Named by src's IControl only; the game keeps no transition lists.
public class EZTransitionList
{
}

public class UIPanelManager : MonoBehaviour
{
	public enum SHOW_MODE
	{
		BringInForward,
		BringInBack,
		DismissForward,
		DismissBack
	}
}

public delegate void TransitionCompleteDelegate(UIPanelBase panel, EZTransition transition);

public class UIPanelBase : MonoBehaviour
{
	public float transitionDuration = 0.5f;	// real seconds a transition lasts (a scene may set it); longer than the windows' slides

	TransitionCompleteDelegate m_tempDelegate;
	EZTransition m_transition;
	bool m_dismissing;
	float m_elapsed;

	// A bring-in shows the panel now; a dismiss hides it at the end. Starting a transition drops
	// a temporary delegate left from an unfinished one. UIManager runs it, in real time (so it
	// also ends while the game is paused).
	public void StartTransition(UIPanelManager.SHOW_MODE mode)
	{
		m_dismissing = (mode == UIPanelManager.SHOW_MODE.DismissForward || mode == UIPanelManager.SHOW_MODE.DismissBack);
		m_transition = new EZTransition(mode.ToString());
		m_tempDelegate = null;
		m_elapsed = 0f;
		if (!m_dismissing)
		{
			gameObject.SetActiveRecursively(true);
		}
		UIManager.instance.AddTransition(this);
	}

	// Called once, when the current transition ends.
	public void SetTempTransitionDelegate(TransitionCompleteDelegate del)
	{
		m_tempDelegate = del;
	}

	// Advances by dt real seconds; false once the transition has ended.
	internal bool StepTransition(float dt)
	{
		if (m_transition == null)
		{
			return false;
		}
		m_elapsed += dt;
		if (m_elapsed < transitionDuration)
		{
			return true;
		}
		EZTransition done = m_transition;
		TransitionCompleteDelegate del = m_tempDelegate;
		m_transition = null;
		m_tempDelegate = null;
		if (m_dismissing)
		{
			gameObject.SetActiveRecursively(false);
		}
		if (del != null)
		{
			del(this, done);
		}
		return false;
	}
}

public class UIPanel : UIPanelBase
{
}
