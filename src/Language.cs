/// <summary>
/// Shorthand for the text of a localization id, for code that names texts while it builds data
/// (e.g. the packs' names).
/// </summary>
public static class Language
{
	public static string Get(string i_Id)
	{
		return LocalizationManager.Instance.GetString(i_Id);
	}
}
