using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Toy robots and toy monkeys in a level as it holds them.</summary>
public class EnemyTests : GameTest
{
	class Stop
	{
		public Vector3 At, Facing;
		public int Frames;
	}

	/// <summary>Runs frames; gives, for each toy, each place it stood still at, in turn: for how many frames, facing where at the end.</summary>
	static List<Stop>[] Stops(int frames, params Component[] toys)
	{
		List<Stop>[] stops = new List<Stop>[toys.Length];
		Vector3[] last = new Vector3[toys.Length];
		for (int i = 0; i < toys.Length; i++) { stops[i] = new List<Stop>(); last[i] = toys[i].transform.position + Vector3.up; }
		for (int frame = 0; frame < frames; frame++)
		{
			LevelScene.Frames(1);
			for (int i = 0; i < toys.Length; i++)
			{
				Transform toy = toys[i].transform;
				if ((toy.position - last[i]).sqrMagnitude < 1e-6f)
				{
					if (stops[i].Count == 0 || stops[i][stops[i].Count - 1].At != toy.position) stops[i].Add(new Stop { At = toy.position });
					stops[i][stops[i].Count - 1].Frames++;
					stops[i][stops[i].Count - 1].Facing = toy.forward;
				}
				last[i] = toy.position;
			}
		}
		return stops;
	}

	/// <summary>The toy stopped at each point in turn, for half a second (15 frames; the first is the start), turning to face the next.</summary>
	static void AssertStops(List<Stop> stops, params Vector3[] points)
	{
		Assert.True(stops.Count >= points.Length, stops.Count + " stops");
		for (int i = 0; i < points.Length; i++)
		{
			Vector3 at = new Vector3(stops[i].At.x, 0f, stops[i].At.z);
			Assert.True(Vector3.Distance(at, points[i]) < 0.3f, "stop " + i + " at " + at + ", expected " + points[i]);
			if (i == 0) continue;
			Assert.InRange(stops[i].Frames, 14, 16);
			if (i + 1 < points.Length) Assert.True(Vector3.Dot(stops[i].Facing, (points[i + 1] - at).normalized) > 0.95f, "stop " + i + " facing " + stops[i].Facing);
		}
	}

	[Fact]
	public void RobotsAndMonkeysPatrolTheirPathsPausingToTurnAndABumpTurnsThemBack()
	{
		Boot();
		LevelScene level = new LevelScene();
		level.PlayerStart = new Vector3(1f, 0.5f, -6f);
		ToyRobot robot = null;
		ToyMonkey monkey = null;
		level.With(() =>
		{
			robot = Toys.Robot(new Vector3(-2f, 0f, 6f), true, new Vector3(-2f, 0f, 6f), new Vector3(2f, 0f, 6f), new Vector3(0f, 0f, 8f));
			monkey = Toys.Monkey(new Vector3(-4f, 0f, -6f), false, new Vector3(-4f, 0f, -6f), new Vector3(4f, 0f, -6f));
		});
		level.Load();
		List<Stop>[] stops = Stops(330, robot, monkey);

		// The robot loops round its three points.
		AssertStops(stops[0], new Vector3(-2f, 0f, 6f), new Vector3(2f, 0f, 6f), new Vector3(0f, 0f, 8f), new Vector3(-2f, 0f, 6f), new Vector3(2f, 0f, 6f));
		// The monkey walks back and forth, but the player standing in its way (x 1) turns it back.
		AssertStops(stops[1], new Vector3(-4f, 0f, -6f), new Vector3(0f, 0f, -6f), new Vector3(-4f, 0f, -6f), new Vector3(0f, 0f, -6f));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ARobotTakesAFishOfTheSchoolThatComesInItsReachButNoneThroughAWall()
	{
		Boot();
		LevelScene level = new LevelScene();
		ToyRobot robot = null;
		ToyMonkey monkey = null;
		Follower[] fish = null;
		level.With(() =>
		{
			fish = Toys.Fish(2, new Vector3(-0.3f, 0.5f, -0.8f));
			robot = Toys.Robot(new Vector3(-8f, 0f, 3f), false, new Vector3(-8f, 0f, 3f), new Vector3(8f, 0f, 3f));
			monkey = Toys.Monkey(new Vector3(-8f, 0f, -3f), false, new Vector3(-8f, 0f, -3f), new Vector3(8f, 0f, -3f));
			Toys.Wall(-1.5f);
		});
		level.Load();
		robot.m_VacuumCooldown = 5f;
		Assert.Equal(2, GoldfishManager.Instance.GetFollowersCount());

		// The robot walks by the school (the monkey too, behind the wall): the first fish in its reach is taken.
		Follower taken = null;
		for (int i = 0; i < 90 && taken == null; i++)
		{
			LevelScene.Frames(1);
			taken = System.Array.Find(fish, f => f.GetState() == TrackableObject.FishState.Captured);
		}
		Assert.NotNull(taken);
		Assert.Equal(TrackableObject.FishState.Vacuumed, taken.GetState());
		Assert.True(taken.IsVacuumed);
		Assert.Equal(1, GoldfishManager.Instance.GetFollowersCount());
		Assert.Equal(1, GoldfishManager.Instance.LostGoldfishs);

		// Pulled to the robot's arm, then held in its tank, shown once it has done vacuuming.
		LevelScene.Frames(6);
		Assert.True(Vector3.Distance(taken.transform.position, robot.m_VacuumArm.position) < 1.5f, "fish at " + taken.transform.position);
		LevelScene.Frames(60);
		Assert.False(taken.gameObject.activeSelf);
		Assert.True(robot.m_CapturedFish.activeSelf);

		// Walking on over the school within its cooldown, the robot takes no other fish; nor does the monkey.
		LevelScene.Frames(90);
		Assert.True(robot.transform.position.x > -1f, "robot at " + robot.transform.position);
		Assert.Equal(1, GoldfishManager.Instance.GetFollowersCount());
		Assert.Equal(1, GoldfishManager.Instance.LostGoldfishs);
		Assert.Equal(0, monkey.m_MissingCapturedCount);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AMonkeyCarriesTheFishItTakesAlongAnArcIntoItsBag()
	{
		Boot();
		LevelScene level = new LevelScene();
		ToyMonkey monkey = null;
		Follower[] fish = null;
		level.With(() =>
		{
			fish = Toys.Fish(1, new Vector3(0f, 0.5f, -0.8f));
			monkey = Toys.Monkey(new Vector3(-8f, 0f, 3f), false, new Vector3(-8f, 0f, 3f), new Vector3(8f, 0f, 3f));
		});
		level.Load();
		// Walking from its first point, the monkey plays its walking loop.
		LevelScene.Frames(15);
		Assert.True(Fabric.FabricManager.Instance.IsEventActive("mk_gf_move", monkey.gameObject));
		for (int i = 0; i < 120 && monkey.m_MonkeyBag.childCount == 0; i++) LevelScene.Frames(1);
		Transform grab = monkey.m_MonkeyBag.GetChild(0);
		Assert.Equal(TrackableObject.FishState.Captured, fish[0].GetState());
		Assert.Equal(1, GoldfishManager.Instance.LostGoldfishs);

		// Held at the take point for 0.3 s, then along the arc in the bag for a second, then gone.
		List<Vector3> arc = new List<Vector3>();
		for (int i = 0; i < 60 && grab; i++)
		{
			arc.Add(grab.localPosition);
			LevelScene.Frames(1);
		}
		int pinned = arc.FindIndex(p => p != arc[0]);
		Assert.InRange(pinned, 9, 11);
		List<Vector3> move = arc.GetRange(pinned, arc.Count - pinned);
		Assert.InRange(move.Count, 29, 31);
		for (int i = 1; i < move.Count; i++) Assert.True(move[i].x > move[i - 1].x, "x " + move[i - 1].x + " then " + move[i].x);
		Assert.InRange(move[0].x, -1.5f, -1.3f);
		Assert.InRange(move[move.Count - 1].x, -0.1f, 0.1f);
		float top = move.Max(p => p.y);
		Assert.True(top > 1.4f && move[0].y < top - 2f && move[move.Count - 1].y < top - 0.3f, "heights " + move[0].y + ", " + top + ", " + move[move.Count - 1].y);
		LevelScene.Frames(2);
		Assert.False(fish[0].gameObject.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ThePlayerSwimmingIntoARobotIsBumpedBackAndItsTrailCleared()
	{
		Boot();
		LevelScene level = new LevelScene();
		ToyRobot robot = null;
		level.With(() => robot = Toys.Robot(new Vector3(0f, 0f, 5f), false, new Vector3(0f, 0f, 5f)));
		level.Load();
		Player player = level.Player;
		LevelScene.Drag(Vector3.zero, new Vector3(0f, 0f, 10f));
		LevelScene.Frames(30);
		Assert.InRange(player.transform.position.z, 3.5f, 4f);
		Assert.Equal(TrackableObject.FishState.Idle, player.GetState());
		Assert.Empty(TrackManager.Instance.points);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ThePlayerSwimmingIntoAMonkeyIsPushedBackOutOfItsBody()
	{
		Boot();
		LevelScene level = new LevelScene();
		ToyMonkey monkey = null;
		// A body wider than its bumper: on the bump the player overlaps it.
		level.With(() => monkey = Toys.Monkey(new Vector3(0f, 0f, 5f), false, new Vector3(0f, 0f, 5f)));
		level.Load();
		((CapsuleCollider)monkey.collider).radius = 1f;
		LevelScene.Drag(Vector3.zero, new Vector3(0f, 0f, 10f));
		LevelScene.Frames(30);
		Assert.InRange(level.Player.transform.position.z, 3f, 3.8f);
		Assert.Equal(TrackableObject.FishState.Idle, level.Player.GetState());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ARobotDancingJustAfterATakeGoesBackToItOnceTheDanceEnds()
	{
		Boot();
		LevelScene level = new LevelScene();
		ToyRobot robot = null;
		level.With(() =>
		{
			Toys.Fish(1, new Vector3(-0.3f, 0.5f, -0.8f));
			robot = Toys.Robot(new Vector3(-8f, 0f, 3f), false, new Vector3(-8f, 0f, 3f), new Vector3(8f, 0f, 3f));
		});
		level.Load();
		Assert.True(ObjectTests.Until(() => GoldfishManager.Instance.LostGoldfishs == 1, 3f));
		robot.Dance(true);
		LevelScene.Frames(45);
		Assert.True(robot.IsDancing);
		robot.Dance(false);
		Assert.True(robot.m_CollisionDetector.enabled);
		Vector3 at = robot.transform.position;
		LevelScene.Frames(60);
		Assert.True(robot.m_CapturedFish.activeSelf);
		Assert.True(Vector3.Distance(at, robot.transform.position) > 1f, "robot at " + robot.transform.position);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AMonkeyCrushedByABlockFromALedgeDiesAndLeavesTheLevel()
	{
		Boot();
		LevelScene level = new LevelScene();
		level.PlayerStart = new Vector3(0f, 2.5f, 0f);
		ToyMonkey monkey = null;
		level.With(() =>
		{
			LevelScene.Box("Platform", InputManager.s_Floor2Layer, new Vector3(0f, 1f, 4f), new Vector3(10f, 2f, 16f));
			Toys.Fish(2, new Vector3(-1f, 2.5f, -1f));
			Toys.Block(new Vector3(0f, 3f, 6f), 2);
			Toys.PlayerCollider(level.Player);
			monkey = Toys.Monkey(new Vector3(6.5f, 0f, 6f), false, new Vector3(6.5f, 0f, 6f));
		});
		level.Load();
		LevelScene.Drag(new Vector3(0f, 2f, 0f), new Vector3(0f, 2f, 4f));
		LevelScene.Frames(40);
		Toys.TapPopup();
		LevelScene.Frames(100);

		// Carried to the edge over the monkey, the block offers to smash it, and falls on it.
		LevelScene.Drag(new Vector3(0f, 2f, 6f), new Vector3(8f, 2f, 6f), 10);
		LevelScene.Frames(40);
		Assert.Equal("id_InteractionPopup_Smash", HUDGameScreen.Instance.m_InteractivePopup.m_SmashTexts[0].Text);
		Toys.TapPopup();
		LevelScene.Frames(20);
		Assert.True(monkey.m_AnimationBody.IsPlaying("Destoyed"));
		Assert.False(monkey.collider.enabled);
		Assert.False(monkey.m_CollisionDetector.gameObject.activeSelf);

		// Three seconds later it falls out of the level.
		LevelScene.Frames(80);
		Assert.True(monkey.gameObject.activeSelf);
		LevelScene.Frames(60);
		Assert.False(monkey.gameObject.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ARobotExplodedByTheCarReleasesTheFishItHeldAndLeavesTheLevel()
	{
		Boot();
		LevelScene level = new LevelScene();
		level.PlayerStart = new Vector3(3f, 0.5f, 6f);
		level.EndPosition = new Vector3(-40f, 0.5f, -40f);
		ToyRobot robot = null;
		Car car = null;
		Follower[] fish = null;
		level.With(() =>
		{
			fish = Toys.Fish(4, new Vector3(2f, 0.5f, 5f));
			car = Toys.Car(new Vector3(0f, 0f, 6f), 2);
			robot = Toys.Robot(new Vector3(0f, 0f, 12f), false, new Vector3(0f, 0f, 12f));
		});
		level.Load();

		// The player takes its school near the robot, which takes a fish, and comes back to the car.
		LevelScene.Drag(new Vector3(3f, 0f, 6f), new Vector3(2f, 0f, 12f));
		LevelScene.Frames(60);
		Follower taken = System.Array.Find(fish, f => f.GetState() == TrackableObject.FishState.Captured);
		Assert.NotNull(taken);
		Assert.Equal(1, GoldfishManager.Instance.LostGoldfishs);
		LevelScene.Drag(new Vector3(2f, 0f, 12f), new Vector3(3f, 0f, 6f));
		LevelScene.Frames(30);

		// On board, launched straight at the robot.
		Toys.TapPopup();
		for (int i = 0; i < 150 && car.GetState != Car.CarState.ReadyToLaunch; i++) LevelScene.Frames(1);
		LevelScene.Frames(15);
		LevelScene.Drag(new Vector3(0f, 0.15f, 6f), new Vector3(0f, 0.15f, 0f), 10);
		for (int i = 0; i < 60 && robot.mRefAliveRobot.activeSelf; i++) LevelScene.Frames(1);
		Assert.True(robot.mRefDeathRobot.activeSelf);
		Assert.False(robot.collider.enabled);
		Assert.False(robot.m_CollisionDetector.enabled);
		Assert.True(taken.gameObject.activeSelf);
		Assert.Equal(TrackableObject.FishState.Idle, taken.GetState());
		Assert.False(taken.IsVacuumed);
		Assert.True(Vector3.Distance(taken.transform.position, robot.transform.position) < 3.5f, "fish at " + taken.transform.position);
		Assert.Equal(0, GoldfishManager.Instance.LostGoldfishs);

		// Five seconds of game time later (after a quarter of a second in slow motion) it falls out of the level.
		LevelScene.Frames(140);
		Assert.True(robot);
		LevelScene.Frames(60);
		Assert.False(robot);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void CoralsHarmonicaMakesRobotsAndMonkeysDanceUntilItGoesAway()
	{
		Boot();
		LevelScene level = new LevelScene();
		ToyRobot robot = null;
		ToyMonkey monkey = null;
		level.With(() =>
		{
			Toys.Coral(level.Player, 6f);
			Toys.Fish(2, new Vector3(-0.3f, 0.5f, -0.8f));
			robot = Toys.Robot(new Vector3(-3f, 0f, 14f), false, new Vector3(-3f, 0f, 14f), new Vector3(3f, 0f, 14f));
			monkey = Toys.Monkey(new Vector3(3f, 0f, 15f), false, new Vector3(3f, 0f, 15f), new Vector3(-3f, 0f, 15f));
		});
		level.Load();
		// Near them, the harmonica makes them dance on the spot, not looking for fish.
		LevelScene.Drag(Vector3.zero, new Vector3(0f, 0f, 9f));
		LevelScene.Frames(20);
		Vector3 robotAt = robot.transform.position, monkeyAt = monkey.transform.position;
		LevelScene.Frames(30);
		Assert.True(robot.IsDancing && monkey.IsDancing);
		Assert.True(Fabric.FabricManager.Instance.IsEventActive("mus_gf_harmonica", null));
		Assert.False(robot.m_CollisionDetector.enabled || monkey.m_CollisionDetector.enabled);
		Assert.Equal(robotAt, robot.transform.position);
		Assert.Equal(monkeyAt, monkey.transform.position);

		// Away from it, they go back to walking their paths.
		LevelScene.Drag(new Vector3(0f, 0f, 9f), Vector3.zero);
		LevelScene.Frames(30);
		Assert.False(robot.IsDancing || monkey.IsDancing);
		Assert.False(Fabric.FabricManager.Instance.IsEventActive("mus_gf_harmonica", null));
		Assert.True(robot.m_CollisionDetector.enabled && monkey.m_CollisionDetector.enabled);
		Assert.True(Vector3.Distance(robotAt, robot.transform.position) > 1f && Vector3.Distance(monkeyAt, monkey.transform.position) > 1f);
		Assert.Empty(EngineHost.Exceptions);
	}
}
