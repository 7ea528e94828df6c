using UnityEngine;

/// <summary>
/// The toys of a level as their prefabs hold them (built in a LevelScene's With), goldfish of the
/// FollowerFish view, and the touches on the interaction popup.
/// </summary>
public static class Toys
{
	public const int HeavyObjs = 18, Collider = 20;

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

	/// <summary>Coral chosen, and the player's ring's music effect and its harmonica's reach (a trigger telling it what it reaches).</summary>
	public static void Coral(Player player, float reach)
	{
		ProgressionManager.Instance.m_PlayerType = Player.PlayerType.Coral;
		player.m_PlayerRing = LevelScene.Child(player.gameObject, "Ring", 0);
		LevelScene.Clips(LevelScene.Child(player.m_PlayerRing, "FX_Music", 0), 1f, "FX_CoralMusic_On", "FX_CoralMusic_Off");
		SphereCollider harmonica = LevelScene.Child(player.gameObject, "Harmonica", 0).AddComponent<SphereCollider>();
		harmonica.radius = reach;
		harmonica.isTrigger = true;
		harmonica.gameObject.AddComponent<ColliderNotifier>().m_ObjectToNotify = player.gameObject;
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
	/// <summary>
	/// A plate at the point that opens a door (a wall across z at doorZ) for cost fish: its trigger
	/// first (the fish detector), its pad on HeavyObjs (what a block lands on), its parts.
	/// </summary>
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

	#region Car
	/// <summary>
	/// A rev-up car facing +z for cost helpers (towing at its back corners): four wheels, its arrow
	/// (ui), its animation packs, its bumper and its trigger (CarCollider) with their bodies.
	/// </summary>
	public static Car Car(Vector3 at, int cost)
	{
		GameObject root = LevelScene.Box("Car", LevelScene.Wall, at, new Vector3(1.5f, 0.8f, 2.5f));
		((BoxCollider)root.collider).center = Vector3.up * 0.55f;
		root.AddComponent<Rigidbody>();
		Trigger(root, 2f);
		LevelScene.Child(root, "ui", 0);
		GameObject anim = LevelScene.Child(root, "Anim", 0);
		LevelScene.Clips(anim, 0.3f, "Car_GetIn", "Car_HoodOpen", "Car_HoodClose", "Car_Run", "Car_Stop", "Car_Hide", "Car_Spawn");
		LevelScene.Child(anim, "_Shadow", 0);
		LevelScene.Clips(LevelScene.Child(root, "FX_CarImpact", 0), 0.3f, "FX_CarImpact");
		LevelScene.Clips(LevelScene.Child(root, "objCar", 0), 0.3f, "Impact", "Car_BurnOut", "Idle");
		for (int i = 0; i < 4; i++)
		{
			GameObject wheel = LevelScene.Child(root, "Wheel", 0);
			wheel.transform.localPosition = new Vector3(i < 2 ? -0.6f : 0.6f, 0.15f, i % 2 == 0 ? -0.8f : 0.8f);
			wheel.AddComponent<WheelCollider>().radius = 0.3f;
		}
		GameObject bumper = LevelScene.Box("Bumper", 0, at + new Vector3(0f, 0.5f, 1.4f), new Vector3(1.2f, 0.6f, 0.4f), true);
		bumper.transform.parent = root.transform;
		GameObject sensor = LevelScene.Box("CarCollider", 0, at + Vector3.up * 0.55f, new Vector3(1.6f, 1f, 2.6f), true);
		sensor.transform.parent = root.transform;
		sensor.AddComponent<Rigidbody>().isKinematic = true;
		sensor.AddComponent<CarCollider>().mMasterObject = root;
		Car car = root.AddComponent<Car>();
		car.m_FishValue = cost;
		car.m_Bumper = bumper;
		car.m_GoalsToReach = new System.Collections.Generic.List<RevCarGoal>();
		car.m_FishOffsets = new GameObject[cost];
		for (int i = 0; i < cost; i++)
		{
			car.m_FishOffsets[i] = LevelScene.Child(root, "Tow", 0);
			car.m_FishOffsets[i].transform.localPosition = new Vector3(i % 2 == 0 ? -1f : 1f, 0.3f, -2f);
		}
		return car;
	}

	/// <summary>A breakable wall across x at z: its collider, and chunks (bodies held still) in a state child.</summary>
	public static BreakableWall BreakableWall(float z)
	{
		GameObject root = LevelScene.Box("BreakableWall", InputManager.s_BreakableWallLayer, new Vector3(0f, 1f, z), new Vector3(6f, 2f, 0.5f));
		GameObject state = LevelScene.Child(root, "Intact", 0);
		for (int i = 0; i < 3; i++)
		{
			GameObject chunk = LevelScene.Box("Chunk", InputManager.s_BreakableWallLayer, new Vector3(2f * i - 2f, 1f, z), new Vector3(2f, 2f, 0.5f));
			chunk.transform.parent = state.transform;
			chunk.AddComponent<Rigidbody>();
		}
		return root.AddComponent<BreakableWall>();
	}

	/// <summary>A jump ramp whose trigger (z - 1.5 to z + 1.5) holds the wall of its far side at z + 1.</summary>
	public static JumpRamp Ramp(float z)
	{
		GameObject root = LevelScene.Box("JumpRamp", HeavyObjs, new Vector3(0f, 0.5f, z), new Vector3(4f, 1f, 3f), true);
		root.tag = "JumpRamp";
		GameObject wall = LevelScene.Box("RampWall", LevelScene.Wall, new Vector3(0f, 0.5f, z + 1f), new Vector3(4f, 1f, 0.2f));
		wall.transform.parent = root.transform;
		JumpRamp ramp = root.AddComponent<JumpRamp>();
		ramp.m_WallCollider = wall.collider;
		return ramp;
	}

	/// <summary>A goal of the car across its way at z: reached, the car respawns at the point given and launches at that speed.</summary>
	public static RevCarGoal Goal(float z, Vector3 respawn, float speed)
	{
		RevCarGoal goal = LevelScene.Box("Goal", HeavyObjs, new Vector3(0f, 0.5f, z), new Vector3(6f, 1f, 1f), true).AddComponent<RevCarGoal>();
		goal.m_RespawnPoint = new GameObject("RespawnPoint").transform;
		goal.m_RespawnPoint.position = respawn;
		goal.m_Speed = speed;
		return goal;
	}

	/// <summary>A wall across x at z, in a level group (the car only stops at walls that have a parent).</summary>
	public static GameObject Wall(float z)
	{
		GameObject wall = LevelScene.Box("Wall", LevelScene.Wall, new Vector3(0f, 1f, z), new Vector3(10f, 2f, 1f));
		wall.transform.parent = new GameObject("Walls").transform;
		return wall;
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

	#region Robot and monkey
	/// <summary>A prefab the toys instantiate, kept in an inactive holder so that it does not run itself.</summary>
	static GameObject Prefab<T>(string name) where T : Component
	{
		GameObject holder = new GameObject("Prefabs");
		holder.SetActive(false);
		GameObject prefab = LevelScene.Child(holder, name, 0);
		prefab.AddComponent<T>();
		return prefab;
	}

	static PathPoint[] Path(Vector3[] points)
	{
		PathPoint[] path = new PathPoint[points.Length];
		for (int i = 0; i < points.Length; i++)
		{
			path[i] = new GameObject("PathPoint").AddComponent<PathPoint>();
			path[i].transform.position = points[i];
		}
		return path;
	}

	/// <summary>
	/// A walking toy's body in the level's enemies group: its capsule on HeavyObjs, its kinematic
	/// body, its detection trigger and the bumper that turns it (HeavyObjCollisionDetector).
	/// </summary>
	static GameObject Walker(string name, Vector3 at)
	{
		GameObject root = new GameObject(name);
		root.layer = HeavyObjs;
		root.transform.position = at;
		root.transform.parent = new GameObject("Enemies").transform;
		CapsuleCollider capsule = root.AddComponent<CapsuleCollider>();
		capsule.radius = 0.5f;
		capsule.height = 1.6f;
		capsule.center = Vector3.up * 0.8f;
		Rigidbody body = root.AddComponent<Rigidbody>();
		body.isKinematic = true;
		body.useGravity = false;
		SphereCollider detector = LevelScene.Child(root, "Detector", 0).AddComponent<SphereCollider>();
		detector.radius = 3f;
		detector.isTrigger = true;
		GameObject bumper = LevelScene.Box("Bumper", HeavyObjs, at + Vector3.up * 0.3f, new Vector3(1.2f, 0.6f, 1.2f));
		bumper.transform.parent = root.transform;
		bumper.AddComponent<HeavyObjCollisionDetector>();
		return root;
	}

	/// <summary>A toy robot walking its path at 2 units a second, pausing half a second at each point.</summary>
	public static ToyRobot Robot(Vector3 at, bool loop, params Vector3[] path)
	{
		GameObject root = Walker("ToyRobot", at);
		ToyRobot robot = root.AddComponent<ToyRobot>();
		robot.m_Speed = 2f;
		robot.m_PauseTime = 0.5f;
		robot.m_PathLoop = loop;
		robot.m_PathPoints = Path(path);
		robot.m_CollisionDetector = root.transform.FindChild("Detector").collider;
		robot.m_AnimationBody = LevelScene.Clips(LevelScene.Child(root, "Body", 0), 1f, "Vacuum", "Idle", "Walk", "Turn", "WalkVacuumAdd", "RobotDance_WithSound");
		robot.m_CapturedFish = LevelScene.Child(root, "Captured", 0);
		LevelScene.Clips(LevelScene.Child(robot.m_CapturedFish, "Fish", 0), 1f, "Idle_02");
		robot.mFishtankAnim = LevelScene.Clips(LevelScene.Child(root, "Tank", 0), 0.5f, "FX_FishCaptured_ON");
		robot.mRefAliveRobot = LevelScene.Child(root, "Alive", 0);
		robot.mRefDeathRobot = LevelScene.Child(root, "Dead", 0);
		robot.mRefVFXDeath = LevelScene.Child(root, "DeathFX", 0);
		robot.m_RefCrushedRobot = LevelScene.Child(root, "Crushed", 0);
		robot.mRefVacuumFX = LevelScene.Clips(LevelScene.Child(root, "VacuumFX", 0), 0.5f, "FX_Vacuum_ON", "FX_Vacuum_OFF");
		robot.mRefRedEyesFX = LevelScene.Clips(LevelScene.Child(root, "Eyes", 0), 0.5f, "FX_RobotGlow_ON", "FX_RobotGlow_OFF", "FX_RobotGlow_DANCE");
		robot.m_VacuumArm = LevelScene.Child(root, "Arm", 0).transform;
		robot.m_VacuumArm.localPosition = new Vector3(0f, 0.8f, 0.8f);
		robot.m_ToyVacuum = Prefab<ToyVacuum>("ToyVacuum");
		return robot;
	}

	/// <summary>A toy monkey walking its path at 2 units a second, pausing half a second at each point.</summary>
	public static ToyMonkey Monkey(Vector3 at, bool loop, params Vector3[] path)
	{
		GameObject root = Walker("ToyMonkey", at);
		ToyMonkey monkey = root.AddComponent<ToyMonkey>();
		monkey.m_Speed = 2f;
		monkey.m_PauseTime = 0.5f;
		monkey.m_PathLoop = loop;
		monkey.m_PathPoints = Path(path);
		monkey.m_CollisionDetector = root.transform.FindChild("Detector").collider;
		monkey.m_AnimationBody = LevelScene.Clips(LevelScene.Child(root, "Body", 0), 1f, "Dance", "Destoyed", "Vacuum", "Walk_Sound", "Turn");
		monkey.m_StunAnim = LevelScene.Clips(LevelScene.Child(root, "Stun", 0), 0.5f, "IN", "Loop");
		monkey.m_DanceAnim = LevelScene.Clips(LevelScene.Child(root, "Glow", 0), 0.5f, "FX_RobotGlow_DANCE", "FX_RobotGlow_OFF");
		monkey.mFX_animation = LevelScene.Clips(LevelScene.Child(root, "Cymbals", 0), 0.2f, "FX_ToyMonkey_CymbalClash");
		monkey.m_CapturedFish = LevelScene.Child(root, "Captured", 0);
		LevelScene.Clips(LevelScene.Child(monkey.m_CapturedFish, "Fish", 0), 1f, "Idle_02");
		monkey.m_MonkeyBag = LevelScene.Child(root, "Bag", 0).transform;
		monkey.m_MonkeyBag.localPosition = new Vector3(0f, 1f, -0.5f);
		monkey.m_TakePoint = LevelScene.Child(root, "TakePoint", 0).transform;
		monkey.m_TakePoint.localPosition = new Vector3(0f, 0.8f, 1f);
		monkey.m_ToyMonkeyGrab = Prefab<ToyMonkeyGrab>("ToyMonkeyGrab");
		return monkey;
	}
	#endregion
}
