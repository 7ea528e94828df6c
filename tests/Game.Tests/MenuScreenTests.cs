/*
 * Tests the section, level, collection and end-of-level screens by tapping buttons and reading the
 * current screen, the texts on the panels and the save data. BootAndPlay seeds progress before
 * Play, so the lists show a mix of done, open and locked entries. Panels and Caught turn a list's
 * children into strings, so a whole list is compared at once. WinAndTap ends a level through its
 * EndPoint and answers the end popup, which carries the pack's last level to its award.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class MenuScreenTests : GameTest
{
	static GameData Progress
	{
		get { return ProgressionManager.Instance.SaveData; }
	}

	static ApplicationConfig.SCREEN Current
	{
		get { return ApplicationManager.Instance.CurrentScreen; }
	}

	static T Shown<T>() where T : Object
	{
		return (T)Object.FindObjectOfType(typeof(T));
	}

	/// <summary>Packs 0 and 1 unlocked; pack 0's level 0 done with its time marble, level 1 unlocked. Then Play.</summary>
	static void BootAndPlay()
	{
		Boot();
		// Packs 0 and 1 unlocked; pack 0's level 0 done within its own time to do, and its level 1
		// unlocked; with pack 0 unlocked, Play opens the sections.
		Progress.m_packDataList[0].m_Unlocked = true;
		Progress.m_packDataList[1].m_Unlocked = true;
		LevelData[] levels = Progress.m_packDataList[0].m_LevelData;
		levels[0].SetLevelDone();
		levels[0].SetTimeDone(levels[0].m_TimeToDo);
		levels[1].UnlockLevel();
		Tap("Button_Game");
	}

	/// <summary>Each panel of the list: its title, its counter, and whether it is locked.</summary>
	static List<string> Panels(UIScrollList list)
	{
		// Each entry is title and counter, plus " locked" when the lock object is active, such as
		// "id_PackList_Xtreme 0/8 locked".
		List<string> panels = new List<string>();
		foreach (Transform t in list.transform)
		{
			SectionScreenPanel panel = t.GetComponent<SectionScreenPanel>();
			panels.Add(panel.m_Title.Text + " " + panel.m_CounterText.Text + (panel.m_Lock.activeSelf ? " locked" : ""));
		}
		return panels;
	}

	/// <summary>The marbles of the line shown caught, with " new" when badged.</summary>
	static List<string> Caught(Transform line)
	{
		List<string> marbles = new List<string>();
		foreach (Transform t in line)
		{
			CollectionMarbleScreenMiniPanel marble = t.GetComponent<CollectionMarbleScreenMiniPanel>();
			// Only slots whose renderer is on count as caught; the name is the texture's, plus "
			// new" when the badge child is present.
			if (marble.m_Renderer.enabled)
				marbles.Add(marble.m_Renderer.material.mainTexture.name + (t.FindChild("NewBadge(Clone)") != null ? " new" : ""));
		}
		return marbles;
	}

	[Fact]
	public void TheSectionsListEveryPackAndOpenOnlyAnUnlockedOne()
	{
		BootAndPlay();
		Assert.Equal(ApplicationConfig.SCREEN.SectionScreen, Current);
		List<string> packs = Panels(Shown<SectionScreenUI>().m_ScrollList);
		Assert.Equal(9, packs.Count);
		Assert.Equal("id_PackList_FirstSteps 1/8", packs[0]);
		// Pack 0 counts its one done level; pack 1 is open but empty; pack 2 is locked.
		Assert.Equal("id_PackList_Finn 0/8", packs[1]);
		Assert.Equal("id_PackList_Xtreme 0/8 locked", packs[2]);

		// A locked pack's button keeps the sections; an unlocked one opens its levels and makes it
		// the current pack.
		Tap("Button_Section_2");
		Assert.Equal(ApplicationConfig.SCREEN.SectionScreen, Current);
		Tap("Button_Section_1");
		Assert.Equal(ApplicationConfig.SCREEN.LevelScreen, Current);
		Assert.Equal(1, ProgressionManager.Instance.CurrentPack);

		Tap("Button_Back");
		Assert.Equal(ApplicationConfig.SCREEN.SectionScreen, Current);
		// Back from the sections returns to the main menu.
		Input.PressKey(KeyCode.Escape);
		EngineHost.Run(0.2f);
		Assert.Equal(ApplicationConfig.SCREEN.MainMenuScreen, Current);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TheLevelsOfThePackOpenOnlyAnUnlockedOneWhoseCharacterScreenStartsIt()
	{
		BootAndPlay();
		Tap("Button_Section_0");
		List<string> levels = Panels(Shown<LevelScreenUI>().m_ScrollList);
		Assert.Equal(8, levels.Count);
		Assert.Equal("id_LevelList_Straightforward 1/3", levels[0]);
		Assert.Equal("id_LevelList_Blockfield 0/3", levels[1]);
		Assert.Equal("id_LevelList_TubeIntroduction 0/3 locked", levels[2]);

		// The locked level is refused; level 1 opens the character screen, whose Next loads that
		// level's scene.
		Tap("Button_Level_2");
		Assert.Equal(ApplicationConfig.SCREEN.LevelScreen, Current);
		Tap("Button_Level_1");
		Assert.Equal(ApplicationConfig.SCREEN.CharacterScreen, Current);
		EngineHost.Run(1f);
		Tap("Button_Next");
		Assert.Equal(GameConfig.m_PACK_LIST[0].m_tabLevel[1].m_levelName, Application.loadedLevelName);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TheCollectionShowsTheCaughtMarblesBadgesTheNewOnesAndClearsTheMarksWhenLeft()
	{
		Boot();
		// Two marbles caught, and the unique one's new mark cleared, so only the story marble is
		// badged.
		int unique = GUIConfig.GUI_MARBLES_ID.IndexOf(GUIConfig.PATCHINKO_UNIQUE_3);
		Progress.SetMarble(GUIConfig.GUI_MARBLES_ID.IndexOf(GUIConfig.STORY_2));
		Progress.SetMarble(unique);
		Progress.ClearNewMarbleAt(unique);
		Tap("Button_MarbleCollection");
		CollectionScreenUI screen = Shown<CollectionScreenUI>();
		Assert.Equal("1/9", screen.m_StoryCounter.Text);
		Assert.Equal("1/20", screen.m_UniqueCounter.Text);
		// The story line has nine slots, one of them shown caught.
		Assert.Equal(9, screen.m_StoryLine.childCount);
		Assert.Equal(new[] { "marble_story_6 new" }, Caught(screen.m_StoryLine));
		Assert.Equal(new[] { "marble_patchinko_unique_3" }, Caught(screen.m_UniqueLine));

		// Opening the challenge screen clears every new mark, so the badge is gone on return.
		Tap("Button_ChallengeMarble");
		Assert.Equal(ApplicationConfig.SCREEN.ChallengeMarbleSelectionScreen, Current);
		Assert.False(Progress.IsAnyNewMarble());
		EngineHost.Run(0.5f);
		Tap("Button_Back");
		Assert.Equal(new[] { "marble_story_6" }, Caught(screen.m_StoryLine));
		Tap("Button_Back");
		Assert.Equal(ApplicationConfig.SCREEN.MainMenuScreen, Current);
		Assert.Empty(EngineHost.Exceptions);
	}

	/// <summary>Wins the level (its end point reached), waits for the end popup and taps that button.</summary>
	static void WinAndTap(LevelScene level, string button)
	{
		// Ends the level directly; 2.5 s covers the end popup's delay.
		level.EndPoint.LevelEnd();
		EngineHost.Run(2.5f);
		Tap(button);
	}

	[Fact]
	public void TheEndPopupRetriesOrGoesOnAndAtThePacksEndGivesItsStoryMarbleOnce()
	{
		Boot();
		string[] names = { GameConfig.m_PACK_LIST[0].m_tabLevel[6].m_levelName, GameConfig.m_PACK_LIST[0].m_tabLevel[7].m_levelName };
		LevelScene level = new LevelScene();
		// Level 7 is registered too, so Next from level 6 has a scene to load.
		level.Register(7);
		level.Load(6);
		// Retry reloads the same scene, sets the restart flag and closes the popup.
		WinAndTap(level, "Button_Retry");
		Assert.Equal(names[0], Application.loadedLevelName);
		Assert.True(ApplicationManager.Instance.m_restartLevel);
		Assert.Empty(PopupManager.Instance.m_ListCameraPopup);

		WinAndTap(level, "Button_Next");
		Assert.Equal(names[1], Application.loadedLevelName);
		int story = GUIConfig.GUI_MARBLES_ID.IndexOf(GUIConfig.STORY_1);
		Assert.False(Progress.GetMarble(story));
		// Winning level 7, the pack's last, gives pack 0's story marble and opens the award
		// screen.
		WinAndTap(level, "Button_Next");
		Assert.True(Progress.GetMarble(story));
		Assert.Equal(ApplicationConfig.SCREEN.UnlockAwardScreen, Current);

		// Won again, Next goes to the sections with pack 1 current, not to the award.
		level.Load(7);
		WinAndTap(level, "Button_Next");
		Assert.Equal(ApplicationConfig.SCREEN.SectionScreen, Current);
		Assert.Equal(1, ProgressionManager.Instance.CurrentPack);

		level.Load(7);
		// Menu returns to the sections in the menu scene, keeping pack 0.
		WinAndTap(level, "Button_Menu");
		Assert.Equal(ApplicationConfig.SCREEN.SectionScreen, Current);
		Assert.Equal(0, ProgressionManager.Instance.CurrentPack);
		Assert.Equal(ApplicationConfig.MENU_LEVEL, Application.loadedLevelName);
		Assert.Empty(EngineHost.Exceptions);
	}
}
