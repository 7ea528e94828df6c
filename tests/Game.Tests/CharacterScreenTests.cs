/*
 * Tests of the character screen. Most tests boot with Coral unlocked beside Finn and load the
 * screen, keeping its CharacterScreenUI in m_Screen. SwipeTo drags the scroll list part of the way
 * and lets it snap, and Locks reads each panel's lock by its list index. The tests check which
 * fish is chosen and which level loads.
 */
using UnityEngine;
using Xunit;

public class CharacterScreenTests : GameTest
{
	CharacterScreenUI m_Screen;

	public override void Dispose()
	{
		// The cheat flag is static, so it outlives the test. It is reset before the base teardown
		// so that no later test starts with cheats on.
		ProgressionManager.s_CheatEnabled = false;
		base.Dispose();
	}

	/// <summary>Coral unlocked besides Finn; the screen shown as the level screen shows it.</summary>
	void ShowWithCoralUnlocked()
	{
		Boot();
		ProgressionManager.Instance.SaveData.UnlockFish(Player.PlayerType.Coral);
		ShowScreen();
	}

	void ShowScreen()
	{
		ApplicationManager.Instance.LoadScreen(ApplicationConfig.SCREEN.CharacterScreen);
		EngineHost.Run(1f);
		m_Screen = (CharacterScreenUI)Object.FindObjectOfType(typeof(CharacterScreenUI));
	}

	/// <summary>The player's drag across the list, released short of that fish: the list snaps to it.</summary>
	void SwipeTo(int fish)
	{
		// Drags by (fish − centred index − 0.3) items. From fish 0 to fish 3 that is 2.7 items,
		// short of the target, so the snap must finish the move.
		Assert.True(UIManager.Drag("ScrollList", fish - m_Screen.m_ScrollList.IndexItemCenter - 0.3f));
		EngineHost.Run(0.5f);
	}

	bool[] Locks()
	{
		// Sized by the child count and filled by each panel's Index, so the order follows the list
		// and not the transform order.
		bool[] locks = new bool[m_Screen.m_ScrollList.transform.childCount];
		foreach (Transform panel in m_Screen.m_ScrollList.transform)
			locks[panel.GetComponent<UIListButton>().Index] = panel.GetComponent<CharacterScreenPanel>().m_Lock.activeSelf;
		return locks;
	}

	[Fact]
	public void TheListHoldsEveryFishLockedOrNotAndComesBackToTheChosenOne()
	{
		ShowWithCoralUnlocked();
		// Only index 0 (Finn) and index 3 (Coral) are unlocked.
		Assert.Equal(new[] { false, true, true, false, true, true }, Locks());
		Assert.Equal(0, m_Screen.m_ScrollList.SnappedItem.Index);
		Assert.Equal("id_CharacterScreen_Name_0", m_Screen.m_CharacterName.Text);

		SwipeTo(3);
		Assert.Equal("id_CharacterScreen_Name_3", m_Screen.m_CharacterName.Text);
		Assert.Equal(Player.PlayerType.Coral, ProgressionManager.Instance.m_PlayerType);

		ApplicationManager.Instance.LoadScreen(ApplicationConfig.SCREEN.MainMenuScreen);
		// Leaving the screen and showing it again rebuilds all six panels and snaps back to the
		// chosen fish 3.
		ShowScreen();
		Assert.Equal(6, m_Screen.m_ScrollList.transform.childCount);
		Assert.Equal(3, m_Screen.m_ScrollList.SnappedItem.Index);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void CheatsShowEveryFishUnlocked()
	{
		Screen.SetResolution(1280, 720, true);
		Make<ApplicationManager>("ApplicationManager").m_CheatMode = true;
		EngineHost.Run(1f);
		Tap("Button_Cheat");
		ShowScreen();
		// A new bool[6] is all false, meaning no panel shows a lock.
		Assert.Equal(new bool[6], Locks());
	}

	[Theory]
	[InlineData("Button_Character_3")]
	[InlineData("Button_Next")]
	public void AnUnlockedFishAtTheCentreStartsTheLevelWithIt(string control)
	{
		ShowWithCoralUnlocked();
		LevelScene level = new LevelScene().Register(0);
		SwipeTo(3);
		Tap(control);
		Assert.Equal(Player.PlayerType.Coral, level.Player.m_PlayerType);
		Assert.Equal("Level_000_Tutorial_Straightforward", Application.loadedLevelName);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ALockedFishStartsNothing()
	{
		ShowWithCoralUnlocked();
		SwipeTo(2);
		Assert.Equal("id_CharacterScreen_Name_2_Description", m_Screen.m_Description.Text);
		Tap("Button_Character_2");
		Tap("Button_Next");
		Assert.Equal(Player.PlayerType.Finn, ProgressionManager.Instance.m_PlayerType);
		// An empty level name means that no level was loaded.
		Assert.Equal("", Application.loadedLevelName);
		Assert.Equal(ApplicationConfig.SCREEN.CharacterScreen, ApplicationManager.Instance.CurrentScreen);
	}

	[Fact]
	public void BackGoesToTheLevelScreen()
	{
		ShowWithCoralUnlocked();
		Tap("Button_Back");
		Assert.Equal(ApplicationConfig.SCREEN.LevelScreen, ApplicationManager.Instance.CurrentScreen);
		Assert.False(m_Screen.gameObject.activeSelf);
		// Leaving the screen also emptied the list.
		Assert.Equal(0, m_Screen.m_ScrollList.transform.childCount);
	}
}
