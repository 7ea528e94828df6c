using UnityEngine;

/// <summary>
/// The popup shown while a purchase is under way; it closes on the Messenger event
/// m_CLOSE_LOADING_POPUP.
/// </summary>
public class LoadingPopup : AbstractPopup
{
	public static string m_CLOSE_LOADING_POPUP = "CLOSE_LOADING_POPUP";

	protected override void Awake()
	{
		base.Awake();

		Messenger.AddListener(m_CLOSE_LOADING_POPUP, ClosePopup);
	}

	protected override void OnDestroy()
	{
		Messenger.RemoveListener(m_CLOSE_LOADING_POPUP, ClosePopup);

		base.OnDestroy();
	}
}
