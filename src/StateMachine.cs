using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------
public class StateMachine
{
	Dictionary<string, State> m_states;      // contains all of the states
	State        m_currentState;    // the current state the machine is in
	State        m_previousState;   // the previous state the machine was in

	State        m_globalState;     // the global state, updated alongside the current one

	object       m_parent = null;      // so we could not have to cast this in every state

	public StateMachine(object parent)
	{
		m_parent        = parent;
		m_currentState  = null;
		m_previousState = null;
		m_globalState   = null;
		m_states        = new Dictionary<string, State>();
	}

	~StateMachine()
	{
		m_parent          = null;
		m_currentState  = null;
		m_previousState = null;
		m_globalState   = null;
		m_states        = null;
		
	}

	public void AddState(string name, State state)
	{
		// The first registration of a name wins, and a state object cannot be registered under two
		// names.
		if (m_states.ContainsKey(name) == false && m_states.ContainsValue(state) == false)
		{
			m_states.Add(name, state);
		}
	}

	//
	//------------------------
	//
	public void UpdateStateMachine()
	{
		//if a global state exists, call it’s execute method
		if (m_globalState != null)
		{
			m_globalState.Update();
		}

		//same for the current state
		if (m_currentState != null)
		{
			m_currentState.Update();
		}
	}
	//
	//----------------------- use these methods to change the current state dynamically    
	//
	public void ChangeState(string name, System.Object param1 = null, System.Object param2 = null)
	{
		State state;

		// Unknown names are ignored silently.
		if (m_states.TryGetValue(name, out state) == true)
		{
			ChangeState(state, param1, param2);
		}
	}

	public void ChangeState(State state, System.Object param1 = null, System.Object param2 = null)
	{
		if (m_currentState != null)
		{
			if (m_currentState.OkToChangeToState(state) == false)
			{
				return;
			}
		}

		// Changing to the same state keeps the previous state unchanged, but that state still
		// exits and re-enters.
		if (state != m_currentState)
		{
			SetPreviousState(m_currentState);
		}

		SetCurrentState(state, param1, param2);
	}

	public void ForceChangeState(string name, System.Object param1 = null, System.Object param2 = null)
	{
		State state;

		if (m_states.TryGetValue(name, out state) == true)
		{
			ForceChangeState(state, param1, param2);
		}
	}

	public void ForceChangeState(State state, System.Object param1 = null, System.Object param2 = null)
	{
		// Same as ChangeState but with no veto.
		if (state != m_currentState)
		{
			SetPreviousState(m_currentState);
		}

		SetCurrentState(state, param1, param2);
	}

	private void RevertToPreviousState(System.Object param1, System.Object param2)
	{
		// The current state can veto this too; if there is no previous state, it changes to null.
		ChangeState(m_previousState, param1, param2);
	}

	/// <summary>
	/// The old state exits before the new one is set and entered, so Exit still sees the old
	/// current state. Setting null leaves the machine with no state.
	/// </summary>
	private void SetCurrentState(State state, System.Object param1, System.Object param2)
	{
		if (m_currentState != null)
		{
			m_currentState.Exit();
		}

		m_currentState = state;

		//the previous state should not exit when the FSM changes to a new state
		if (m_currentState != null)
		{
			m_currentState.Enter(param1, param2);
		}
	}

	public void SetGlobalState(State state, Object param1, Object param2)
	{
		if (m_globalState != null)
		{
			m_globalState.Exit();
		}

		m_globalState = state;

		//the previous state should not exit when the FSM changes to a new state
		if (m_globalState != null)
		{
			m_globalState.Enter(param1, param2);
		}
	}

	private void SetPreviousState(State state)
	{
		m_previousState = state;
	}
	//
	//------------------------
	//
	public State CurrentState
	{
		get { return m_currentState; }
	}

	public State GlobalState
	{
		get { return m_globalState; }
	}

	public State PreviousState
	{
		get { return m_previousState; }
	}

	public object Parent
	{
		get { return m_parent; }
	}
}
