using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the popups (views under ApplicationConfig.POPUP_PATH) and the yes/no confirmation box.
/// m_ListCameraPopup holds the cameras of the open popups: a count above zero means a popup is open.
/// </summary>
public class PopupManager : MonoBehaviour
{
	#region MessageConfirm
	/// <summary>
	/// What a confirmation box says and what its answers call: the callbacks, and the Messenger
	/// events named by the listener strings. Empty button texts take the generic Yes/No.
	/// </summary>
	public class MessageConfirm
	{
		public string s_Title = string.Empty;
		public string s_Message = string.Empty;
		public string s_TextBtnNo = string.Empty;
		public string s_TextBtnYes = string.Empty;
		public string s_MessageListenerConfirmYes = string.Empty;
		public string s_MessageListenerConfirmNo = string.Empty;
		public Callback s_CallBackYes;
		public Callback s_CallBackNo;
	}
	#endregion

	#region Variables
	static PopupManager m_Instance;

	public List<Camera> m_ListCameraPopup = new List<Camera>();

	private MessageConfirm m_Confirmation;
	private AbstractPopup m_ConfirmationPopup;
	#endregion

	public static PopupManager Instance
	{
		get { return m_Instance; }
	}

	#region Unity Methods
	void Awake()
	{
		if (m_Instance == null)
		{
			m_Instance = this;
		}
		else if (m_Instance != this)
		{
			Destroy(this);
		}
	}

	void OnDestroy()
	{
		if (m_Instance == this)
		{
			m_Instance = null;
		}
	}
	#endregion

	#region Popups
	/// <summary>
	/// Makes the popup from its view; the popup lists itself when it wakes. A popup whose view the
	/// game does not hold is only logged.
	/// </summary>
	public GameObject ShowPopup(ApplicationConfig.POPUP i_Popup)
	{
		Debug.Log("Popup shown: " + i_Popup);

		GameObject l_View = Resources.Load(ApplicationConfig.POPUP_PATH + i_Popup.ToString(), typeof(GameObject)) as GameObject;
		if (l_View == null)
		{
			return null;
		}

		GameObject l_Popup = Instantiate(l_View) as GameObject;
		l_Popup.name = i_Popup.ToString();
		return l_Popup;
	}

	/// <summary>
	/// Shows the yes/no box of i_Message; its buttons answer through ConfirmationYes_OnClick and
	/// ConfirmationNo_OnClick.
	/// </summary>
	public static void AskConfirmation(MessageConfirm i_Message)
	{
		m_Instance.m_Confirmation = i_Message;

		GameObject l_Popup = m_Instance.ShowPopup(ApplicationConfig.POPUP.ConfirmationPopup);
		m_Instance.m_ConfirmationPopup = l_Popup.GetComponent<AbstractPopup>();

		Transform l_Content = m_Instance.m_ConfirmationPopup.mContent;
		l_Content.FindChild("Title").GetComponent<SpriteText>().Text = i_Message.s_Title;
		l_Content.FindChild("Message").GetComponent<SpriteText>().Text = i_Message.s_Message;
		SetButton(l_Content.FindChild("Button_Yes").GetComponent<UIButton>(), i_Message.s_TextBtnYes, "id_Generic_Button_Yes", "ConfirmationYes_OnClick");
		SetButton(l_Content.FindChild("Button_No").GetComponent<UIButton>(), i_Message.s_TextBtnNo, "id_Generic_Button_No", "ConfirmationNo_OnClick");
	}

	static void SetButton(UIButton i_Button, string i_Text, string i_DefaultLocId, string i_Method)
	{
		i_Button.Text = string.IsNullOrEmpty(i_Text) ? LocalizationManager.Instance.GetString(i_DefaultLocId) : i_Text;
		i_Button.scriptWithMethodToInvoke = m_Instance;
		i_Button.methodToInvoke = i_Method;
	}

	public void ConfirmationYes_OnClick()
	{
		MessageConfirm l_Message = CloseConfirmation();
		if (l_Message.s_CallBackYes != null)
		{
			l_Message.s_CallBackYes();
		}
		if (!string.IsNullOrEmpty(l_Message.s_MessageListenerConfirmYes))
		{
			Messenger.Broadcast(l_Message.s_MessageListenerConfirmYes);
		}
	}

	public void ConfirmationNo_OnClick()
	{
		MessageConfirm l_Message = CloseConfirmation();
		if (l_Message.s_CallBackNo != null)
		{
			l_Message.s_CallBackNo();
		}
		if (!string.IsNullOrEmpty(l_Message.s_MessageListenerConfirmNo))
		{
			Messenger.Broadcast(l_Message.s_MessageListenerConfirmNo);
		}
	}

	MessageConfirm CloseConfirmation()
	{
		MessageConfirm l_Message = m_Confirmation;
		m_Confirmation = null;
		m_ConfirmationPopup.ClosePopup();
		m_ConfirmationPopup = null;
		return l_Message;
	}
	#endregion
}
