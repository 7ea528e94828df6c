/*
 * Tests of the challenge-marble screens. BootWithProgress writes a known progress into the save
 * data and opens the pack selection screen. Each test then taps buttons by name and reads what is
 * shown. Board turns the shown pack board into one string per panel, such as "fish_on" or "time_on
 * new", so a whole board can be compared with one list. The tests cover the pack counts, a locked
 * pack, the new badges and their clearing by Back, the zoom of a won marble, and a board shown
 * again for another pack.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ChallengeMarbleTests : GameTest
{
	/// <summary>
	/// Packs 0 and 1 unlocked. Pack 0: level 1's sunglasses marble and level 8's time marble just won,
	/// level 3's fish marble won in an earlier session (not new).
	/// </summary>
	void BootWithProgress()
	{
		Boot();
		GameData save = ProgressionManager.Instance.SaveData;
		save.m_packDataList[0].m_Unlocked = true;
		save.m_packDataList[1].m_Unlocked = true;
		LevelData[] levels = save.m_packDataList[0].m_LevelData;
		// Three sunglasses found on level 1 make its collectable marble count as won (the first
		// panel, "collectable_on new").
		for (int i = 0; i < 3; i++) levels[0].SetFoundSunglasses(i);
		// The level's own time target is passed as its time done, which wins level 8's time
		// marble.
		levels[7].SetTimeDone(levels[7].m_TimeToDo);
		levels[2].UnlockFish();
		ApplicationManager.Instance.LoadScreen(ApplicationConfig.SCREEN.ChallengeMarbleSelectionScreen);
		// Half a second of engine time lets the screen build before the tests read it.
		EngineHost.Run(0.5f);
	}

	static T Shown<T>() where T : Object
	{
		// Gives null when no such object exists, which lets the zoom test check that no popup
		// opened.
		return (T)Object.FindObjectOfType(typeof(T));
	}

	/// <summary>Each of the 24 panels, row by row: its marble texture, and whether it has a new badge.</summary>
	static List<string> Board()
	{
		List<string> panels = new List<string>();
		ChallengeMarbleScreenUI board = Shown<ChallengeMarbleScreenUI>();
		// Three rows of eight panels each, read in row order: panels 0 to 7 hold collectables, 8
		// to 15 fish and 16 to 23 time marbles.
		foreach (PackedSprite line in new[] { board.m_Line0, board.m_Line1, board.m_Line2 })
			foreach (Transform panel in line.transform)
			{
				string marble = panel.GetComponentInChildren<CollectionMarbleScreenMiniPanel>().m_Renderer.material.mainTexture.name;
				// The texture name without its prefix, plus " new" when the panel has a badge:
				// "marble_challenge_time_on" with a badge gives "time_on new".
				panels.Add(marble.Replace("marble_challenge_", "") + (panel.FindChild("NewBadge(Clone)") != null ? " new" : ""));
			}
		return panels;
	}

	[Fact]
	public void TheSelectionListsEveryPackWithItsCountAndALockedOneDoesNotOpen()
	{
		BootWithProgress();
		List<string> packs = new List<string>();
		foreach (Transform t in Shown<ChallengeMarbleSelectionScreenUI>().m_ScrollList.transform)
		{
			SectionScreenPanel panel = t.GetComponent<SectionScreenPanel>();
			packs.Add(panel.m_Title.Text + " " + panel.m_CounterText.Text + (panel.m_Lock.activeSelf ? " locked" : ""));
		}
		// Nine packs. Each counter shows won marbles out of 24, and pack 0 has the three set in
		// BootWithProgress.
		Assert.Equal(9, packs.Count);
		Assert.Equal("id_PackList_FirstSteps 3/24", packs[0]);
		Assert.Equal("id_PackList_Finn 0/24", packs[1]);
		Assert.Equal("id_PackList_Xtreme 0/24 locked", packs[2]);
		Assert.Equal("id_PackList_LostLevels03 0/24 locked", packs[8]);

		Tap("Button_Section_2");
		// Tapping the locked third pack leaves the selection screen as the current screen.
		Assert.Equal(ApplicationConfig.SCREEN.ChallengeMarbleSelectionScreen, ApplicationManager.Instance.CurrentScreen);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ThePackBoardShowsItsMarblesAndBadgesTheNewOnes()
	{
		BootWithProgress();
		Tap("Button_Section_0");
		Assert.Equal(ApplicationConfig.SCREEN.ChallengeMarbleScreen, ApplicationManager.Instance.CurrentScreen);
		Assert.Equal("id_PackList_FirstSteps - 3/24", Shown<ChallengeMarbleScreenUI>().m_Subtitle.Text);
		List<string> expected = new List<string>();
		// i / 8 picks the row: i = 10 gives 1 ("fish"), and i = 23 gives 2 ("time").
		for (int i = 0; i < 24; i++) expected.Add(new[] { "collectable", "fish", "time" }[i / 8] + "_off");
		expected[0] = "collectable_on new";
		// Level 3's fish marble (8 + 2) was won in an earlier session, so it has no badge.
		expected[10] = "fish_on";
		expected[23] = "time_on new";
		Assert.Equal(expected, Board());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AWonMarbleZoomsWithItsLevelAndOneNotWonDoesNothing()
	{
		BootWithProgress();
		Tap("Button_Section_0");
		Tap("Button_Time_8");
		MarbleZoomPopup zoom = Shown<MarbleZoomPopup>();
		// Pack 0 is shown as "1", so level 8 of the first pack reads "1-8".
		Assert.Equal("id_Generic_Label_Level 1-8", zoom.m_Text.Text);
		Assert.Equal("marble_challenge_time_on", zoom.m_Marble.m_Renderer.material.mainTexture.name);
		Tap("Button_Close");
		Assert.Empty(PopupManager.Instance.m_ListCameraPopup);

		Tap("Button_Time_1");
		Assert.Null(Shown<MarbleZoomPopup>());
		Assert.Empty(PopupManager.Instance.m_ListCameraPopup);
	}

	[Fact]
	public void BackClearsThePackNewMarksThenBackAgainGoesToTheCollection()
	{
		BootWithProgress();
		Tap("Button_Section_0");
		Tap("Button_Back");
		Assert.Equal(ApplicationConfig.SCREEN.ChallengeMarbleSelectionScreen, ApplicationManager.Instance.CurrentScreen);
		// Back has already cleared the new mark in the save data.
		Assert.False(ProgressionManager.Instance.SaveData.m_packDataList[0].m_LevelData[7].IsTimeNew());

		EngineHost.Run(0.5f);
		Tap("Button_Section_0");
		Assert.DoesNotContain(Board(), panel => panel.EndsWith(" new"));
		Assert.Equal("time_on", Board()[23]);

		Tap("Button_Back");
		Tap("Button_Back");
		Assert.Equal(ApplicationConfig.SCREEN.CollectionScreen, ApplicationManager.Instance.CurrentScreen);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ABoardShownAgainKeepsNoTapActionFromBefore()
	{
		BootWithProgress();
		Tap("Button_Section_0");
		Tap("Button_Back");
		EngineHost.Run(0.5f);
		// Pack 1 has not won level 8's time marble that pack 0 has.
		Tap("Button_Section_1");
		Tap("Button_Time_8");
		// Pack 0's level 8 time marble would zoom, so a null here shows that pack 0's tap action
		// was not carried over to pack 1's board.
		Assert.Null(Shown<MarbleZoomPopup>());
		Assert.Equal("time_off", Board()[23]);
	}
}
