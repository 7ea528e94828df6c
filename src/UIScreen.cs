using UnityEngine;

/// <summary>
/// Base of the menu screens. ApplicationManager calls ShowScreen when the screen is shown and
/// HideScreen when another takes its place; the device's back key reaches the shown screen's
/// AndroidBackButton, where the screen has one.
/// </summary>
public class UIScreen : AbstractMoveButtonScreen
{
	#region Variables
	protected FabricManagerExt m_AudioManager;
	#endregion

	#region Unity Methods
	protected virtual void Awake()
	{
		m_AudioManager = FabricManagerExt.Instance;
	}

	protected virtual void Start()
	{
	}

	protected virtual void Update()
	{
		// Only the shown screen is active, so only it gets the key.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			SendMessage("AndroidBackButton", SendMessageOptions.DontRequireReceiver);
		}
	}

	protected virtual void OnDestroy()
	{
		m_AudioManager = null;
	}
	#endregion

	#region Screen
	public virtual void ShowScreen()
	{
		gameObject.SetActive(true);
		ChangeCameraOnLoad();
	}

	public virtual void HideScreen()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// The UI's input camera moves to this screen's camera.
	/// </summary>
	protected virtual void ChangeCameraOnLoad()
	{
		if (UIManager.instance != null && mCamera != null)
		{
			UIManager.instance.uiCameras[0].camera = mCamera;
		}
	}
	#endregion

	#region Sounds
	protected void PlayButtonSfx()
	{
		m_AudioManager.PlaySFX_2D(FabricManagerExt.SoundEvent.BtnClic);
	}

	protected void PlayBackButtonSfx()
	{
		m_AudioManager.PlaySFX_2D(FabricManagerExt.SoundEvent.BtnBack);
	}
	#endregion
}
