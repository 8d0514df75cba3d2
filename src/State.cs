using UnityEngine;

//------------------------------------------------------------------------
abstract public class State
{
	protected StateMachine m_stateMachine;
	protected string       m_name;

	//this executes when the state is entered
	public abstract void Enter(System.Object param1, System.Object param2);

	//this executes when the state is exited
	public abstract void Exit();

	//this executes if this state is the current state
	public abstract void Update();

	/// <summary>
	/// Asked on the current state before an ordinary ChangeState. Returning false vetoes the
	/// change; ForceChangeState skips this check.
	/// </summary>
	public abstract bool OkToChangeToState(State newState);

	/* Constructor */
	public State(string name, StateMachine stateMachine)
	{
		// Each state registers itself with its machine on construction. The machine ignores a
		// duplicate name.
		m_name           = name;
		m_stateMachine   = stateMachine;

		m_stateMachine.AddState(m_name, this);
	}

	~State()
	{
		m_name = null;
		m_stateMachine = null;
	}

	public string Name
	{
		get { return m_name; }
	}
}
