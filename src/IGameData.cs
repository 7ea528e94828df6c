using System.IO;

using XmlTool;

/// <summary>
/// A manager whose data is part of the player's profile: ProfileManager loads it when the profile
/// loads and saves it with the profile.
/// </summary>
public interface IGameData
{
	/// <summary>
	/// Writes the manager's part of the profile (inside its own element).
	/// </summary>
	void SaveGame(StreamWriter i_Writer);

	/// <summary>
	/// Reads the manager's part of the profile: its element, or null when the profile has none.
	/// </summary>
	void LoadGame(XmlNode i_Node);
}
