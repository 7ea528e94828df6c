/*
 * Drives whole levels built by LevelScene through the game's own managers and checks what a player
 * would see: the intro and the clock, trails and walls, floors, winning, pause, the tutorial,
 * collectables, the off-screen marker and a duplicate RefManager. Each test boots the game, builds
 * a LevelScene (adding objects with With before Load), then feeds touches through Touch, Drag and
 * Frames, which step the engine 1/30 s per frame. Results are read from the singletons
 * (LevelManager, TrackManager, InputManager, HUDGameScreen, ProgressionManager). Each test ends by
 * requiring that EngineHost recorded no exceptions.
 */
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
	/// <summary>
	/// Touch points are turned into screen pixels and the floor's top is at y 0, so drags start
	/// from the player flattened: (0, 0.5, 0) becomes (0, 0, 0).
	/// </summary>
	static Vector3 Ground(Vector3 v) { return new Vector3(v.x, 0f, v.z); }

	[Fact]
	public void TheIntroPlaysThenTheLevelStartsAndTheClockRunsOnceThePlayerMoves()
	{
		Boot();
		LevelScene level = new LevelScene();
		// A 1 s camera intro, of which Load runs only 0.5 s, so the intro is still under way at
		// the first asserts.
		level.IntroLength = 1f;
		level.Load(seconds: 0.5f);
		Assert.False(LevelManager.Instance.m_introSequenceFinished);
		Assert.True(level.Player.m_AnimRoot.IsPlaying("Start_01"));
		// A drag during the intro must leave no trail: input is not taken until the intro ends.
		LevelScene.Drag(Ground(level.Player.transform.position), new Vector3(0f, 0f, 5f), 5);
		Assert.Equal(0f, TrackManager.Instance.length());

		// With the drag's 7 frames (about 0.23 s) this passes the end of the 1 s intro.
		EngineHost.Run(1f);
		Assert.True(LevelManager.Instance.m_introSequenceFinished);
		Assert.True(LevelManager.Instance.m_IsLevelStarted);
		Assert.True(HUDGameScreen.Instance.IsHUDVisualEnable);
		// The level has started but the player has not moved yet, so a further second must leave
		// the clock at zero.
		EngineHost.Run(1f);
		Assert.Equal(0f, HUDGameScreen.Instance.LevelTime);

		LevelScene.Drag(Ground(level.Player.transform.position), new Vector3(0f, 0f, 5f), 5);
		EngineHost.Run(2f);
		Assert.True(LevelManager.Instance.m_PlayerFirstMove);
		// The range allows for the drag's own 7 frames on top of the 2 s; the clock text shows
		// minutes and two-digit seconds.
		Assert.InRange(HUDGameScreen.Instance.LevelTime, 1.5f, 3f);
		Assert.Equal("0:02", HUDGameScreen.Instance.m_ClockText.Text);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ADragDrawsATrailStoppedByTheWallAndThePlayerSwimsItToItsEnd()
	{
		Boot();
		LevelScene level = new LevelScene();
		level.Load();
		Player player = level.Player;

		// A short trail: slow; a long one while the finger is down: fast.
		LevelScene.Touch(Ground(player.transform.position));
		// The trail only reaches x 3 here, short enough that the player moves slowly.
		LevelScene.Touch(new Vector3(2f, 0f, 0f));
		LevelScene.Touch(new Vector3(3f, 0f, 0f));
		Assert.Equal(TrackableObject.FishState.MovingSlow, player.GetState());
		// Ten more touches 1.5 apart take the finger to x 18, past the wall, with the finger still
		// down.
		for (int i = 1; i <= 10; i++) LevelScene.Touch(new Vector3(3f + i * 1.5f, 0f, 0f));
		Assert.Equal(TrackableObject.FishState.MovingFast, player.GetState());
		Assert.Equal(InputManager.InputMode.knPlayerMove, InputManager.Instance.GetInputMode());

		// The trail ends before the wall (x 9.5 to 10.5), however far the finger went.
		Vector3 last = TrackManager.Instance.GetControlPointPos(TrackManager.Instance.points.Count - 1);
		// The wall box is centred on x 10 and 1 wide, so it spans 9.5 to 10.5; the trail must stop
		// before it.
		Assert.InRange(last.x, 7f, 9.5f);
		LevelScene.Release();
		// After the finger lifts, 1.5 s is enough for the player to reach the trail's end and go
		// idle.
		EngineHost.Run(1.5f);
		Assert.Equal(TrackableObject.FishState.Idle, player.GetState());
		Assert.True(Vector3.Distance(player.transform.position, last) < 0.5f, "player at " + player.transform.position + ", trail end " + last);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TheFloorThePlayerSwimsOntoIsTheFloorTheTrailIsDrawnOn()
	{
		Boot();
		LevelScene level = new LevelScene();
		// A 6 by 1 by 10 box centred at (0, -0.45, 7): its top, at 0.05, is just above the main
		// floor's, over x -3 to 3 and z 2 to 12.
		level.With(() => LevelScene.Box("Floor2", InputManager.s_Floor2Layer, new Vector3(0f, -0.45f, 7f), new Vector3(6f, 1f, 10f)));
		level.Load();
		Assert.Equal(InputManager.Floor.knFirst, InputManager.Instance.GetFloor());

		// The drag ends at z 4, inside Floor2, so the player swims onto it.
		LevelScene.Drag(Ground(level.Player.transform.position), new Vector3(0f, 0f, 4f), 10);
		EngineHost.Run(0.5f);
		Assert.Equal(InputManager.Floor.knSecond, InputManager.Instance.GetFloor());

		// On that floor (x -3 to 3) the trail stops at its edge.
		LevelScene.Drag(Ground(level.Player.transform.position), new Vector3(-8f, 0f, 4f), 10);
		Vector3 last = TrackManager.Instance.GetControlPointPos(TrackManager.Instance.points.Count - 1);
		// The drag aims at x -8, yet the last point must lie at Floor2's edge, x -3.
		Assert.InRange(last.x, -3f, -2f);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ReachingTheEndPointWinsTheLevelAndOpensTheEndPopupAfterTheDelay()
	{
		Boot();
		LevelScene level = new LevelScene();
		level.Load();
		Player player = level.Player;
		// The drag ends at z 20, where the EndPoint trigger sits.
		LevelScene.Drag(Ground(player.transform.position), new Vector3(0f, 0f, 20f), 30);

		// One counter caps both waits at 150 frames in all, so a state that never comes fails the
		// test.
		int frames = 0;
		while (player.GetState() != TrackableObject.FishState.MoveToEnd && frames++ < 150) LevelScene.Frames(1);
		Assert.Equal(TrackableObject.FishState.MoveToEnd, player.GetState());
		Assert.True(LevelManager.Instance.IsPaused);
		Assert.True(ProgressionManager.Instance.m_LevelCompleted);
		Assert.True(level.EndPoint.IsLevelEnded);

		// The player swims to the end mark, then turns to face the camera, easing (about a second).
		while (Vector3.Distance(player.transform.position, level.EndPosition) > 0.01f && frames++ < 150) LevelScene.Frames(1);
		// Counts the frames the turn takes once the player sits on the end mark: 15 to 60 frames
		// is 0.5 to 2 s at 1/30 s.
		int turning = 0;
		while (player.GetState() == TrackableObject.FishState.MoveToEnd && turning++ < 100) LevelScene.Frames(1);
		Assert.Equal(TrackableObject.FishState.End, player.GetState());
		Assert.InRange(turning, 15, 60);
		// A yaw of 180 faces negative z, toward the camera set at z -11.5.
		Assert.True(Quaternion.Angle(player.transform.rotation, Quaternion.Euler(0f, 180f, 0f)) <= 1f);

		// No popup at once; it only appears after the delay.
		Assert.Empty(PopupManager.Instance.m_ListCameraPopup);
		EngineHost.Run(1.5f);
		Assert.NotNull(GameObject.Find("EndLevelPopup"));

		LevelData done = ProgressionManager.Instance.GetCurrentLevel();
		Assert.True(done.LevelDone());
		// Load's default level is 2, so winning it unlocks level 3 of the pack.
		Assert.True(ProgressionManager.Instance.GetCurrentPack().m_LevelData[3].IsLevelUnlocked());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void PauseFreezesTheInputAndResumeRestoresIt()
	{
		Boot();
		LevelScene level = new LevelScene();
		level.Load();
		// The pause button must open the popup, pause the level and turn input off, so the drag
		// below draws nothing.
		Tap("Button_Pause");
		Assert.NotNull(PausePopup.Instance);
		Assert.True(LevelManager.Instance.IsPaused);
		Assert.False(InputManager.Instance.InputEnable);
		LevelScene.Drag(Ground(level.Player.transform.position), new Vector3(0f, 0f, 5f));
		Assert.Equal(0f, TrackManager.Instance.length());

		Tap("Button_Resume");
		Assert.False(LevelManager.Instance.IsPaused);
		Assert.True(InputManager.Instance.InputEnable);
		LevelScene.Drag(Ground(level.Player.transform.position), new Vector3(0f, 0f, 5f));
		// After resume the same 5-unit drag must draw a trail longer than 4.
		Assert.True(TrackManager.Instance.length() > 4f);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TheFirstLevelShowsItsTutorialOnce()
	{
		Boot();
		LevelScene level = new LevelScene();
		// Level 0 of pack 0 shows its tutorial and sets the DrawAPath flag.
		level.Load(0);
		Assert.NotNull(Object.FindObjectOfType(typeof(HelpPopup)));
		Assert.True(ProgressionManager.Instance.TestTutorialFlag(GameData.TutorialFlags.DrawAPath));
		Tap("Button_Next");
		Assert.Null(Object.FindObjectOfType(typeof(HelpPopup)));

		// Loaded again with the flag set, the level starts at once without the popup.
		level.Load(0);
		Assert.NotNull(LevelManager.Instance);
		Assert.True(LevelManager.Instance.m_IsLevelStarted);
		Assert.Null(Object.FindObjectOfType(typeof(HelpPopup)));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AStarMarbleSwumThroughIsCountedByTheHudAndTheCollectableManager()
	{
		Boot();
		LevelScene level = new LevelScene();
		StarMarble far = null;
		level.With(() =>
		{
			// Two marbles: id 1 at x 0 on the drag's path, id 2 at x -6 off it; far ends up
			// holding the one at x -6.
			foreach (Vector3 at in new[] { new Vector3(0f, 0.5f, 4f), new Vector3(-6f, 0.5f, 4f) })
			{
				GameObject marble = LevelScene.Box("Marble", (int)ObstTeamDefine.Trigger_Layers.KItem, at, Vector3.one, true);
				marble.tag = "Marble";
				far = marble.AddComponent<StarMarble>();
				far.m_Id = at.x == 0f ? 1 : 2;
			}
		});
		level.Load();
		// The straight drag to z 8 passes only through marble 1.
		LevelScene.Drag(Ground(level.Player.transform.position), new Vector3(0f, 0f, 8f));
		EngineHost.Run(2f);

		CollectableManager collectables = LevelManager.Instance.CollectableManager;
		Assert.Equal(1, HUDGameScreen.Instance.CurrentCollectableCount);
		Assert.Equal(1, collectables.CollectablesGet(CollectableManager.CollectableType.StarMarble));
		Assert.Equal(1, collectables.CollectablesLeft(CollectableManager.CollectableType.StarMarble));
		Assert.True(collectables.Caught(1));
		Assert.False(collectables.Caught(2));

		// Started over, the manager counts again the marbles that register.
		collectables.ReInit();
		// After ReInit only far registers, so the total is 1.
		collectables.AddMe(far);
		Assert.Equal(1, collectables.TotalCollectable(CollectableManager.CollectableType.StarMarble));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ThePlayerMarkerShowsWhenThePlayerIsOffScreenAndATapRecentresTheCamera()
	{
		Boot();
		LevelScene level = new LevelScene();
		level.Load();
		PlayerMarker marker = HUDGameScreen.Instance.m_PlayerMarker;
		Assert.False(marker.gameObject.activeSelf);

		// Focusing 60 units ahead puts the player off screen, which must show the marker.
		CameraManager.Instance.Focus(new Vector3(0f, 0f, 60f));
		EngineHost.Run(2f);
		Assert.True(marker.gameObject.activeSelf);

		// The marker is placed in the HUD camera's screen space, so the touch is aimed through
		// that camera.
		Vector3 at = HUDGameScreen.Instance.mCamera.WorldToScreenPoint(marker.transform.position);
		Input.SetTouch(new Vector2(at.x, at.y));
		LevelScene.Frames(1);
		LevelScene.Release();
		Vector3 seen = Camera.main.WorldToScreenPoint(level.Player.transform.position);
		// After the tap the player must sit in the middle fifth of the screen on each axis.
		Assert.InRange(seen.x / Screen.width, 0.4f, 0.6f);
		Assert.InRange(seen.y / Screen.height, 0.4f, 0.6f);
		LevelScene.Frames(1);
		Assert.False(marker.gameObject.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ASecondRefManagerInTheSceneGoesAndTheLevelKeepsTheFirst()
	{
		Boot();
		LevelScene level = new LevelScene();
		// Extras are built after RefManager, so this clones it and the scene starts with two.
		level.With(() => Object.Instantiate(GameObject.Find("RefManager")));
		level.Load(seconds: 0.2f);
		Assert.Single(Object.FindObjectsOfType(typeof(RefManager)));
		Assert.Same(Object.FindObjectOfType(typeof(RefManager)), RefManager.Instance);

		// The level must still work with the one left: a drag to z 4 moves the player past z 3.
		LevelScene.Drag(Ground(level.Player.transform.position), new Vector3(0f, 0f, 4f), 10);
		EngineHost.Run(1f);
		Assert.True(level.Player.transform.position.z > 3f);
		Assert.Empty(EngineHost.Exceptions);
	}
}
