using UnityEngine;

/// <summary>
/// Base of the popups PopupManager shows. A popup enters Intro when it wakes (it is then listed in
/// PopupManager.m_ListCameraPopup by its camera) and leaves in Out (unlisted and destroyed).
/// </summary>
public class AbstractPopup : AbstractMoveButtonScreen
{
	#region Variables
	protected ApplicationManager.ScreenStateMachine m_ScreenStateMachine;
	#endregion

	#region Unity Methods
	protected virtual void Awake()
	{
		m_ScreenStateMachine = new ApplicationManager.ScreenStateMachine();
		m_ScreenStateMachine.AddStateEnter(ApplicationManager.ScreenStateMachine.STATE.Intro, StateIntroEnter);
		m_ScreenStateMachine.AddStateEnter(ApplicationManager.ScreenStateMachine.STATE.Out, StateOutEnter);

		m_ScreenStateMachine.SetState(ApplicationManager.ScreenStateMachine.STATE.Intro, false);
	}

	protected virtual void Start()
	{
	}

	/// <summary>
	/// A popup destroyed without leaving (a level load) is unlisted too.
	/// </summary>
	protected virtual void OnDestroy()
	{
		if (PopupManager.Instance != null)
		{
			PopupManager.Instance.m_ListCameraPopup.Remove(mCamera);
		}
	}
	#endregion

	#region States
	protected virtual void StateIntroEnter()
	{
		PopupManager.Instance.m_ListCameraPopup.Add(mCamera);
	}

	protected virtual void StateOutEnter()
	{
		PopupManager.Instance.m_ListCameraPopup.Remove(mCamera);
		Debug.Log("Popup closed: " + name);
		Destroy(gameObject);
	}
	#endregion

	#region Actions
	/// <summary>
	/// Leaves the popup.
	/// </summary>
	public void ClosePopup()
	{
		m_ScreenStateMachine.SetState(ApplicationManager.ScreenStateMachine.STATE.Out, false);
	}

	/// <summary>
	/// The close button of a popup's view.
	/// </summary>
	public void Button_Close_OnClick()
	{
		PlayButtonSfx();
		ClosePopup();
	}

	protected void PlayButtonSfx()
	{
		FabricManagerExt.Instance.PlaySFX_2D(FabricManagerExt.SoundEvent.BtnClic);
	}
	#endregion
}
