using UnityEngine;

/// <summary>
/// An AbstractGameObject run by a StateMachine: the subclass registers its states in InitSM, the
/// machine is ticked every frame.
/// </summary>
public abstract class AbstractGameObjectWithState : AbstractGameObject
{
	protected StateMachine m_StateMachine;

	#region MonoBehaviour Methods
	protected override void Awake()
	{
		base.Awake();

		m_StateMachine = new StateMachine();
		InitSM();
	}

	protected virtual void Update()
	{
		m_StateMachine.OnUpdate();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		m_StateMachine.Destroy();
	}
	#endregion

	#region StateMachine
	protected abstract void InitSM();

	/// <summary>
	/// Registers a state with its enter, update and exit callbacks (any may be null); the update
	/// callback goes under i_UpdateKind.
	/// </summary>
	protected void AddState(int i_State, Callback i_OnEnter, Callback i_OnUpdate, Callback i_OnExit, int i_UpdateKind)
	{
		m_StateMachine.AddState(i_State);
		m_StateMachine.AddCallback(i_State, StateMachine.callback_state_load, i_OnEnter);
		m_StateMachine.AddCallback(i_State, i_UpdateKind, i_OnUpdate);
		m_StateMachine.AddCallback(i_State, StateMachine.callback_state_unload, i_OnExit);
	}

	public void SetState(int i_State, bool i_Force)
	{
		m_StateMachine.SetState(i_State, i_Force);
	}
	#endregion
}
