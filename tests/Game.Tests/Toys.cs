using UnityEngine;

/// <summary>
/// The toys of a level as their prefabs hold them (built in a LevelScene's With), goldfish of the
/// FollowerFish view, and the touches on the interaction popup.
/// </summary>
public static class Toys
{
	public const int HeavyObjs = 14, Collider = 20;

	/// <summary>Goldfish of the FollowerFish view in a row along x from the point.</summary>
	public static Follower[] Fish(int count, Vector3 at)
	{
		GameObject view = Resources.Load<GameObject>("Character/FollowerFish");
		Follower[] fish = new Follower[count];
		for (int i = 0; i < count; i++)
		{
			GameObject go = (GameObject)Object.Instantiate(view);
			go.transform.position = at + Vector3.right * (0.6f * i);
			fish[i] = go.GetComponent<Follower>();
		}
		return fish;
	}

	/// <summary>
	/// The player's follow collider (LevelScene gives it only its body) as the player prefab holds
	/// it: a sphere on the Player layer that follows the player and hands it its contacts.
	/// </summary>
	public static void PlayerCollider(Player player)
	{
		GameObject go = player.oPlayerCollider.gameObject;
		go.AddComponent<SphereCollider>().radius = 0.5f;
		go.AddComponent<PlayerCollider>().mMasterObject = player.gameObject;
	}

	/// <summary>Taps the box the interaction popup shows (Confirmed or Denied) through the HUD camera.</summary>
	public static void TapPopup()
	{
		InteractionPopup popup = HUDGameScreen.Instance.m_InteractivePopup;
		GameObject box = popup.m_Confirmed.activeSelf ? popup.m_Confirmed : popup.m_Denied;
		Vector3 s = HUDGameScreen.Instance.mCamera.WorldToScreenPoint(box.transform.position);
		Input.SetTouch(new Vector2(s.x, s.y));
		LevelScene.Frames(1);
		LevelScene.Release();
	}

	/// <summary>What the game logs as errors while it runs the action.</summary>
	public static string ErrorLog(System.Action action)
	{
		System.IO.TextWriter error = System.Console.Error;
		System.IO.StringWriter log = new System.IO.StringWriter();
		System.Console.SetError(log);
		try { action(); }
		finally { System.Console.SetError(error); }
		return log.ToString();
	}

	/// <summary>An interaction trigger (layer 20) under the object, as the player's catcher finds it.</summary>
	public static SphereCollider Trigger(GameObject parent, float radius)
	{
		SphereCollider trigger = LevelScene.Child(parent, "Trigger", Collider).AddComponent<SphereCollider>();
		trigger.radius = radius;
		trigger.isTrigger = true;
		return trigger;
	}

	#region Pressure plate
	/// <summary>A plate at the point that opens a door (a wall across z at doorZ) for cost fish.</summary>
	public static PressurePlate Plate(Vector3 at, int cost, float doorZ)
	{
		GameObject root = new GameObject("PressurePlate");
		root.transform.position = at;
		LevelScene.Box("Trigger", Collider, at, new Vector3(3f, 1f, 3f), true).transform.parent = root.transform;
		LevelScene.Box("Pad", HeavyObjs, at, new Vector3(2f, 0.4f, 2f)).transform.parent = root.transform;
		PressurePlate plate = root.AddComponent<PressurePlate>();
		plate.m_FishValue = cost;
		plate.m_FishValueDisplay = LevelScene.Child(root, "Count", 0).AddComponent<SpriteText>();
		plate.m_Plate = LevelScene.Clips(LevelScene.Child(root, "Plate", 0), 0.5f, "Down", "Up");
		plate.m_BackPlatePart = LevelScene.Child(root, "Back", 0);
		plate.m_BackPlatePart.AddComponent<MeshRenderer>();
		plate.m_MeshCollider = LevelScene.Child(root, "Mesh", 0).AddComponent<MeshCollider>();
		plate.m_MeshCollider.transform.localPosition = Vector3.down * 0.5f;
		plate.m_BlockCheatCollider = LevelScene.Child(root, "Cheat", 0).AddComponent<BoxCollider>();
		((BoxCollider)plate.m_BlockCheatCollider).size = new Vector3(2f, 0.1f, 2f);
		plate.m_TrailObstacle = LevelScene.Child(root, "Obstacle", LevelScene.Wall).AddComponent<BoxCollider>();
		plate.m_TrailObstacle.enabled = false;
		plate.m_PlateFX = LevelScene.Clips(LevelScene.Child(root, "FX", 0), 0.5f, "FX_PressurePlate_ON");
		plate.m_PlateToWallFX = LevelScene.Child(root, "ToWall", 0).AddComponent<ParticleEmitter>();
		GameObject door = new GameObject("Door");
		door.transform.position = new Vector3(at.x, 1f, doorZ);
		LevelScene.Box("DoorWall", LevelScene.Wall, door.transform.position, new Vector3(6f, 2f, 1f)).transform.parent = door.transform;
		plate.m_Wall = LevelScene.Clips(door, 1f, "In_Sound", "Out_Sound");
		return plate;
	}
	#endregion

	#region Forklift
	/// <summary>A forklift whose plate (at z + 2.5) lifts from the first floor to the second for cost fish.</summary>
	public static PressureBridge Forklift(Vector3 at, int cost)
	{
		GameObject root = new GameObject("Forklift");
		root.transform.position = at;
		PressureBridge lift = root.AddComponent<PressureBridge>();
		lift.m_FishValue = cost;
		lift.m_FloorStart = InputManager.Floor.knFirst;
		lift.m_FloorEnd = InputManager.Floor.knSecond;
		lift.m_FishValueDisplay = LevelScene.Child(root, "Count", 0).AddComponent<SpriteText>();
		lift.m_Collider = LevelScene.Box("Trigger", Collider, at, new Vector3(3f, 2f, 3f), true);
		lift.m_Collider.transform.parent = root.transform;
		lift.m_Select = LevelScene.Child(root, "Select", 0);
		lift.m_Plate = LevelScene.Child(root, "Plate", 0);
		lift.m_Plate.transform.localPosition = new Vector3(0f, 0f, 2.5f);
		lift.m_PlateFloor = LevelScene.Child(lift.m_Plate, "PlateFloor", LevelScene.Floor);
		lift.m_PlateFloor.AddComponent<BoxCollider>().size = new Vector3(4f, 0.2f, 4f);
		return lift;
	}
	#endregion

	#region Toy block
	/// <summary>A 2-unit block for cost helpers, its top a floor.</summary>
	public static ToyBlock Block(Vector3 at, int cost)
	{
		GameObject root = LevelScene.Box("ToyBlock", HeavyObjs, at, new Vector3(2f, 2f, 2f));
		root.AddComponent<Rigidbody>().isKinematic = true;
		Trigger(root, 2f);
		GameObject top = LevelScene.Child(root, "Top", LevelScene.Floor);
		top.transform.localPosition = Vector3.up;
		BoxCollider topCollider = top.AddComponent<BoxCollider>();
		topCollider.size = new Vector3(2f, 0.1f, 2f);
		ToyBlock block = root.AddComponent<ToyBlock>();
		block.m_FishValue = cost;
		block.m_FloorObject = top;
		block.m_FloorCollider = topCollider;
		block.m_BlockRing = LevelScene.Child(root, "Ring", 0);
		block.m_BlockAnimation = LevelScene.Clips(LevelScene.Child(root, "Anim", 0), 0.5f, "IN", "Loop", "OUT");
		block.m_BlockTarget = LevelScene.Clips(new GameObject("BlockTarget"), 0.5f, "FX_ToyBlockTarget_DROP", "FX_ToyBlockTarget_RELEASE", "FX_ToyBlockTarget_OFF");
		return block;
	}
	#endregion
}
