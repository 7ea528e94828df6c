using UnityEngine;

/// <summary>
/// The game's audio (IN PROGRESS: declarations only until the Fabric stand-in is merged).
/// </summary>
public class FabricManagerExt : MonoBehaviour
{
	public enum SoundEvent
	{
		// UI
		BtnClic,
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

	private static FabricManagerExt m_Instance;
	public static FabricManagerExt Instance
	{
		get
		{
			return m_Instance;
		}
	}

	public Fabric.GroupComponent m_SfxGame;

	public void PlaySFX_2D(SoundEvent i_Event, float i_Delay = 0f) { }
	public void StopSFX_2D(SoundEvent i_Event) { }
	public void PlaySFX_3D(SoundEvent i_Event, GameObject i_Object, float i_Delay = 0f) { }
	public void StopSFX_3D(SoundEvent i_Event, GameObject i_Object) { }
	public void ChangeVolume_3D(SoundEvent i_Event, float i_Volume, GameObject i_Object) { }
	public void ChangePitch(SoundEvent i_Event, float i_Pitch, GameObject i_Object) { }
	public void PlayMusic(SoundEvent i_Music, bool i_FromStart = false) { }
	public void StopMusic() { }
	public void MuteMusic(bool i_Mute) { }
	public void MuteSfx(bool i_Mute) { }
	public bool FindIfAtPlay(SoundEvent i_Event) { return false; }
	public void AddAudioGamePachinko(bool i_Add) { }
}
