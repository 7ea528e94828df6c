using UnityEngine;

using System.Collections;

using Fabric;

/// <summary>
/// The game's audio, over Fabric: each SoundEvent is the Fabric event of the same name, posted on
/// the manager's own object (2D sounds and the music) or on the object that makes it (3D sounds).
/// Fabric's mixer components "Music", "Sfx" (every sound effect) and "SfxGame" (the sounds of a
/// level) carry the mutes. The daily bonus sounds (the "pa_" events) play only while their sound
/// bank, added by the mini-game (AddAudioGamePachinko), is loaded, and on it: the bank and its
/// sounds go with the level.
/// </summary>
public class FabricManagerExt : MonoBehaviour
{
	public enum SoundEvent
	{
		// UI
		BtnClic,
		BtnBack,
		ui_gf_walkie,
		ui_gf_walkie_in,
		// Music and stingers
		mus_gf_menu,
		mus_gf_harmonica,
		stng_gf_win,
		// Fish
		sfx_gf_captured,
		sfx_gf_collect,
		sfx_gf_wiz,
		vo_gf_action,
		vo_gf_captured,
		vo_gf_join,
		vo_gf_lift,
		rs_gf_btm_pop,
		rs_gf_cheer,
		// Bubbles
		BubbleBad,
		BubbleGood,
		bb_gf_pop,
		bb_gf_tap,
		// Hamster tube
		ht_gf_in,
		ht_gf_loop_2D,
		ht_gf_loop_3D,
		ht_gf_out,
		ht_gf_rollover,
		// Interactive objects
		imo_gf_form01,
		imo_gf_form02,
		io_gf_forklift_in,
		io_gf_forklift_loop,
		io_gf_forklift_out,
		io_gf_plate_active,
		io_gf_plate_active02,
		bw_gf_smash,
		mo_gf_drop,
		mo_gf_in,
		// Rev-up car
		ruc_gf_impact,
		ruc_gf_land,
		ruc_gf_ramp,
		ruc_gf_release,
		ruc_gf_rev,
		ruc_gf_tap01,
		RUC_GF_ROLL,
		// Toy monkey
		mk_gf_capture,
		mk_gf_dance,
		mk_gf_destroyed,
		mk_gf_move,
		mk_gf_turn,
		// Toy robot
		tr_gf_capture,
		tr_gf_destroyed,
		tr_gf_move_loop,
		tr_gf_move_start,
		tr_gf_turn,
		tr_gf_vaccume,
		tr_gf_vaccume_in,
		// Daily bonus
		pa_gf_bronze,
		pa_gf_catch01,
		pa_gf_gold,
		pa_gf_marble_up,
		pa_gf_random,
		pa_gf_silver,
		pa_gf_unique
	}

	private static string s_MusicComponent = "Music";
	private static string s_SfxComponent = "Sfx";
	private static string s_SfxGameComponent = "SfxGame";
	private static string s_PachinkoEventPrefix = "pa_";

	private static FabricManagerExt m_Instance;
	public static FabricManagerExt Instance
	{
		get
		{
			return m_Instance;
		}
	}

	/// <summary>
	/// The sounds of a level (muted while a dialog plays).
	/// </summary>
	public GroupComponent m_SfxGame;

	private GroupComponent m_Music;
	private GroupComponent m_Sfx;
	private bool m_HasMusic = false;
	private SoundEvent m_CurrentMusic;
	private GameObject m_AudioGamePachinko;

	#region Unity
	void Awake()
	{
		if (m_Instance == null)
		{
			m_Instance = this;
			m_Music = FabricManager.Instance.GetComponentByName(s_MusicComponent);
			m_Sfx = FabricManager.Instance.GetComponentByName(s_SfxComponent);
			m_SfxGame = FabricManager.Instance.GetComponentByName(s_SfxGameComponent);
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

	#region Sound effects
	/// <summary>
	/// Plays the sound, not positioned, after i_Delay seconds.
	/// </summary>
	public void PlaySFX_2D(SoundEvent i_Event, float i_Delay = 0f)
	{
		Post(i_Event, EventAction.PlaySound, null, null, i_Delay);
	}

	public void StopSFX_2D(SoundEvent i_Event)
	{
		Post(i_Event, EventAction.StopSound, null, null, 0f);
	}

	/// <summary>
	/// Plays the sound on i_Object (it follows the object and stops with it), after i_Delay seconds.
	/// </summary>
	public void PlaySFX_3D(SoundEvent i_Event, GameObject i_Object, float i_Delay = 0f)
	{
		Post(i_Event, EventAction.PlaySound, null, i_Object, i_Delay);
	}

	public void StopSFX_3D(SoundEvent i_Event, GameObject i_Object)
	{
		Post(i_Event, EventAction.StopSound, null, i_Object, 0f);
	}

	/// <summary>
	/// Sets the volume (0 to 1) of the sound playing on i_Object, without stopping it.
	/// </summary>
	public void ChangeVolume_3D(SoundEvent i_Event, float i_Volume, GameObject i_Object)
	{
		Post(i_Event, EventAction.SetVolume, i_Volume, i_Object, 0f);
	}

	public void ChangePitch(SoundEvent i_Event, float i_Pitch, GameObject i_Object)
	{
		Post(i_Event, EventAction.SetPitch, i_Pitch, i_Object, 0f);
	}

	/// <summary>
	/// Whether the sound plays anywhere.
	/// </summary>
	public bool FindIfAtPlay(SoundEvent i_Event)
	{
		return FabricManager.Instance.IsEventActive(i_Event.ToString(), null);
	}

	public void MuteSfx(bool i_Mute)
	{
		m_Sfx.Mute = i_Mute;
	}

	/// <summary>
	/// Loads (true) or unloads the daily bonus sound bank; a loaded bank goes with the level.
	/// </summary>
	public void AddAudioGamePachinko(bool i_Add)
	{
		if (i_Add && m_AudioGamePachinko == null)
		{
			m_AudioGamePachinko = new GameObject("AudioGamePachinko");
		}
		else if (!i_Add && m_AudioGamePachinko != null)
		{
			Destroy(m_AudioGamePachinko);
			m_AudioGamePachinko = null;
		}
	}

	private void Post(SoundEvent i_Event, EventAction i_Action, object i_Parameter, GameObject i_Object, float i_Delay)
	{
		if (i_Event.ToString().StartsWith(s_PachinkoEventPrefix))
		{
			if (m_AudioGamePachinko == null)
			{
				return;
			}
			if (i_Object == null)
			{
				i_Object = m_AudioGamePachinko;
			}
		}
		if (i_Delay > 0f)
		{
			StartCoroutine(PostDelayed(i_Event, i_Action, i_Parameter, i_Object, i_Delay));
			return;
		}
		FabricManager.Instance.PostEvent(i_Event.ToString(), i_Action, i_Parameter, i_Object);
	}

	private IEnumerator PostDelayed(SoundEvent i_Event, EventAction i_Action, object i_Parameter, GameObject i_Object, float i_Delay)
	{
		yield return new WaitForSeconds(i_Delay);
		Post(i_Event, i_Action, i_Parameter, i_Object, 0f);
	}
	#endregion

	#region Music
	/// <summary>
	/// Plays i_Music in place of the music playing; the same music already playing goes on,
	/// unless i_FromStart.
	/// </summary>
	public void PlayMusic(SoundEvent i_Music, bool i_FromStart = false)
	{
		if (m_HasMusic && m_CurrentMusic == i_Music && !i_FromStart && FindIfAtPlay(i_Music))
		{
			return;
		}
		StopMusic();
		m_HasMusic = true;
		m_CurrentMusic = i_Music;
		Post(i_Music, EventAction.PlaySound, null, null, 0f);
	}

	public void StopMusic()
	{
		if (m_HasMusic)
		{
			m_HasMusic = false;
			Post(m_CurrentMusic, EventAction.StopSound, null, null, 0f);
		}
	}

	public void MuteMusic(bool i_Mute)
	{
		m_Music.Mute = i_Mute;
	}
	#endregion
}
