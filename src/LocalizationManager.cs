using UnityEngine;

/// <summary>
/// The texts shown for localization ids. No translation table ships with the game: the text of
/// an id is the id itself.
/// </summary>
public class LocalizationManager : BaseManager
{
	private static LocalizationManager m_Instance;
	public static LocalizationManager Instance
	{
		get
		{
			return m_Instance;
		}
	}

	#region Unity
	protected override void Awake()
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

	protected override void OnDestroy()
	{
		if (m_Instance == this)
		{
			m_Instance = null;
		}
	}
	#endregion

	public string GetString(string i_Id)
	{
		return i_Id;
	}
}
