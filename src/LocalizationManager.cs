/// <summary>
/// The texts shown for localization ids. No translation table ships with the game: the text of
/// an id is the id itself.
/// </summary>
public class LocalizationManager
{
	private static readonly LocalizationManager m_Instance = new LocalizationManager();
	public static LocalizationManager Instance
	{
		get
		{
			return m_Instance;
		}
	}

	public string GetString(string i_Id)
	{
		return i_Id;
	}
}
