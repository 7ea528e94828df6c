// Stand-in for UnityEngine.LayerMask: the project's layer names (NameToLayer). Unity keeps the names
// in the project's settings, which are not part of the scripts: the table below holds Unity's
// built-in layers and the game's own, at the numbers the scripts compare with (20 for the
// interaction colliders, 22 for the player's collider), clear of the GUI's layers
// (GUIConfig.GUI_LAYER: 8 for the HUD, 11 for the popups, 31 for no camera).
namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly string[] s_Names = new string[32];

		static LayerMask()
		{
			s_Names[0] = "Default";
			s_Names[1] = "TransparentFX";
			s_Names[2] = "Ignore Raycast";
			s_Names[4] = "Water";
			s_Names[5] = "UI";
			s_Names[12] = "Floor";
			s_Names[13] = "Floor2";
			s_Names[14] = "Floor3";
			s_Names[15] = "Wall";
			s_Names[16] = "Wall2";
			s_Names[17] = "InterObjs";
			s_Names[18] = "HeavyObjs";
			s_Names[20] = "Collider";
			s_Names[21] = "BreakableWall";
			s_Names[22] = "Player";
			s_Names[23] = "Follower";
		}

		/// <summary>The layer of that name, or -1.</summary>
		public static int NameToLayer(string layerName)
		{
			for (int i = 0; i < s_Names.Length; i++)
				if (s_Names[i] != null && s_Names[i] == layerName) return i;
			return -1;
		}
	}
}
