using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A level as its scene holds it: a floor (layer 12) and a wall (layer 15), the Player, the EndPoint,
/// RefManager, LevelManager with its HUD view, GoldfishManager, the trail object (TrackManager,
/// SplineTrailRenderer, TrailManager) and the main camera with CameraManager. A test adds its own
/// objects with With (they are built in the same scene, before anything wakes), then, after Boot(),
/// Load registers the scene under the level's name and loads it as the game does (ProgressionManager.Goto).
/// </summary>
public class LevelScene
{
	public const int Floor = 12, Wall = 15, Interactive = 20, PlayerLayer = 22;

	public Vector3 PlayerStart = new Vector3(0f, 0.5f, 0f);
	public Vector3 EndPosition = new Vector3(0f, 0.5f, 20f);
	/// <summary>The wall's x (it runs along z).</summary>
	public float WallX = 10f;
	/// <summary>The length of the camera's intro move (its default clip); none when zero.</summary>
	public float IntroLength = 0f;

	// Set when the scene is built.
	public Player Player;
	public EndPoint EndPoint;
	public Camera Camera;

	readonly List<Action> m_Extras = new List<Action>();

	/// <summary>More objects of the level (followers, interactive objects...), built with the scene.</summary>
	public LevelScene With(Action build)
	{
		m_Extras.Add(build);
		return this;
	}

	/// <summary>Loads the level (its pack and index in GameConfig) and runs the given seconds (the intro).</summary>
	public void Load(ulong level = 2, int pack = 0, float seconds = 1f)
	{
		Register(level, pack);
		ProgressionManager.Instance.Goto(level, pack);
		EngineHost.Run(seconds);
	}

	/// <summary>Registers the scene under the level's name, for the game to load when it starts the level.</summary>
	public LevelScene Register(ulong level = 2, int pack = 0)
	{
		EngineHost.RegisterScene(GameConfig.m_PACK_LIST[pack].m_tabLevel[level].m_levelName, Build);
		return this;
	}

	void Build()
	{
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		Camera = cam.AddComponent<Camera>();
		Camera.fieldOfView = 60f;
		cam.transform.position = new Vector3(0f, 20f, -11.5f);
		cam.transform.rotation = Quaternion.Euler(60f, 0f, 0f);
		Animation camAnim = cam.AddComponent<Animation>();
		if (IntroLength > 0f)
		{
			camAnim.playAutomatically = false;
			camAnim.clip = Clips(cam, IntroLength, "Intro").GetClip("Intro");
		}
		cam.AddComponent<CameraManager>();

		Box("Floor", Floor, new Vector3(0f, -0.5f, 0f), new Vector3(100f, 1f, 100f));
		Box("Wall", Wall, new Vector3(WallX, 1f, 0f), new Vector3(1f, 2f, 100f));

		Player = MakePlayer(PlayerStart);

		GameObject end = Box("EndPoint", 0, EndPosition, new Vector3(2f, 2f, 2f), true);
		end.tag = "EndPoint";
		EndPoint = end.AddComponent<EndPoint>();

		// Before RefManager: the pooled goldfish it makes find their manager when they wake.
		new GameObject("GoldfishManager").AddComponent<GoldfishManager>();

		GameObject bubble = new GameObject("BubblePrefab");
		bubble.transform.position = new Vector3(-500f, -500f, -500f);
		GameObject visual = Child(bubble, "Visual", 0);
		visual.AddComponent<MeshRenderer>();
		bubble.AddComponent<Bubble>().mRefVisual = visual.transform;
		new GameObject("RefManager").AddComponent<RefManager>().m_BubblePrefab = bubble;

		LevelManager lm = new GameObject("LevelManager").AddComponent<LevelManager>();
		lm.m_RefHudGameScreen = Resources.Load<HUDGameScreen>("GUI/HUDGameScreen");
		lm.m_RefCollectableManager = new GameObject("CollectableManager").AddComponent<CollectableManager>();

		GameObject trail = new GameObject("Trail");
		trail.AddComponent<TrackManager>();
		trail.AddComponent<SplineTrailRenderer>();
		trail.AddComponent<TrailManager>().m_TrackedObject = Player;

		foreach (Action extra in m_Extras) extra();
	}

	#region Objects
	public static GameObject Box(string name, int layer, Vector3 position, Vector3 size, bool trigger = false)
	{
		GameObject go = new GameObject(name);
		go.layer = layer;
		go.transform.position = position;
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = trigger;
		return go;
	}

	public static GameObject Child(GameObject parent, string name, int layer)
	{
		GameObject go = new GameObject(name);
		go.layer = layer;
		go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		return go;
	}

	/// <summary>A goldfish of the level (the FollowerFish view) waiting at that point.</summary>
	public static Follower AddFollower(Vector3 position)
	{
		GameObject fish = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Character/FollowerFish"));
		fish.transform.position = position;
		return fish.GetComponent<Follower>();
	}

	/// <summary>An animation holding states of those names (clips are art: only their length is there).</summary>
	public static Animation Clips(GameObject go, float length, params string[] names)
	{
		Animation anim = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
		foreach (string name in names)
		{
			AnimationClip clip = new AnimationClip();
			clip.name = name;
			clip.length = length;
			clip.wrapMode = name.EndsWith("_01") && (name.StartsWith("Idle") || name.StartsWith("Swim")) ? WrapMode.Loop : WrapMode.Once;
			anim.AddClip(clip, name);
		}
		return anim;
	}

	static Player MakePlayer(Vector3 position)
	{
		GameObject go = new GameObject("Player");
		go.layer = PlayerLayer;
		go.transform.position = position;
		go.AddComponent<Rigidbody>().useGravity = false;
		SphereCollider body = go.AddComponent<SphereCollider>();
		body.radius = 0.5f;

		GameObject model = Child(go, "Model", PlayerLayer);
		Animation anim = Clips(model, 1f, "Idle_01", "Swim_01");
		Clips(model, 0.5f, "Start_01", "Happy_01", "Bubble_01", "Fall_IN", "Fall", "Fall_OUT", "GetInCar_01", "Car_Idle");
		Child(model, "Mesh", PlayerLayer).AddComponent<SkinnedMeshRenderer>();

		SphereCollider catcher = Child(go, "FishCatcher", PlayerLayer).AddComponent<SphereCollider>();
		catcher.radius = 1.5f;
		catcher.isTrigger = true;

		Rigidbody follower = new GameObject("PlayerCollider").AddComponent<Rigidbody>();
		follower.gameObject.layer = PlayerLayer;
		follower.isKinematic = true;
		follower.useGravity = false;

		Player player = go.AddComponent<Player>();
		player.m_AnimRoot = anim;
		player.m_shadow = Child(go, "Shadow", 0);
		player.m_playerTag = Child(go, "Tag", 0).AddComponent<Animation>();
		player.m_FishCatcherCollider = catcher;
		player.m_InputCollider = body;
		player.oPlayerCollider = follower;
		player.m_Speed = 0f;
		player.m_RunSpeed = 10f;
		player.m_Acceleration = 0.5f;
		return player;
	}
	#endregion

	#region Driving
	public static void Frames(int count)
	{
		for (int i = 0; i < count; i++) EngineHost.Step(1f / 30f);
	}

	/// <summary>Where the main camera shows the world point now (screen pixels).</summary>
	public static Vector2 ScreenOf(Vector3 world)
	{
		Vector3 s = Camera.main.WorldToScreenPoint(world);
		return new Vector2(s.x, s.y);
	}

	/// <summary>Puts the finger (or moves it) over the world point, and runs one frame.</summary>
	public static void Touch(Vector3 world)
	{
		Input.SetTouch(ScreenOf(world));
		Frames(1);
	}

	/// <summary>Lifts the finger and runs one frame.</summary>
	public static void Release()
	{
		Input.ReleaseTouch();
		Frames(1);
	}

	/// <summary>A finger put down over from, moved to over to in the given frames, then lifted.</summary>
	public static void Drag(Vector3 from, Vector3 to, int frames = 20)
	{
		Touch(from);
		for (int i = 1; i <= frames; i++) Touch(Vector3.Lerp(from, to, (float)i / frames));
		Release();
	}
	#endregion
}
