/*
 * Exercises the interactive objects (ladder, bridge, hamster tube and bubble blower) end to end in
 * a loaded level. Each test builds its scene through Level, which places followers beside the
 * player and then runs a builder that creates the object, its trigger boxes and its marker
 * children. The test then drives the player with drags and HUD taps. Until steps frames while
 * polling a condition, so most checks wait for a state to be reached rather than a fixed time.
 * Every test ends by asserting that EngineHost recorded no exceptions during the run.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The objects the school builds or rides (issue 14), each in a level as its scene holds it: the
/// player, its followers placed beside it (they join at the start), the object with its
/// interaction trigger (layer 20), and floors; touches go through the stand-in's Input.
/// </summary>
public class ObjectTests : GameTest
{
	#region Scene
	/// <summary>A level with followers beside the player and what build adds; loaded, the intro over.</summary>
	internal static LevelScene Level(int followers, System.Action build, Vector3? start = null)
	{
		Boot();
		LevelScene level = new LevelScene();
		// PlayerStart has to be set before Load, because the builder below reads it to place each
		// follower.
		if (start.HasValue) level.PlayerStart = start.Value;
		// The follower loop and build run inside this callback, so each object they create belongs
		// to the level that Load brings up next.
		level.With(() =>
		{
			GameObject prefab = Resources.Load("Character/FollowerFish") as GameObject;
			for (int i = 0; i < followers; i++)
			{
				GameObject fish = (GameObject)Object.Instantiate(prefab);
				// Followers stand in a row one unit behind the start, 0.5 apart along x: with 3
				// followers the x offsets are -0.5, 0 and 0.5, all at z -1.
				fish.transform.position = level.PlayerStart + new Vector3(0.5f * i - 0.5f, 0f, -1f);
			}
			build();
		});
		level.Load();
		// Checking the count right after Load means every test starts with exactly the school it
		// asked for, since each fish placed near the start has joined.
		Assert.Equal(followers, GoldfishManager.Instance.GetFollowersCount());
		return level;
	}

	internal static GameObject Interactive(string name, Vector3 at, Vector3 trigger)
	{
		GameObject go = new GameObject(name);
		go.transform.position = at;
		// The trigger box is centred on the object's position with the given size and is made its
		// child, so the returned object owns its interaction area.
		LevelScene.Box("Trigger", LevelScene.Interactive, at, trigger, true).transform.parent = go.transform;
		return go;
	}

	static GameObject Mark(GameObject parent, string name, Vector3 at)
	{
		// Mark creates a child through LevelScene.Child and only then moves it, so the given
		// position is in world space.
		GameObject go = LevelScene.Child(parent, name, 0);
		go.transform.position = at;
		return go;
	}

	static PathPoint Point(GameObject parent, string name, Vector3 at)
	{
		return Mark(parent, name, at).AddComponent<PathPoint>();
	}

	/// <summary>The second floor (its top at y 2) from z 12 to z 20.</summary>
	static void UpperFloor()
	{
		// Centre y 1.5 and height 1 put the top at y 2; x runs from -10 to 10.
		LevelScene.Box("Floor2", InputManager.s_Floor2Layer, new Vector3(0f, 1.5f, 16f), new Vector3(20f, 1f, 8f));
	}

	static Ladder MakeLadder(int cost)
	{
		Vector3 at = new Vector3(0f, 0f, 6f);
		// The 3-unit trigger centred at z 6 covers z 4.5 to 7.5, which is why the tests swim to z
		// 5 to open the popup.
		GameObject go = Interactive("Ladder", at, new Vector3(3f, 2f, 3f));
		Ladder ladder = go.AddComponent<Ladder>();
		ladder.m_FishValue = cost;
		ladder.m_LowerFloor = InputManager.Floor.knFirst;
		ladder.m_Marker = Mark(go, "Marker", at);
		ladder.m_Lower = Mark(go, "Lower", at + new Vector3(0f, 0.5f, 1f));
		ladder.m_Upper = Mark(go, "Upper", at + new Vector3(0f, 2.5f, 4f));
		// The array is sized by the cost, giving one spot for each spent fish; Position i sits at
		// y 0.5 + i and z 8 + i, so with cost 2 the spots are (0, 0.5, 8) and (0, 1.5, 9), rising
		// from Lower at z 7 toward Upper at (0, 2.5, 10).
		ladder.m_Positions = new GameObject[cost];
		for (int i = 0; i < cost; i++)
		{
			ladder.m_Positions[i] = Mark(go, "Position" + i, at + new Vector3(0f, 0.5f + i, 2f + i));
		}
		UpperFloor();
		return ladder;
	}

	/// <summary>A bridge over the gap between two banks of the second floor (z below 5 and above 11), its trigger over the near bank's edge.</summary>
	static Bridge MakeBridge(int cost)
	{
		// Each bank is 10 deep with its top at y 2. The near one spans z -5 to 5 and the far one z
		// 11 to 21, which leaves the 6-unit gap that the bridge box at z 8 fills.
		LevelScene.Box("Bank", InputManager.s_Floor2Layer, new Vector3(0f, 1.5f, 0f), new Vector3(10f, 1f, 10f));
		LevelScene.Box("FarBank", InputManager.s_Floor2Layer, new Vector3(0f, 1.5f, 16f), new Vector3(10f, 1f, 10f));
		Vector3 at = new Vector3(0f, 1.5f, 8f);
		GameObject go = LevelScene.Box("Bridge", 0, at, new Vector3(2f, 1f, 6f));
		// This trigger spans z 4 to 6 and straddles the near bank's edge, so a player stopped at
		// the edge is inside it.
		LevelScene.Box("Trigger", LevelScene.Interactive, new Vector3(0f, 2f, 5f), new Vector3(3f, 3f, 2f), true).transform.parent = go.transform;
		Bridge bridge = go.AddComponent<Bridge>();
		bridge.m_FishValue = cost;
		bridge.m_Floor = InputManager.Floor.knSecond;
		bridge.m_Marker = Mark(go, "Marker", at);
		bridge.m_Positions = new GameObject[cost];
		for (int i = 0; i < cost; i++)
		{
			// Spots are 3 apart, centred on the bridge: with cost 2 they sit at z 6.5 and 9.5,
			// both at y 2.
			bridge.m_Positions[i] = Mark(go, "Position" + i, at + new Vector3(0f, 0.5f, 3f * i - 1.5f));
		}
		return bridge;
	}

	/// <summary>
	/// A tube of two chained parts from its beginning up on the second floor (z 14) down to its end
	/// on the first (z 5), output floor the first; each end has its interaction trigger.
	/// </summary>
	static HamsterTube MakeTube()
	{
		Vector3 begin = new Vector3(0f, 2.5f, 14f), end = new Vector3(0f, 0.5f, 5f);
		// The end gets the trigger from Interactive; the beginning gets a second trigger box, also
		// parented to the tube.
		GameObject go = Interactive("HamsterTube", end, new Vector3(2f, 2f, 2f));
		LevelScene.Box("Trigger", LevelScene.Interactive, begin, new Vector3(2f, 2f, 2f), true).transform.parent = go.transform;
		HamsterTube tube = go.AddComponent<HamsterTube>();
		tube.m_Beginning = Point(go, "Beginning", begin);
		tube.m_End = Point(go, "End", end);
		tube.m_EndingFloor = InputManager.Floor.knFirst;
		HamsterTubePart last = null;
		for (int i = 0; i < 2; i++)
		{
			// Parts are centred a quarter and three quarters of the way from beginning to end.
			GameObject partGo = Mark(go, "Part" + i, Vector3.Lerp(begin, end, 0.25f + 0.5f * i));
			HamsterTubePart part = partGo.AddComponent<HamsterTubePart>();
			// Each part's points lie at 0.1 and 0.4 of its half of the span, raised one unit: part
			// 0's first point is at lerp 0.1, that is (0, 2.3, 13.1) + up = (0, 3.3, 13.1). The
			// points therefore run in order from the beginning to the end.
			part.m_Points = new PathPoint[] {
				Point(partGo, "Point0", Vector3.Lerp(begin, end, 0.1f + 0.5f * i) + Vector3.up),
				Point(partGo, "Point1", Vector3.Lerp(begin, end, 0.4f + 0.5f * i) + Vector3.up) };
			// The first part becomes the tube's starting part, and each later part is chained as
			// the previous part's next.
			if (last != null) last.m_NextTube = part; else tube.m_StartingTube = part;
			last = part;
		}
		UpperFloor();
		return tube;
	}

	/// <summary>
	/// A blower whose bubbles fly from z 7 to z 17 at the height of the second floor, which begins
	/// at z 12; the level's bubble prefab completed as a real one is (a touch collider, a shadow,
	/// its clips).
	/// </summary>
	static BubbleBlower MakeBlower(int cost)
	{
		// The changes are made on the level's BubblePrefab object itself, before Load, so the
		// bubbles the level uses carry the collider, clips and shadow.
		GameObject prefab = GameObject.Find("BubblePrefab");
		// Putting the bubble on the interactive-objects layer, with a trigger sphere, is what lets
		// LevelScene.Touch land on a flying bubble in the tests.
		prefab.layer = InputManager.s_InterObjsLayer;
		SphereCollider body = prefab.AddComponent<SphereCollider>();
		body.isTrigger = true;
		Bubble bubble = prefab.GetComponent<Bubble>();
		bubble.m_Animation = LevelScene.Clips(prefab, 0.3f, "InGame_BubbleIn", "InGame_BubbleIdle", "InGame_BubbleBurst");
		bubble.mRefShadow = LevelScene.Child(prefab, "Shadow", 0).transform;

		Vector3 at = new Vector3(0f, 0f, 6f);
		GameObject go = Interactive("BubbleBlower", at, new Vector3(3f, 2f, 3f));
		BubbleBlower blower = go.AddComponent<BubbleBlower>();
		blower.m_FishValue = cost;
		blower.mBubbleBlowDelay = 0.3f;
		blower.m_AlignmentPoint = Point(go, "Alignment", at + new Vector3(0f, 0.5f, -1f));
		// The trip spans z 7 to 17 at y 2.5, so a bubble crosses first-floor ground up to z 12 and
		// is over the second floor after that.
		blower.m_BeginPoint = Point(go, "Begin", new Vector3(0f, 2.5f, 7f));
		blower.m_EndPoint = Point(go, "End", new Vector3(0f, 2.5f, 17f));
		UpperFloor();
		return blower;
	}
	#endregion

	#region Driving
	internal static void SwimTo(Player player, Vector3 to, float seconds)
	{
		// The drag starts on the player, so it draws a trail from where the player is now; Run
		// then gives the player the given seconds to follow it.
		LevelScene.Drag(player.transform.position, to);
		EngineHost.Run(seconds);
	}

	/// <summary>A touch on a HUD object (through the HUD camera), lifted the next frame.</summary>
	internal static void TapHud(GameObject go)
	{
		// HUD objects are projected through the HUD camera, because the level camera would give
		// the wrong screen point.
		Vector3 s = HUDGameScreen.Instance.mCamera.WorldToScreenPoint(go.transform.position);
		Input.SetTouch(new Vector2(s.x, s.y));
		LevelScene.Frames(1);
		LevelScene.Release();
	}

	internal static InteractionPopup Popup
	{
		get { return HUDGameScreen.Instance.m_InteractivePopup; }
	}

	static HelpPopup Help
	{
		get { return Object.FindObjectOfType<HelpPopup>(); }
	}

	/// <summary>Steps frames until the condition holds (false after the given seconds).</summary>
	internal static bool Until(System.Func<bool> i_Condition, float seconds)
	{
		// The loop allows 30 frames per second: 3 seconds gives 90 frames. The condition is
		// checked before each frame and once more after the last one.
		for (int i = 0; i < seconds * 30f; i++)
		{
			if (i_Condition()) return true;
			LevelScene.Frames(1);
		}
		return i_Condition();
	}
	#endregion

	#region The cost popup
	[Fact]
	public void WithEnoughFishThePopupConfirmsAndATapSpendsTheCostFromTheTail()
	{
		LevelScene level = Level(3, () => MakeLadder(2));
		// The first follower is kept because the cost is taken from the tail, so this follower
		// should still be at index 0 after paying.
		Follower first = GoldfishManager.Instance.GetFollower(0);

		// z 5 is inside the ladder's trigger, which spans z 4.5 to 7.5.
		SwimTo(level.Player, new Vector3(0f, 0f, 5f), 0.5f);
		Assert.True(Popup.gameObject.activeSelf);
		Assert.Equal(InteractionPopup.InteractionPopupState.Confirmed, Popup.GetState());
		Assert.Equal("2", Popup.m_CountText.Text);
		Assert.Equal(Color.green, Popup.m_CountText.renderer.material.color);

		Assert.Equal("3", HUDGameScreen.Instance.m_FishCount.m_SpriteText.Text);
		TapHud(Popup.m_Confirmed);
		Assert.Equal(InteractionPopup.InteractionPopupState.Clicked, Popup.GetState());
		// Input stays off from the tap until the spent fish have gone.
		Assert.False(InputManager.Instance.InputEnable);
		EngineHost.Run(0.2f);

		// 3 followers minus a cost of 2 leaves 1, and the HUD count follows.
		Assert.Equal(1, GoldfishManager.Instance.GetFollowersCount());
		Assert.Same(first, GoldfishManager.Instance.GetFollower(0));
		Assert.Equal("1", HUDGameScreen.Instance.m_FishCount.m_SpriteText.Text);
		Assert.Equal(InteractionPopup.InteractionPopupState.Inactive, Popup.GetState());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void WithTooFewFishThePopupDeniesSpendsNothingAndHidesWhenThePlayerLeaves()
	{
		// The ladder's trigger sits two levels under it, in a part of its own.
		LevelScene level = Level(1, () =>
		{
			Ladder ladder = MakeLadder(2);
			// The trigger is moved under a new child, so the popup has to resolve the ladder
			// through two parent levels.
			ladder.transform.FindChild("Trigger").parent = LevelScene.Child(ladder.gameObject, "Part", 0).transform;
		});

		SwimTo(level.Player, new Vector3(0f, 0f, 5f), 0.5f);
		Assert.Equal(InteractionPopup.InteractionPopupState.Denied, Popup.GetState());
		Assert.Equal(Color.red, Popup.m_CountText.renderer.material.color);
		Assert.True(Popup.m_Denied.activeSelf && !Popup.m_Confirmed.activeSelf);
		Assert.True(HUDGameScreen.Instance.m_ExtraButtonHighlight.activeSelf);

		// A tap on the denied button spends nothing and leaves the popup in the Denied state.
		TapHud(Popup.m_Denied);
		EngineHost.Run(0.5f);
		Assert.Equal(1, GoldfishManager.Instance.GetFollowersCount());
		Assert.Equal(InteractionPopup.InteractionPopupState.Denied, Popup.GetState());

		// At z 0 the player is out of the trigger, so both the popup and the highlight must go.
		SwimTo(level.Player, new Vector3(0f, 0f, 0f), 1f);
		Assert.False(Popup.gameObject.activeSelf);
		Assert.False(HUDGameScreen.Instance.m_ExtraButtonHighlight.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}
	#endregion

	[Fact]
	public void TheSpentFishBuildTheLadderThenThePlayerAndEachFollowerClimbToTheUpperFloor()
	{
		Ladder ladder = null;
		LevelScene level = Level(3, () => ladder = MakeLadder(2));
		Follower climber = GoldfishManager.Instance.GetFollower(0);
		// Builders are listed tail first, so builders[i] should stand at m_Positions[i]: follower
		// 2 takes spot 0 and follower 1 takes spot 1.
		Follower[] builders = { GoldfishManager.Instance.GetFollower(2), GoldfishManager.Instance.GetFollower(1) };
		SwimTo(level.Player, new Vector3(0f, 0f, 5f), 0.5f);
		TapHud(Popup.m_Confirmed);

		Assert.True(Until(() => ladder.GetState == Ladder.LadderState.Ready, 3f), "ladder " + ladder.GetState);
		for (int i = 0; i < 2; i++)
		{
			Assert.True(Vector3.Distance(builders[i].transform.position, ladder.m_Positions[i].transform.position) < 0.2f, "builder at " + builders[i].transform.position);
		}
		Assert.Equal(TrackableObject.FishState.Interacting, level.Player.GetState());
		// The climber must not start toward the ladder at once, only within the following half
		// second.
		Assert.NotEqual(TrackableObject.FishState.MoveToLadder, climber.GetState());
		Assert.True(Until(() => climber.GetState() == TrackableObject.FishState.MoveToLadder, 0.5f));

		Assert.True(Until(() => level.Player.GetState() == TrackableObject.FishState.Idle, 2f));
		Assert.True(Vector3.Distance(level.Player.transform.position, ladder.m_Upper.transform.position) < 0.1f);
		Assert.Equal(InputManager.Floor.knSecond, InputManager.Instance.GetFloor());
		Assert.True(Until(() => climber.GetState() == TrackableObject.FishState.Move, 2f));
		Assert.True(climber.transform.position.y > 2f && climber.transform.position.z > 9f, "climber at " + climber.transform.position);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TheSpentFishFormTheBridgeAndThePlayerSwimsAcrossTheGap()
	{
		Bridge bridge = null;
		// The player starts on the near bank at y 2.5, standing on its top at y 2.
		LevelScene level = Level(3, () => bridge = MakeBridge(2), new Vector3(0f, 2.5f, 0f));
		Vector3 target = new Vector3(0f, 2f, 16f);
		Follower[] builders = { GoldfishManager.Instance.GetFollower(2), GoldfishManager.Instance.GetFollower(1) };

		SwimTo(level.Player, target, 1.5f);
		// Swimming toward the far bank stops at the near bank's edge (z 5), inside the bridge
		// trigger.
		Assert.InRange(level.Player.transform.position.z, 4f, 5.1f);
		Assert.Equal(InteractionPopup.InteractionPopupState.Confirmed, Popup.GetState());
		TapHud(Popup.m_Confirmed);

		Assert.True(Until(() => bridge.GetState == Bridge.BridgeState.Ready, 3f), "bridge " + bridge.GetState);
		for (int i = 0; i < 2; i++)
		{
			Assert.True(Vector3.Distance(builders[i].transform.position, bridge.m_Positions[i].transform.position) < 0.2f, "builder at " + builders[i].transform.position);
		}
		Assert.True(bridge.collider.enabled);

		// A drag begun on the player, standing in the bridge's trigger, draws its path.
		SwimTo(level.Player, target, 2f);
		// The expected point is raised 0.5, the player's standing height over the far bank's top.
		Assert.True(Vector3.Distance(level.Player.transform.position, target + new Vector3(0f, 0.5f, 0f)) < 0.5f, "player at " + level.Player.transform.position);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ThePlayerRidesTheTubeFromTheEndItEntersAndTheSchoolComesOutOnTheOutputFloor()
	{
		HamsterTube tube = null;
		LevelScene level = Level(3, () => tube = MakeTube());
		List<Vector3> parts = new List<Vector3>();
		for (HamsterTubePart part = tube.m_StartingTube; part != null; part = part.m_NextTube)
		{
			// Inserting each point at index 0 reverses the beginning-to-end order, so the list
			// runs end to beginning, the order of a ride entered at the end.
			foreach (PathPoint point in part.m_Points) parts.Insert(0, point.transform.position);
		}

		// The path drawn into the tube's end selects it; the player rides it on arriving there.
		LevelScene.Drag(level.Player.transform.position, tube.m_End.transform.position);
		int passed = 0;
		Assert.True(Until(() =>
		{
			// The counter only moves on when the player comes within 0.3 of the next point in the
			// list, so all points must be passed in order.
			if (passed < parts.Count && Vector3.Distance(level.Player.transform.position, parts[passed]) < 0.3f) passed++;
			return passed == parts.Count && level.Player.GetState() == TrackableObject.FishState.Idle;
		}, 6f), "player " + level.Player.GetState() + " at " + level.Player.transform.position + ", tube points passed " + passed);

		// Entered from the end on the first floor, the ride comes out at the beginning on the
		// second floor, even though the tube's output floor is the first.
		Assert.Equal(InputManager.Floor.knSecond, InputManager.Instance.GetFloor());
		Assert.True(Vector3.Distance(level.Player.transform.position, tube.m_Beginning.transform.position) < 1f, "player at " + level.Player.transform.position);
		// Follower 2, the tail, is the one waited for here.
		Assert.True(Until(() => GoldfishManager.Instance.GetFollower(2).GetState() == TrackableObject.FishState.Move, 3f));
		for (int i = 0; i < 3; i++)
		{
			Vector3 fish = GoldfishManager.Instance.GetFollower(i).transform.position;
			// y above 2 and z above 12 put each fish on the upper floor.
			Assert.True(fish.y > 2f && fish.z > 12f, "follower at " + fish);
		}

		// A drag begun on the player, standing in that end's trigger, draws its path out; the tube is not ridden back.
		SwimTo(level.Player, new Vector3(0f, 2f, 16f), 2f);
		Assert.True(Vector3.Distance(level.Player.transform.position, new Vector3(0f, 2.5f, 16f)) < 0.5f, "player at " + level.Player.transform.position);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TheBlowerBlowsThePlayerThenEachFollowerIntoABubbleThatAReleasePopsOverAFloor()
	{
		BubbleBlower blower = null;
		// With 2 followers and a cost of 1, the tail fish is spent, which leaves follower 0 as the
		// only rider.
		LevelScene level = Level(2, () => blower = MakeBlower(1));
		Player player = level.Player;
		Follower rider = GoldfishManager.Instance.GetFollower(0);
		List<Fish> completed = new List<Fish>();
		// The handler records the rider of each finished bubble, so the order can be checked at
		// the end.
		blower.BubbleComplete += (i_Blower, i_Bubble) => completed.Add(i_Bubble.rider);
		SwimTo(player, new Vector3(0f, 0f, 5f), 0.5f);
		TapHud(Popup.m_Confirmed);
		Assert.Equal("id_HelpPopup_Title_BUBBLE_BLOWER", Help.m_Title.Text);

		// The player first: a release on its bubble over the first floor pops it there.
		System.Func<Fish, Bubble> bubbleOf = i_Fish => System.Array.Find(RefManager.Instance.Bubbles, b => b.isActive && b.rider == i_Fish);
		// Past z 9 the bubble is still short of the second floor (z 12), so a release there is
		// over the first floor.
		Assert.True(Until(() => bubbleOf(player) != null && bubbleOf(player).transform.position.z > 9f, 4f), "player " + player.GetState());
		Assert.NotEqual(TrackableObject.FishState.RideBubble, rider.GetState());
		Assert.False(HUDGameScreen.Instance.m_ExtraButton.gameObject.activeSelf);
		LevelScene.Touch(bubbleOf(player).transform.position);
		LevelScene.Release();
		// Over the first floor the release pops the bubble in the same step.
		Assert.Null(bubbleOf(player));
		Assert.True(Until(() => player.GetState() == TrackableObject.FishState.Idle, 2f));
		Assert.InRange(player.transform.position.y, 0f, 1.5f);
		Assert.Contains(player, completed);
		Assert.True(HUDGameScreen.Instance.m_ExtraButton.gameObject.activeSelf);

		// Then the follower: released over the second floor's edge, it pops once wholly over it.
		Assert.True(Until(() => bubbleOf(rider) != null && bubbleOf(rider).transform.position.z > 11.5f, 3f), "rider " + rider.GetState());
		LevelScene.Touch(bubbleOf(rider).transform.position);
		LevelScene.Release();
		Assert.NotNull(bubbleOf(rider));
		Assert.True(Until(() => bubbleOf(rider) == null, 1f));
		Assert.InRange(rider.transform.position.z, 12.9f, 14f);
		Assert.True(Until(() => rider.GetState() == TrackableObject.FishState.Idle, 2f));
		Assert.True(rider.transform.position.y > 1.5f, "rider at " + rider.transform.position);
		// Completion, motion and the popup unlock can trail the landing, so they are polled
		// together.
		Assert.True(Until(() => completed.Count == 2 && player.IsMotionEnabled && !Popup.IsLocked, 1f));
		Assert.Equal(new Fish[] { player, rider }, completed);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ABubbleLeftForTheFloorAtItsEndAndBlownAgainFliesItsWholeTrip()
	{
		BubbleBlower blower = null;
		Level(1, () => blower = MakeBlower(1));
		Bubble bubble = RefManager.Instance.Bubbles[0];
		Follower rider = GoldfishManager.Instance.GetFollower(0);
		// This trip ends at z 12.5, just over the second floor's edge.
		PathPoint edge = Point(blower.gameObject, "Edge", new Vector3(0f, 2.5f, 12.5f));

		// Released over the gap on a trip ending above the second floor's edge: it pops at the end.
		bubble.gameObject.SetActive(true);
		LevelScene.Frames(1);
		bubble.Blow(blower.m_BeginPoint, edge);
		bubble.BeginToMove(rider);
		Assert.True(Until(() => bubble.transform.position.z > 11f, 2f));
		// Released over the gap, the bubble keeps flying and pops at the end of its trip.
		bubble.OnRelease();
		Assert.True(Until(() => !bubble.isActive, 1f));
		EngineHost.Run(0.5f);

		// Blown again, it is not popped at once by that release.
		bubble.Blow(blower.m_BeginPoint, blower.m_EndPoint);
		bubble.BeginToMove(rider);
		LevelScene.Frames(5);
		Assert.True(bubble.isActive);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ABlowerGoneWhileItsBubbleFliesLetsTheBubbleEnd()
	{
		BubbleBlower blower = null;
		LevelScene level = Level(1, () => blower = MakeBlower(1));
		SwimTo(level.Player, new Vector3(0f, 0f, 5f), 0.5f);
		TapHud(Popup.m_Confirmed);
		Assert.True(Until(() => System.Array.Exists(RefManager.Instance.Bubbles, b => b.isActive && b.rider == level.Player), 4f));
		// The blower is destroyed while the player's bubble is in flight; 3 seconds later no
		// bubble may remain active.
		Object.Destroy(blower.gameObject);
		EngineHost.Run(3f);
		Assert.DoesNotContain(RefManager.Instance.Bubbles, b => b.isActive);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TheFirstUseOfAnObjectTypeShowsItsTutorialOnce()
	{
		// No followers and a cost of 2, so every popup here is a denial.
		LevelScene level = Level(0, () => MakeBridge(2), new Vector3(0f, 2.5f, 0f));
		Assert.False(ProgressionManager.Instance.TestTutorialFlag(GameData.TutorialFlags.InteractiveObject));

		// The first entry into any object's trigger shows the general interactions help and sets
		// the flag.
		SwimTo(level.Player, new Vector3(0f, 2f, 5f), 1f);
		Assert.Equal("id_HelpPopup_Title_INTERACTIONS", Help.m_Title.Text);
		Assert.True(ProgressionManager.Instance.TestTutorialFlag(GameData.TutorialFlags.InteractiveObject));
		Tap("Button_Next");
		EngineHost.Run(0.5f);
		Assert.Null(Help);

		// Leaving the trigger hides the popup; coming back shows the denial without the help,
		// because the flag is already set.
		SwimTo(level.Player, new Vector3(0f, 2f, 1f), 1f);
		Assert.False(Popup.gameObject.activeSelf);
		SwimTo(level.Player, new Vector3(0f, 2f, 5f), 1f);
		Assert.Equal(InteractionPopup.InteractionPopupState.Denied, Popup.GetState());
		Assert.Null(Help);
		Assert.Empty(EngineHost.Exceptions);
	}
}
