/*
 * These tests cover the goldfish school in a built level. Each test builds a LevelScene, places
 * followers in its With callback before Load, and moves the player by dragging a path with
 * LevelScene.Drag. It then advances time with EngineHost.Run and checks GoldfishManager, the
 * followers' states and positions, and the HUD counters. Some tests set the player type first to
 * check Gilbert's starting bonus fish or Swimmington's perk marker. The other tests cover the
 * bonus stock shared with the save, removing fish from the school, skins and accessories, and a
 * fish that stops following.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SchoolTests : GameTest
{
	/// <summary>
	/// Drops the height so a drag starts on the ground plane under the player.
	/// </summary>
	static Vector3 Ground(Vector3 v) { return new Vector3(v.x, 0f, v.z); }

	[Fact]
	public void GoldfishSwumPastJoinTheSchoolInOrderAndFollowThePath()
	{
		Boot();
		LevelScene level = new LevelScene();
		List<Follower> fish = new List<Follower>();
		level.With(() =>
		{
			// The fish sit ahead of the player at z 4 and 8, so a path drawn to z 16 passes the
			// nearer one first.
			fish.Add(LevelScene.AddFollower(new Vector3(0.5f, 0.5f, 4f)));
			fish.Add(LevelScene.AddFollower(new Vector3(-0.5f, 0.5f, 8f)));
		});
		level.Load();
		Assert.Equal(TrackableObject.FishState.Idle, fish[0].GetState());

		LevelScene.Drag(Ground(level.Player.transform.position), new Vector3(0f, 0f, 16f), 30);
		EngineHost.Run(4f);
		GoldfishManager school = GoldfishManager.Instance;
		// Fish join in the order the path reached them.
		Assert.Equal(2, school.GetFollowersCount());
		Assert.Same(fish[0], school.GetFollower(0));
		Assert.Same(fish[1], school.GetFollower(1));
		Assert.Equal("2", HUDGameScreen.Instance.m_FishCount.m_SpriteText.Text);
		foreach (Follower f in fish)
		{
			Assert.Equal(TrackableObject.FishState.Move, f.GetState());
			float behind = level.Player.transform.position.z - f.transform.position.z;
			// The tuned distance behind the leader along the path (2), plus an offset of up to 1 back and 1 aside.
			Assert.InRange(behind, 1.8f, 3.2f);
			// Sideways, each fish stays close to the x range around where the two fish started.
			Assert.InRange(f.transform.position.x, -0.2f, 1.2f);
		}

		// They stay put once the player has stopped.
		Vector3 at = fish[1].transform.position;
		// One more second passes with no drag.
		EngineHost.Run(1f);
		Assert.True(Vector3.Distance(at, fish[1].transform.position) < 0.1f, "still moving: " + fish[1].transform.position);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TheManagerPopsRemovesAndSpendsTheBonusStockFromTheSave()
	{
		Boot();
		// With 15 goldfish in the save, the level's bonus stock reads 10.
		ProgressionManager.Instance.SaveData.m_QtyGoldfish = 15;
		LevelScene level = new LevelScene();
		List<Follower> fish = new List<Follower>();
		level.With(() =>
		{
			for (int i = 0; i < 3; i++) fish.Add(LevelScene.AddFollower(new Vector3(0.5f, 0.5f, 3f + 2f * i)));
		});
		level.Load();
		GoldfishManager school = GoldfishManager.Instance;
		Assert.Equal(10, school.BonusGoldfishAmout);
		Assert.Equal("10", HUDGameScreen.Instance.m_ExtraCount.m_SpriteText.Text);

		// The extra button spends one from the stock and the save; the pooled fish beside the player joins.
		Tap("Button_Extra");
		Assert.Equal("9", HUDGameScreen.Instance.m_ExtraCount.m_SpriteText.Text);
		Assert.Equal(14ul, ProgressionManager.Instance.SaveData.m_QtyGoldfish);
		Assert.Equal(1, school.GetBonusGoldfishUsed());
		// The bonus fish comes from the pool and is first in the school.
		Follower bonus = school.GetFollower(0);
		Assert.True(bonus.IsPooledObject);
		Assert.True(Vector3.Distance(bonus.transform.position, level.Player.transform.position) < 1.6f);

		// The path passes the three placed fish, which brings the school to four.
		LevelScene.Drag(Ground(level.Player.transform.position), new Vector3(0f, 0f, 9f), 20);
		EngineHost.Run(2f);
		Assert.Equal(4, school.GetFollowersCount());
		// Removing the first placed fish moves the others down one place, and PopFollower takes
		// the last one.
		school.RemoveGoldfish(fish[0]);
		Assert.Same(fish[1], school.GetFollower(1));
		Assert.Same(fish[2], school.GetFollower(2));
		Assert.Same(fish[2], school.PopFollower());
		Assert.Equal(2, school.GetFollowersCount());
		Assert.Equal("2", HUDGameScreen.Instance.m_FishCount.m_SpriteText.Text);

		// Bonus fish added to the stock (up to its cap, 16 here) are added to the save too.
		for (int i = 0; i < 20; i++) school.AddBonusGoldfish();
		// The save goes from 14 to 30, gaining the 16 that fit. The HUD reads 9 + 16 = 25.
		Assert.Equal(GoldfishManager.s_BonusGoldfishTotal, school.BonusGoldfishAmout);
		Assert.Equal("25", HUDGameScreen.Instance.m_ExtraCount.m_SpriteText.Text);
		Assert.Equal(30ul, ProgressionManager.Instance.SaveData.m_QtyGoldfish);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void PlayingGilbertTwoBonusGoldfishJoinBesideThePlayerOneSecondIn()
	{
		Boot();
		ProgressionManager.Instance.m_PlayerType = Player.PlayerType.Gilbert;
		LevelScene level = new LevelScene();
		// After half a second the level has started but no bonus fish has joined yet.
		level.Load(seconds: 0.5f);
		Assert.True(LevelManager.Instance.m_IsLevelStarted);
		Assert.Equal(0, GoldfishManager.Instance.GetFollowersCount());

		// Another 0.7 s passes the one-second mark.
		EngineHost.Run(0.7f);
		GoldfishManager school = GoldfishManager.Instance;
		Assert.Equal(2, school.GetFollowersCount());
		Assert.Equal("2", HUDGameScreen.Instance.m_FishCount.m_SpriteText.Text);
		Vector3 player = level.Player.transform.position;
		Assert.True(school.GetFollower(0).IsPooledObject);
		// There is one fish on each side, 1 to 1.6 units from the player along x.
		Assert.InRange(school.GetFollower(0).transform.position.x - player.x, 1f, 1.6f);
		Assert.InRange(school.GetFollower(1).transform.position.x - player.x, -1.6f, -1f);
		Assert.Equal(5, school.BonusGoldfishAmout);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void PlayingSwimmingtonAnIdleGoldfishOffScreenGetsAPerkMarkerAtTheEdge()
	{
		Boot();
		ProgressionManager.Instance.m_PlayerType = Player.PlayerType.Swimmington;
		LevelScene level = new LevelScene();
		Follower fish = null;
		// The fish is placed far behind the player, off screen.
		level.With(() => fish = LevelScene.AddFollower(new Vector3(0f, 0.5f, -16f)));
		level.Load();
		// A marker exists from the start, with its visual hidden.
		PerkMarker marker = (PerkMarker)Object.FindObjectOfType(typeof(PerkMarker));
		Assert.NotNull(marker);
		Assert.False(marker.m_Visual.activeSelf);

		// Once the player has drawn, while the HUD is hidden (a dialogue), the marker comes in at the bottom edge.
		LevelScene.Drag(Ground(level.Player.transform.position), new Vector3(0f, 0f, 2f), 10);
		// Drawing alone does not show the marker.
		EngineHost.Run(0.5f);
		Assert.False(marker.m_Visual.activeSelf);
		Dialog dialog = new Dialog();
		dialog.m_IsAMonolog = true;
		dialog.m_LoneSpeakerLines = new[] { "id_Line" };
		DialogManager.Instance.StartDialog(dialog);
		LevelScene.Frames(2);
		Assert.True(marker.m_Visual.activeSelf);
		Vector3 edge = HUDGameScreen.Instance.mCamera.WorldToScreenPoint(marker.transform.position);
		// The marker sits at the bottom centre: x at half the screen width, y at 60/640 of the
		// screen height.
		Assert.InRange(edge.x, Screen.width / 2f - 1f, Screen.width / 2f + 1f);
		Assert.InRange(edge.y, Screen.height * 60f / 640f - 1f, Screen.height * 60f / 640f + 1f);
		DialogManager.Instance.Skip_OnClick();
		LevelScene.Frames(2);
		// The marker stays shown after the dialog is skipped.
		Assert.True(marker.m_Visual.activeSelf);

		// The goldfish comes into view: the marker goes out; it joins the school: the marker is back in the pool.
		LevelScene.Drag(Ground(level.Player.transform.position), new Vector3(0f, 0f, -9f), 20);
		// Moving back toward the fish brings it into view.
		EngineHost.Run(1f);
		Assert.False(marker.m_Visual.activeSelf);
		Assert.True(marker.gameObject.activeSelf);
		LevelScene.Drag(Ground(level.Player.transform.position), new Vector3(0f, 0f, -15f), 10);
		EngineHost.Run(1f);
		Assert.Equal(TrackableObject.FishState.Move, fish.GetState());
		// Once the fish joins, the marker object is deactivated, and it is the one the pool hands
		// out next.
		Assert.False(marker.gameObject.activeSelf);
		Assert.Same(marker, RefManager.Instance.PopPerkMarker());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void EachGoldfishShowsOneSkinAndAtMostOneAccessory()
	{
		Boot();
		LevelScene level = new LevelScene();
		List<Follower> fish = new List<Follower>();
		level.With(() =>
		{
			// Twelve fish stand in a row along x.
			for (int i = 0; i < 12; i++) fish.Add(LevelScene.AddFollower(new Vector3(-6f + i, 0.5f, -6f)));
		});
		level.Load(seconds: 0.2f);
		int withAccessory = 0;
		foreach (Follower f in fish)
		{
			// The check counts inactive children too, so a hidden second skin would fail it.
			Assert.Single(f.GetComponentsInChildren<Follower_CustomSkin>(true));
			Follower_CustomAccessory[] accessories = f.GetComponentsInChildren<Follower_CustomAccessory>(true);
			Assert.True(accessories.Length <= 1, accessories.Length + " accessories");
			if (accessories.Length == 1)
			{
				Assert.True(accessories[0].gameObject.activeInHierarchy);
				withAccessory++;
			}
		}
		// At least one fish and at most eleven of the twelve wear an accessory.
		Assert.InRange(withAccessory, 1, 11);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AGoldfishToldToStopFollowingStaysBehind()
	{
		Boot();
		LevelScene level = new LevelScene();
		Follower fish = null;
		level.With(() => fish = LevelScene.AddFollower(new Vector3(0.5f, 0.5f, 3f)));
		level.Load();
		LevelScene.Drag(Ground(level.Player.transform.position), new Vector3(0f, 0f, 6f), 10);
		EngineHost.Run(1.5f);
		Assert.Equal(TrackableObject.FishState.Move, fish.GetState());

		// After this call the fish must ignore the player's next path.
		fish.StopFollowingLeader();
		Vector3 at = fish.transform.position;
		LevelScene.Drag(Ground(level.Player.transform.position), new Vector3(0f, 0f, 14f), 10);
		EngineHost.Run(1.5f);
		Assert.Equal(TrackableObject.FishState.Idle, fish.GetState());
		Assert.True(Vector3.Distance(at, fish.transform.position) < 0.5f, "moved to " + fish.transform.position);
		Assert.Empty(EngineHost.Exceptions);
	}
}
