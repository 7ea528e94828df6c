using UnityEngine;

/// <summary>
/// The player's sound options: music and sound effects, each on (1) or off (0). They are kept in
/// PlayerPrefs, so they survive a restart, and applied to the audio through FabricManagerExt when
/// changed and on ResetVolume (each screen and level calls it when it starts).
/// </summary>
public class OptionsManager : BaseManager
{
	private static string s_MusicVolumeKey = "MusicVolume";
	private static string s_SoundFXKey = "SoundFX";

	private static OptionsManager m_Instance;
	public static OptionsManager Instance
	{
		get
		{
			return m_Instance;
		}
	}

	private int m_MusicVolume = 1;
	private int m_SoundFX = 1;

	public int MusicVolume
	{
		get
		{
			return m_MusicVolume;
		}
		set
		{
			m_MusicVolume = value;
			PlayerPrefs.SetInt(s_MusicVolumeKey, value);
			PlayerPrefs.Save();
			FabricManagerExt.Instance.MuteMusic(m_MusicVolume == 0);
		}
	}

	public int SoundFX
	{
		get
		{
			return m_SoundFX;
		}
		set
		{
			m_SoundFX = value;
			PlayerPrefs.SetInt(s_SoundFXKey, value);
			PlayerPrefs.Save();
			FabricManagerExt.Instance.MuteSfx(m_SoundFX == 0);
		}
	}

	#region Unity
	protected override void Awake()
	{
		base.Awake();

		if (m_Instance == null)
		{
			m_Instance = this;
			m_MusicVolume = PlayerPrefs.GetInt(s_MusicVolumeKey, 1);
			m_SoundFX = PlayerPrefs.GetInt(s_SoundFXKey, 1);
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

	/// <summary>
	/// Applies the saved options to the audio again.
	/// </summary>
	public void ResetVolume()
	{
		FabricManagerExt.Instance.MuteMusic(m_MusicVolume == 0);
		FabricManagerExt.Instance.MuteSfx(m_SoundFX == 0);
	}
}
