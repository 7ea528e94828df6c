using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The rev-up car in a level as it holds it, the player and three goldfish beside it.</summary>
public class CarTests : GameTest
{
	Car m_Car;
	Follower[] m_Fish;
	LevelScene m_Level;

	/// <summary>A level with the car (two helpers) at z 6 and what else it holds; the popup is shown.</summary>
	void Load(System.Action more = null, float height = 0f)
	{
		Boot();
		m_Level = new LevelScene();
		m_Level.PlayerStart = new Vector3(3f, height + 0.5f, 6f);
		m_Level.EndPosition = new Vector3(-40f, 0.5f, -40f);
		m_Level.With(() =>
		{
			m_Fish = Toys.Fish(3, new Vector3(3.5f, height + 0.5f, 5f));
			m_Car = Toys.Car(new Vector3(0f, height, 6f), 2);
			if (more != null) more();
		});
		m_Level.Load();
	}

	/// <summary>Pays the helpers and waits until the car is ready to launch; gives the helpers.</summary>
	List<Follower> Board()
	{
		Toys.TapPopup();
		Until(Car.CarState.ReadyToLaunch, 150);
		LevelScene.Frames(15);
		return new List<Follower>(System.Array.FindAll(m_Fish, f => f.GetState() == TrackableObject.FishState.Interacting));
	}

	/// <summary>Puts the finger on the car and drags it to each point in turn.</summary>
	void Aim(params Vector3[] points)
	{
		Vector3 from = m_Car.transform.position;
		LevelScene.Touch(from);
		foreach (Vector3 to in points)
		{
			for (int i = 1; i <= 8; i++) LevelScene.Touch(Vector3.Lerp(from, to, i / 8f));
			from = to;
		}
	}

	void Launch()
	{
		Aim(new Vector3(0f, m_Car.transform.position.y, 0f));
		LevelScene.Release();
	}

	static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.05f)
	{
		Assert.True(Vector3.Distance(expected, actual) < tolerance, "expected " + expected + ", got " + actual);
	}

	/// <summary>Runs frames until the car is in that state (at most the given frames).</summary>
	void Until(Car.CarState state, int frames = 300)
	{
		for (int i = 0; i < frames && m_Car.GetState != state; i++) LevelScene.Frames(1);
		Assert.Equal(state, m_Car.GetState);
	}

	[Fact]
	public void BoardingTakesTheFollowersThenTheLeaderThenTheHelpersAndReadiesTheCar()
	{
		Load();
		Assert.Equal(3, GoldfishManager.Instance.GetFollowersCount());
		Toys.TapPopup();
		Until(Car.CarState.PassengerIn, 30);
		int passenger = -1, leader = -1, helpers = -1;
		Follower inCar = null;
		for (int frame = 0; frame < 90 && helpers < 0; frame++)
		{
			foreach (Follower f in m_Fish)
			{
				if (passenger < 0 && f.GetState() == TrackableObject.FishState.MoveToCar) { passenger = frame; inCar = f; }
				if (helpers < 0 && f.GetState() == TrackableObject.FishState.Interacting) helpers = frame;
			}
			if (leader < 0 && m_Level.Player.GetState() == TrackableObject.FishState.Interacting) leader = frame;
			LevelScene.Frames(1);
		}
		// 0.4 s, 1 s and 1.75 s after the car accepted its helpers (30 frames a second).
		Assert.InRange(passenger, 10, 13);
		Assert.InRange(leader, 28, 31);
		Assert.InRange(helpers, 50, 54);

		Until(Car.CarState.ReadyToLaunch);
		LevelScene.Frames(15);
		Assert.False(inCar.gameObject.activeSelf);
		Assert.False(m_Level.Player.gameObject.activeSelf);
		Assert.Equal(m_Car.transform, m_Level.Player.transform.parent);
		Assert.Equal(0, GoldfishManager.Instance.GetFollowersCount());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void DraggingBackAimsAlongTheAllowedDirectionsShortenedByWallsAndAShortPullCancels()
	{
		// Four directions; the wall behind (its face 3.5 from the car) leaves a pull of 2 that way.
		Load(() => Toys.Wall(2f));
		m_Car.m_LaunchLockAngle = 90f;
		List<Follower> helpers = Board();
		Assert.Equal(2, helpers.Count);
		Transform arrow = m_Car.transform.FindChild("ui");

		Aim(new Vector3(0f, 0.15f, 0f));
		LevelScene.Frames(5);
		Assert.Equal(InputManager.InputMode.knObjectPress, InputManager.Instance.GetInputMode());
		Near(new Vector3(0f, 0.15f, 4f), m_Car.transform.position, 0.1f);
		Assert.True(arrow.gameObject.activeSelf);
		Assert.InRange(arrow.localScale.z, 0.39f, 0.42f);

		// Dragged toward the left, the car turns to pull from there, the full 5 units.
		Aim(new Vector3(-7f, 0.15f, 7f));
		LevelScene.Frames(20);
		Near(new Vector3(-5f, 0.15f, 6f), m_Car.transform.position);
		Assert.True(Vector3.Dot(m_Car.transform.forward, Vector3.right) > 0.99f);
		Assert.Equal(1f, arrow.localScale.z, 2);

		// Let go short of the full pull: the helpers are freed, the car comes back, everyone out.
		Aim(new Vector3(-3f, 0.15f, 6f));
		LevelScene.Release();
		Until(Car.CarState.Idle, 90);
		Near(new Vector3(0f, 0.15f, 6f), m_Car.transform.position);
		Near(Vector3.forward, m_Car.transform.forward);
		foreach (Follower f in helpers) Assert.True(f.GetState() == TrackableObject.FishState.Idle && f.collider.enabled);
		Assert.True(m_Level.Player.gameObject.activeSelf);
		Near(new Vector3(0f, 0.15f, 3f), m_Level.Player.transform.position, 0.1f);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AFullPullLaunchesTheCarTheCameraFollowingItOverARamp()
	{
		JumpRamp ramp = null;
		Load(() => { ramp = Toys.Ramp(16f); Toys.Wall(30f); });
		Board();
		Launch();
		Until(Car.CarState.Moving, 30);
		LevelScene.Frames(3);
		Assert.True(m_Car.rigidbody.velocity.z > 19f, "velocity " + m_Car.rigidbody.velocity);
		Assert.Equal(0f, m_Car.rigidbody.velocity.x, 3);

		// The camera follows, high above the car; the ramp's wall is off while the bumper is in the ramp.
		bool wallOff = false;
		while (m_Car.GetState == Car.CarState.Moving && m_Car.transform.position.z < 20f)
		{
			LevelScene.Frames(1);
			if (m_Car.m_Bumper.transform.position.z > 15f && m_Car.m_Bumper.transform.position.z < 17f)
				wallOff |= !ramp.m_WallCollider.enabled && !m_Car.collider.enabled;
		}
		Assert.True(wallOff);
		Vector3 camera = m_Level.Camera.transform.position;
		Assert.True(camera.y > 29f && Mathf.Abs(camera.z - m_Car.transform.position.z) < 4f, "camera at " + camera + ", car at " + m_Car.transform.position);
		Assert.Equal(Car.CarState.Moving, m_Car.GetState);
		LevelScene.Frames(5);
		Assert.True(ramp.m_WallCollider.enabled);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void OnItsWayTheCarExplodesARobotInSlowMotionBreaksAWallAndStopsAtABarrier()
	{
		ToyRobot robot = null;
		BreakableWall breakable = null;
		Load(() =>
		{
			robot = Toys.Robot(new Vector3(0f, 0f, 10f), false, new Vector3(0f, 0f, 10f), new Vector3(0f, 0f, 11f));
			breakable = Toys.BreakableWall(14f);
			LevelScene.Box("Fence", LevelScene.Wall, new Vector3(0f, 0.5f, 19f), new Vector3(6f, 1f, 0.5f));
			LevelScene.Box("Barrier", InputManager.s_InterObjsLayer, new Vector3(0f, 0.5f, 21f), new Vector3(6f, 1f, 0.5f)).AddComponent<Barrier>();
		});
		Board();
		Launch();
		for (int i = 0; i < 60 && robot.mRefAliveRobot.activeSelf; i++) LevelScene.Frames(1);
		Assert.True(robot.mRefDeathRobot.activeSelf);
		Assert.Equal(0.1f, Time.timeScale, 3);

		// A quarter of a second of game time at a tenth of the speed, then the car goes on.
		for (int i = 0; i < 90 && Time.timeScale < 1f; i++) LevelScene.Frames(1);
		Assert.Equal(1f, Time.timeScale);
		Until(Car.CarState.Impact, 60);
		Assert.False(breakable.collider.enabled);
		foreach (Rigidbody chunk in breakable.GetComponentsInChildren<Rigidbody>()) Assert.False(chunk.isKinematic);

		// Stopped before the barrier (z 20.75), the fence (which it rolled through) behind it: out beside.
		Vector3 stopped = m_Car.transform.position;
		Assert.InRange(stopped.z, 19f, 20f);
		Until(Car.CarState.Idle, 90);
		Near(stopped + Vector3.right * 3f, m_Level.Player.transform.position, 0.1f);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ACarReachingItsGoalRespawnsThereUsableAgain()
	{
		RevCarGoal goal = null;
		Load(() => { goal = Toys.Goal(10f, new Vector3(0f, 0f, 4f), 12f); m_Car.m_GoalsToReach.Add(goal); Toys.Wall(17f); });
		Board();
		Launch();
		Until(Car.CarState.Impact, 60);
		Assert.Empty(m_Car.m_GoalsToReach);
		Assert.Equal(12f, m_Car.m_SpeedMax);
		Vector3 stopped = m_Car.transform.position;

		// Once everyone is out the car hides, then shows up at the goal's respawn point.
		Until(Car.CarState.Idle, 90);
		LevelScene.Frames(90);
		Assert.Equal(stopped, m_Car.transform.position);
		LevelScene.Frames(60);
		Near(goal.m_RespawnPoint.position, m_Car.transform.position);
		LevelScene.Frames(75);

		// The player swims back to it: the car asks for its helpers again.
		LevelScene.Drag(m_Level.Player.transform.position, new Vector3(0f, 0f, 6f));
		LevelScene.Frames(30);
		Assert.True(HUDGameScreen.Instance.m_InteractivePopup.m_GameObject.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ASingleUseCarStaysWhereItStoppedAndCannotBeBoardedAgain()
	{
		Load(() => Toys.Wall(17f));
		m_Car.m_UseOneTime = true;
		m_Car.m_ActiveSimpleRespawn = true;
		Board();
		Launch();
		Until(Car.CarState.Idle, 150);
		Vector3 stopped = m_Car.transform.position;
		LevelScene.Frames(150);
		Assert.Equal(stopped, m_Car.transform.position);

		// The player swims away and back to it: no popup.
		LevelScene.Drag(m_Level.Player.transform.position, new Vector3(0f, 0f, 8f));
		LevelScene.Frames(30);
		LevelScene.Drag(m_Level.Player.transform.position, new Vector3(0f, 0f, 12.5f));
		LevelScene.Frames(30);
		Assert.True(Vector3.Distance(m_Level.Player.transform.position, stopped) < 3.5f, "player at " + m_Level.Player.transform.position);
		Assert.False(HUDGameScreen.Instance.m_InteractivePopup.m_GameObject.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ACarBouncingOverTwoShortGapsRollsOnToTheWall()
	{
		// A road at the second floor's height with two gaps, each crossed in less than the 0.25 s grace.
		Load(() =>
		{
			foreach (Vector2 road in new Vector2[] { new Vector2(-5f, 14f), new Vector2(18.6f, 30f), new Vector2(35f, 80f) })
				LevelScene.Box("Road", InputManager.s_Floor2Layer, new Vector3(0f, 1.5f, (road.x + road.y) / 2f), new Vector3(6f, 1f, road.y - road.x));
			Toys.Wall(70f).transform.position = new Vector3(0f, 3f, 70f);
		}, 2f);
		Board();
		Launch();
		Until(Car.CarState.Moving, 30);
		Until(Car.CarState.Impact, 120);
		Assert.True(m_Car.transform.position.z > 67f, "car at " + m_Car.transform.position);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ACarWithoutItsAnimationPackSaysSo()
	{
		string log = Toys.ErrorLog(() => Load(() => m_Car.transform.FindChild("Anim").name = "Art"));
		Assert.Empty(EngineHost.Exceptions);
		Assert.Contains("Car has no animation pack.", log);
		Assert.Equal(Car.CarState.Idle, m_Car.GetState);
	}
}
