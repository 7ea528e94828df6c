/*
 * These tests cover saved progress. Each test boots the game, then reads or changes the save data
 * held by ProgressionManager. Many tests write it with ProfileManager.SaveGame and call Restart to
 * check what comes back from the same data folder. Restart resets the engine host before booting
 * again, so any change not written to disk first is lost. Some tests write or damage the
 * LZMA-compressed Level.bin, temp.bin and Safe.bin directly, which drives the loading fallbacks
 * and the reading of an older layout. The scene tests register a callback for each scene name with
 * EngineHost and advance time with Run, so that each load completes.
 */
using System;
using System.IO;
using SevenZip.Compression.LZMA;
using UnityEngine;
using Xunit;

public class ProgressionTests : GameTest
{
	/// <summary>
	/// The cheat flag is static and outlives a test, and GameDataRules turns it on, so it is
	/// cleared here before the base cleanup.
	/// </summary>
	public override void Dispose()
	{
		ProgressionManager.s_CheatEnabled = false;
		base.Dispose();
	}

	/// <summary>
	/// This is read on each use rather than cached, so after Restart it reaches whatever instance
	/// the new boot holds.
	/// </summary>
	static ProgressionManager Progression
	{
		get { return ProgressionManager.Instance; }
	}

	static GameData Progress
	{
		get { return ProgressionManager.Instance.SaveData; }
	}

	/// <summary>The game quits and starts again over the same save folder.</summary>
	static void Restart()
	{
		EngineHost.Reset();
		Boot();
	}

	/// <summary>
	/// Builds a path inside the data folder that GameTest exposes as DataPath, which is the folder
	/// every save file lives in.
	/// </summary>
	string SaveFile(string name)
	{
		return Path.Combine(DataPath, name);
	}

	/// <summary>
	/// A fresh progress has one PackData per configured pack and a goldfish stock of 5.
	/// </summary>
	static void AssertDefaultProgress()
	{
		Assert.Equal(GameConfig.m_PACK_LIST.Length, Progress.m_packDataList.Count);
		Assert.Equal(5uL, Progress.m_QtyGoldfish);
	}

	[Fact]
	public void FirstRunHasTheDefaultProgress()
	{
		Boot();
		AssertDefaultProgress();
		// Booting alone does not write a save on a first run.
		Assert.False(File.Exists(SaveFile("Level.bin")));
		for (int i = 0; i < GameConfig.m_PACK_LIST.Length; i++)
		{
			PackData pack = Progress.m_packDataList[i];
			// Level names come from the configuration, and level 3 of each pack is sampled.
			Assert.Equal(GameConfig.m_PACK_LIST[i].m_tabLevel[3].m_levelName, pack.m_LevelData[3].m_LevelName);
			// In every pack only the first level starts unlocked, and no pack starts unlocked.
			Assert.True(pack.m_LevelData[0].IsLevelUnlocked());
			Assert.False(pack.m_LevelData[1].IsLevelUnlocked());
			Assert.False(pack.IsPackUnlocked());
			Assert.True(pack.m_IsBought);
			// Packs from index 6 onward are DLC, and only the first two packs count as downloaded.
			Assert.Equal(i >= 6, pack.m_IsDLC);
			Assert.Equal(i < 2, pack.m_Downloaded);
		}
		Assert.True(Progress.IsFishUnlocked(Player.PlayerType.Finn));
		Assert.False(Progress.IsFishUnlocked(Player.PlayerType.Xtreme));
		Assert.Equal(0uL, Progress.m_StarMarble);
	}

	[Fact]
	public void ASavedProgressIsLoadedAtTheNextStart()
	{
		Boot();
		// Each kind of saved field is touched: marbles, tutorial flags, goldfish, fish, the
		// minigame date, pack flags and one level's records.
		Progress.SetMarble(33);
		Progress.SetTutorialFlag(GameData.TutorialFlags.DrawAPath);
		Progress.m_QtyGoldfish = 12;
		Progress.UnlockFish(Player.PlayerType.Coral);
		Progress.SetMiniGamePlayed();
		Progress.m_packDataList[1].m_Unlocked = true;
		Progress.m_packDataList[7].m_IsBought = false;
		LevelData level = Progress.m_packDataList[1].m_LevelData[2];
		level.SetTimeDone(42.5);
		level.SetQtyFish(3);
		level.SetLevelDone();
		level.m_BestScore = 900;
		// The save is written before Restart, because anything changed after this would not
		// survive.
		ProfileManager.Instance.SaveGame();

		Restart();
		Assert.True(Progress.GetMarble(33));
		// A caught marble is still flagged new after a reload.
		Assert.True(Progress.IsNewMarble(33));
		Assert.True(Progress.TestTutorialFlag(GameData.TutorialFlags.DrawAPath));
		Assert.False(Progress.TestTutorialFlag(GameData.TutorialFlags.Welcome));
		Assert.Equal(12uL, Progress.m_QtyGoldfish);
		Assert.True(Progress.IsFishUnlocked(Player.PlayerType.Coral));
		Assert.True(Progress.IsMiniGamePlayed());
		// Played once today, the streak reads 1.
		Assert.Equal(1, Progress.GetConsecutivePlay());
		Assert.True(Progress.m_packDataList[1].IsPackUnlocked());
		Assert.False(Progress.m_packDataList[7].m_IsBought);
		// The level is fetched again from the reloaded progress instead of reusing the earlier
		// reference.
		level = Progress.m_packDataList[1].m_LevelData[2];
		Assert.Equal(42.5, level.m_BestTime);
		Assert.Equal(3, level.m_BestQtyGoldFish);
		Assert.Equal(900uL, level.m_BestScore);
		Assert.True(level.LevelDone());
		Assert.True(level.AchievementTimeChallenge());
		// The reloaded level also carries its name and time to do, neither of which was set above.
		Assert.Equal("Level_BasicMaze_PressurePlate", level.m_LevelName);
		Assert.Equal(60.0, level.m_TimeToDo);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ADamagedSaveFallsBackToTheTempThenTheSafeFileThenTheDefaults()
	{
		Boot();
		Progress.m_QtyGoldfish = 7;
		// The first save has 7 goldfish and a long random pack name. The second has 9 and an empty
		// name, so its payload is shorter.
		Progress.m_packDataList[0].m_packName = Guid.NewGuid().ToString();
		ProfileManager.Instance.SaveGame();
		Progress.m_QtyGoldfish = 9;
		Progress.m_packDataList[0].m_packName = "";
		ProfileManager.Instance.SaveGame();
		// A shorter save than the one before replaces it whole.
		Assert.Equal(File.ReadAllBytes(SaveFile("temp.bin")), File.ReadAllBytes(SaveFile("Level.bin")));

		// Level.bin cut short: it decompresses, but its packs end half way.
		byte[] payload = SevenZipHelper.Decompress(File.ReadAllBytes(SaveFile("Level.bin")));
		// Re-compressing half the payload keeps the LZMA stream valid, so reading fails in the
		// middle of the data rather than at decompression.
		File.WriteAllBytes(SaveFile("Level.bin"), SevenZipHelper.Compress(payload[..(payload.Length / 2)]));
		Restart();
		// Loading fell back to temp.bin, which holds the second save with 9 goldfish.
		Assert.Equal(9uL, Progress.m_QtyGoldfish);
		Assert.Equal(GameConfig.m_PACK_LIST.Length, Progress.m_packDataList.Count);
		Assert.Equal(0, Progress.GetCaughtChallengeMarblesCount());

		// Now temp.bin is unreadable as well, so the load falls back to the earlier save with 7
		// goldfish.
		File.WriteAllBytes(SaveFile("temp.bin"), new byte[] { 1, 2, 3 });
		Restart();
		Assert.Equal(7uL, Progress.m_QtyGoldfish);

		// With no usable file left, the progress is the default one.
		File.Delete(SaveFile("Safe.bin"));
		Restart();
		AssertDefaultProgress();
	}

	[Fact]
	public void AVersionOneSaveIsReadAndUpgraded()
	{
		// A version 1 save is built by hand. It holds the version, tutorial flags, two zeros, the
		// goldfish count, two ints, a date, then six packs of eight levels each.
		using (MemoryStream stream = new MemoryStream())
		{
			BinaryWriter writer = new BinaryWriter(stream);
			writer.Write(1uL);
			writer.Write((ulong)GameData.TutorialFlags.Welcome);
			writer.Write(0uL);
			writer.Write(0uL);
			writer.Write(20uL);
			writer.Write(3);
			writer.Write(2);
			// The year, month and day are written separately and load back as the minigame date.
			writer.Write(2020); writer.Write(5); writer.Write(17);
			// Only six packs are written, fewer than the configuration has, so the rest must be
			// added on load.
			writer.Write(6);
			for (int i = 0; i < 6; i++)
			{
				// For each pack: id, name, level count, an unlocked flag for packs 0 to 2, then
				// three flags.
				writer.Write((ulong)i);
				writer.Write("pack " + i);
				writer.Write(8);
				writer.Write(i < 3);
				writer.Write(false);
				writer.Write(false);
				writer.Write(true);
				for (int j = 0; j < 8; j++)
				{
					// For each level: id, best time (33 for level 1), an int, the unlocked flag
					// for levels 0 and 1, and a score.
					writer.Write((ulong)j);
					writer.Write(j == 1 ? 33.0 : 0.0);
					writer.Write(0);
					writer.Write(j < 2 ? LevelData.s_Levelunlocked : 0);
					writer.Write(0uL);
				}
			}
			writer.Flush();
			// The file is compressed with the same helper the game reads with.
			File.WriteAllBytes(SaveFile("Level.bin"), SevenZipHelper.Compress(stream.ToArray()));
		}

		Boot();
		// The pack list is extended to the configured count.
		Assert.Equal(GameConfig.m_PACK_LIST.Length, Progress.m_packDataList.Count);
		Assert.Equal(20uL, Progress.m_QtyGoldfish);
		Assert.Equal(new DateTime(2020, 5, 17), Progress.m_PachinkoPlayed);
		// Pack 2 was written as unlocked, since i < 3 holds for it.
		Assert.True(Progress.m_packDataList[2].IsPackUnlocked());
		Assert.Equal(33.0, Progress.m_packDataList[5].m_LevelData[1].m_BestTime);
		Assert.True(Progress.m_packDataList[5].m_LevelData[1].IsLevelUnlocked());
		Assert.Equal("pack 1", Progress.m_packDataList[1].m_packName);
		foreach (PackData pack in Progress.m_packDataList)
		{
			Assert.True(pack.m_IsBought);
			// The bundles on the device are forgotten.
			Assert.Equal(pack.m_packId < 2, pack.m_Downloaded);
		}
		// Pack 8, which the file did not hold, is DLC with its first level unlocked.
		Assert.True(Progress.m_packDataList[8].m_IsDLC);
		Assert.True(Progress.m_packDataList[8].m_LevelData[0].IsLevelUnlocked());

		// The next save is a version 2 one.
		ProfileManager.Instance.SaveGame();
		byte[] saved = SevenZipHelper.Decompress(File.ReadAllBytes(SaveFile("Level.bin")));
		// The version is stored in the first 8 bytes of the decompressed save.
		Assert.Equal(2uL, BitConverter.ToUInt64(saved, 0));
	}

	[Fact]
	public void GotoNextAndRetryLoadTheLevels()
	{
		Boot();
		int loads = 0;
		// Every configured level name is registered as a scene that counts its loads. The menu is
		// registered as a scene that does not count.
		foreach (pack p in GameConfig.m_PACK_LIST)
			foreach (level l in p.m_tabLevel)
				EngineHost.RegisterScene(l.m_levelName, () => loads++);
		EngineHost.RegisterScene(ApplicationConfig.MENU_LEVEL, () => { });

		// Run gives each requested load time to complete before the scene name is checked.
		Progression.Goto(2, 1);
		EngineHost.Run(0.2f);
		Assert.Equal("Level_BasicMaze_PressurePlate", Application.loadedLevelName);

		Progression.Next();
		EngineHost.Run(0.2f);
		Assert.Equal("Level_WeightLoss", Application.loadedLevelName);
		Assert.Equal(3uL, Progression.CurrentLevel);

		Progression.Retry();
		EngineHost.Run(0.2f);
		Assert.Equal("Level_WeightLoss", Application.loadedLevelName);
		// Retry reloads the same scene and sets the restart flag.
		Assert.True(ApplicationManager.Instance.m_restartLevel);
		// Three loads in total, one each from Goto, Next and Retry.
		Assert.Equal(3, loads);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TheEndOfAPackAwardsItsStoryMarbleOnce()
	{
		Boot();
		EngineHost.RegisterScene(ApplicationConfig.MENU_LEVEL, () => { });
		// This is the index, in the full marble list, of entry 4 of the story marble list.
		int story = GUIConfig.GUI_MARBLES_ID.IndexOf(GUIConfig.GUI_MARBLES_STORY_ID[4]);

		// Ending the pack with Next picks the outro video at once, before the load runs.
		Progression.Goto(7, 4);
		EngineHost.Run(0.2f);
		Progression.Next();
		Assert.Equal("outro03.mp4", LoadingScreen.s_VideoName);
		EngineHost.Run(0.2f);
		Assert.True(Progress.GetMarble(story));
		Assert.Equal(ApplicationConfig.SCREEN.UnlockAwardScreen, ApplicationManager.Instance.CurrentScreen);
		Assert.Equal(ApplicationConfig.MENU_LEVEL, Application.loadedLevelName);
		// After the award the current pack reads 5 and the current level 0.
		Assert.Equal(5, Progression.CurrentPack);
		Assert.Equal(0uL, Progression.CurrentLevel);
		// The award is saved at once.
		Assert.True(File.Exists(SaveFile("Level.bin")));

		// The second time the marble is already held, so the end of the pack leads to the section
		// screen instead of the award.
		Progression.Goto(7, 4);
		EngineHost.Run(0.2f);
		Progression.Next();
		EngineHost.Run(0.2f);
		Assert.Equal(ApplicationConfig.SCREEN.SectionScreen, ApplicationManager.Instance.CurrentScreen);
		Assert.Equal(5, Progression.CurrentPack);

		// The last pack: the next pack stays the last one.
		Progression.Goto(7, 8);
		EngineHost.Run(0.2f);
		Progression.Next();
		EngineHost.Run(0.2f);
		Assert.Equal(ApplicationConfig.SCREEN.UnlockAwardScreen, ApplicationManager.Instance.CurrentScreen);
		// The current level is the first LevelData of pack 8 itself, not a copy.
		Assert.Equal(8, Progression.CurrentPack);
		Assert.Same(Progress.m_packDataList[8].m_LevelData[0], Progression.GetCurrentLevel());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void GameDataRules()
	{
		Boot();
		// Flags set through GameData are seen through ProgressionManager, and the other way round.
		Progress.SetTutorialFlag(GameData.TutorialFlags.ToyBlock);
		Progress.ClearTutorialFlag(GameData.TutorialFlags.Welcome);
		Assert.True(Progression.TestTutorialFlag(GameData.TutorialFlags.ToyBlock));
		Assert.False(Progression.TestTutorialFlag(GameData.TutorialFlags.Welcome));
		Progression.ClearTutorialFlag(GameData.TutorialFlags.ToyBlock);
		Assert.False(Progress.TestTutorialFlag(GameData.TutorialFlags.ToyBlock));

		// Marbles: caught once, new until seen.
		Progress.SetMarble(39);
		// Marble 39 is caught twice but counts once. Seen before the second catch, it stays not
		// new, while marble 12 is still new.
		Progress.SetMarble(12);
		Progress.ClearNewMarbleAt(39);
		Progress.SetMarble(39);
		Assert.True(Progress.GetMarble(39));
		Assert.False(Progress.IsNewMarble(39));
		Assert.True(Progress.IsAnyNewMarble());
		Assert.Equal(2, Progress.GetCaughtMarblesCount());
		// The overload taking 31 counts one of the two caught marbles.
		Assert.Equal(1, Progress.GetCaughtMarblesCount(31));
		Progress.ClearNewMarble();
		Assert.False(Progress.IsAnyNewMarble());

		// The daily game: played yesterday, the streak goes on; three days ago, it starts again.
		Assert.False(Progress.IsMiniGamePlayed());
		// The minigame is not played on a fresh boot.
		Progress.SetMiniGamePlayed();
		Assert.True(Progress.IsMiniGamePlayed());
		Assert.Equal(1, Progress.GetConsecutivePlay());
		// A last play three days back breaks the streak, so it restarts at 1.
		Progress.m_PachinkoPlayed = DateTime.Today.AddDays(-3);
		Progress.SetMiniGamePlayed();
		Assert.Equal(1, Progress.GetConsecutivePlay());

		Progress.UnlockFish(Player.PlayerType.Gilbert);
		Assert.True(Progress.IsFishUnlocked(Player.PlayerType.Gilbert));
		Assert.False(Progress.IsFishUnlocked(Player.PlayerType.Swimmington));

		// Packs and levels, with the bought DLC or all of it.
		Progress.m_packDataList[8].m_IsBought = false;
		// With pack 8 unbought there are 6 non-DLC packs, 8 counting bought DLC, and 9 counting
		// all packs. At eight levels a pack, levels count 6 × 8 = 48 and 8 × 8 = 64.
		Assert.Equal(6, Progress.GetPacksCount());
		Assert.Equal(8, Progress.GetPacksCount(true));
		Assert.Equal(9, Progress.GetPacksCount(false, true));
		Assert.Equal(48, Progress.GetLevelsCount());
		Assert.Equal(64, Progress.GetLevelsCount(true));

		// With the cheat on, Swimmington reads as unlocked and the minigame as unplayed, even
		// though it was played above.
		ProgressionManager.s_CheatEnabled = true;
		Assert.True(Progress.IsFishUnlocked(Player.PlayerType.Swimmington));
		Assert.False(Progress.IsMiniGamePlayed());
	}

	[Fact]
	public void LevelDataAchievementsAndMarbles()
	{
		Boot();
		PackData pack = Progress.m_packDataList[0];
		LevelData level = pack.m_LevelData[0];
		// Level 0: 6 goldfish in 10 s.
		Assert.False(level.SetTimeDone(11.5));
		Assert.Equal(11.5, level.m_BestTime);
		// Each call keeps the best time so far. In this sequence only 10.9 returns true, and the
		// challenge stays achieved after it.
		Assert.False(level.SetTimeDone(12.0));
		Assert.True(level.SetTimeDone(10.9));
		Assert.False(level.SetTimeDone(9.0));
		Assert.True(level.AchievementTimeChallenge());
		Assert.True(level.IsTimeNew());

		// SetQtyFish returns true at 6, the target, and false at 7 once the target was met.
		Assert.False(level.SetQtyFish(5));
		Assert.True(level.SetQtyFish(6));
		Assert.False(level.SetQtyFish(7));
		Assert.True(level.AchievementFish());

		// Finding sunglasses 0 and 2 leaves the achievement unmet. Finding 1 completes it and
		// returns true, and finding 1 again returns false.
		Assert.False(level.SetFoundSunglasses(0));
		Assert.False(level.SetFoundSunglasses(2));
		Assert.True(level.FoundSunglasses(0));
		Assert.False(level.FoundSunglasses(1));
		Assert.False(level.AchievementSunglasses());
		Assert.True(level.SetFoundSunglasses(1));
		Assert.False(level.SetFoundSunglasses(1));
		Assert.True(level.AchievementSunglasses());

		// SetLevelDone returns true only the first time.
		Assert.True(level.SetLevelDone());
		Assert.False(level.SetLevelDone());
		Assert.True(level.LevelDone());
		Assert.True(pack.m_LevelData[1].UnlockLevel());
		Assert.True(pack.m_LevelData[1].IsLevelUnlocked());

		// Level 0 holds three marbles. The fish unlocked in level 5 brings the pack to four, which
		// is also the challenge count for the whole save.
		pack.m_LevelData[5].UnlockFish();
		Assert.Equal(3, level.MarblesCount());
		Assert.Equal(4, pack.NbrOfMarblesCaught());
		Assert.Equal(4, Progress.GetCaughtChallengeMarblesCount());
		pack.ClearAllNewMarble();
		Assert.False(level.IsFishNew() || level.IsTimeNew() || level.IsCollectableNew());
	}
}
