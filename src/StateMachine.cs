using System.Collections.Generic;

/// <summary>
/// Int-keyed states, each with a load, an update and an unload callback. SetState runs the old
/// state's unload and the new state's load at once; OnUpdate runs the current state's update.
/// </summary>
public class StateMachine
{
	public const int callback_state_load = 0;
	public const int callback_update = 1;
	public const int callback_state_unload = 2;

	/// <summary>The current state before any SetState.</summary>
	public const int kn_NoState = -1;

	private Dictionary<int, Callback[]> m_States = new Dictionary<int, Callback[]>();
	private int m_CurrentState = kn_NoState;

	public void AddState(int i_State)
	{
		if(!m_States.ContainsKey(i_State))
		{
			m_States.Add(i_State, new Callback[3]);
		}
	}

	public void AddCallback(int i_State, int i_Kind, Callback i_Callback)
	{
		if(i_Callback == null)
		{
			return;
		}
		AddState(i_State);
		Callback[] l_Callbacks = m_States[i_State];
		l_Callbacks[i_Kind] = (Callback)System.Delegate.Combine(l_Callbacks[i_Kind], i_Callback);
	}

	public int GetCurrentState()
	{
		return m_CurrentState;
	}

	/// <summary>
	/// Setting the current state again does nothing unless forced (then it is left and entered
	/// again). A state nobody registered is entered without callbacks.
	/// </summary>
	public void SetState(int i_State, bool i_Force = false)
	{
		if(m_CurrentState == i_State && !i_Force)
		{
			return;
		}

		Call(m_CurrentState, callback_state_unload);
		m_CurrentState = i_State;
		Call(m_CurrentState, callback_state_load);
	}

	public void OnUpdate()
	{
		Call(m_CurrentState, callback_update);
	}

	/// <summary>Forgets every state and callback.</summary>
	public void Destroy()
	{
		m_States.Clear();
		m_CurrentState = kn_NoState;
	}

	private void Call(int i_State, int i_Kind)
	{
		Callback[] l_Callbacks;
		if(m_States.TryGetValue(i_State, out l_Callbacks) && l_Callbacks[i_Kind] != null)
		{
			l_Callbacks[i_Kind]();
		}
	}
}
