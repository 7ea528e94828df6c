using UnityEngine;

using System;
using System.Collections.Generic;
using System.IO;

using XmlTool;

/// <summary>
/// The player's profile: the managers that hold saved data (IGameData) register here; LoadGame
/// hands each its part of the profile file, SaveGame writes every part back. A manager that
/// registers once the profile is loaded gets its LoadGame at once.
/// </summary>
public class ProfileManager : BaseManager
{
	/// <summary>
	/// The type of ProgressionManager's m_ExecutionOrder setting; the game names no value of it, and
	/// the managers load and save in the order they registered.
	/// </summary>
	public enum ExecutionOrder
	{
	}

	private static string s_ProfileFile = "Profile.xml";
	private static string s_RootName = "Profile";

	private static ProfileManager m_Instance;
	public static ProfileManager Instance
	{
		get
		{
			return m_Instance;
		}
	}

	private List<IGameData> m_GameDataList = new List<IGameData>();
	private XmlNode m_Profile;
	private bool m_IsLoaded = false;

	#region Unity
	protected override void Awake()
	{
		base.Awake();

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
			base.OnDestroy();
			m_Instance = null;
		}
	}
	#endregion

	#region Registration
	public void Register(IGameData i_GameData)
	{
		if (m_GameDataList.Contains(i_GameData))
		{
			return;
		}
		m_GameDataList.Add(i_GameData);

		if (m_IsLoaded)
		{
			i_GameData.LoadGame(GetPart(i_GameData));
		}
	}

	public void Unregister(IGameData i_GameData)
	{
		m_GameDataList.Remove(i_GameData);
	}
	#endregion

	#region Save / Load
	private string ProfilePath
	{
		get
		{
			return Application.persistentDataPath + "/" + s_ProfileFile;
		}
	}

	/// <summary>
	/// Reads the profile file (none or a damaged one: an empty profile) and loads every registered
	/// manager with its part.
	/// </summary>
	public void LoadGame()
	{
		m_Profile = null;
		if (File.Exists(ProfilePath))
		{
			try
			{
				m_Profile = XmlNode.Parse(File.ReadAllText(ProfilePath));
			}
			catch (Exception e)
			{
				Debug.LogError("ProfileManager::LoadGame reading " + s_ProfileFile + ": " + e.Message);
			}
		}
		m_IsLoaded = true;

		foreach (IGameData gameData in m_GameDataList.ToArray())
		{
			gameData.LoadGame(GetPart(gameData));
		}
	}

	/// <summary>
	/// Writes the profile file: one element per registered manager, named after its type, holding
	/// what the manager writes.
	/// </summary>
	public void SaveGame()
	{
		using (StreamWriter writer = new StreamWriter(ProfilePath, false))
		{
			writer.WriteLine("<" + s_RootName + ">");
			foreach (IGameData gameData in m_GameDataList.ToArray())
			{
				string name = gameData.GetType().Name;
				writer.WriteLine("<" + name + ">");
				gameData.SaveGame(writer);
				writer.WriteLine("</" + name + ">");
			}
			writer.WriteLine("</" + s_RootName + ">");
		}
	}

	private XmlNode GetPart(IGameData i_GameData)
	{
		return m_Profile != null ? m_Profile.GetChild(i_GameData.GetType().Name) : null;
	}
	#endregion
}
