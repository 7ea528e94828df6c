/*
 * Tests the main menu after Boot by tapping its named buttons and pressing the back key, then
 * reading the current screen, the loaded scene's name, the popup list, active Fabric sound events
 * and the save data. Level scenes are registered with empty builders, so loading one only changes
 * Application.loadedLevelName. The daily game is checked in three states: pack 0 locked, pack 0
 * unlocked, and already played today. One test builds ApplicationManager itself in cheat mode
 * instead of booting.
 */
using System.IO;
using Fabric;
using UnityEngine;
using Xunit;

public class MainMenuTests : GameTest
{
	const string FirstLevel = "Level_000_Tutorial_Straightforward";

	/// <summary>
	/// The static cheat flag outlives the test object, so it is cleared before the base teardown to
	/// keep it from reaching the next test.
	/// </summary>
	public override void Dispose()
	{
		ProgressionManager.s_CheatEnabled = false;
		base.Dispose();
	}

	static GameData Progress
	{
		get { return ProgressionManager.Instance.SaveData; }
	}

	static bool Playing(string soundEvent)
	{
		return FabricManager.Instance.IsEventActive(soundEvent, null);
	}

	/// <summary>
	/// Null when no message popup is open.
	/// </summary>
	static ReusablePopup OpenMessage()
	{
		return (ReusablePopup)Object.FindObjectOfType(typeof(ReusablePopup));
	}

	/// <summary>The first Play (pack 0 then unlocked), then back to the menu as a level's quit does.</summary>
	static void PlayTheFirstLevelAndComeBack()
	{
		// Both scenes are registered empty so the first Play and the return to the menu can load
		// them.
		EngineHost.RegisterScene(FirstLevel, () => { });
		EngineHost.RegisterScene(ApplicationConfig.MENU_LEVEL, () => { });
		Tap("Button_Game");
		// Coming back the way a level's quit does, then 0.2 s for the menu to settle.
		ApplicationManager.Instance.LoadScreen(ApplicationConfig.SCREEN.MainMenuScreen);
		EngineHost.Run(0.2f);
	}

	[Fact]
	public void PlayFirstLoadsTheFirstLevelWithTheIntroThenOpensTheSections()
	{
		Boot();
		Assert.False(Progress.m_packDataList[0].IsPackUnlocked());
		string video = null;
		// The builder runs at load time, so it records the video the loading screen held then, or
		// "none".
		EngineHost.RegisterScene(FirstLevel, () => video = LoadingScreen.s_VideoSpecialCase ? LoadingScreen.s_VideoName : "none");

		// The first Play unlocks pack 0 and loads the first level with the intro video, clearing
		// the special-case flag afterwards.
		Tap("Button_Game");
		Assert.True(Progress.m_packDataList[0].m_Unlocked);
		Assert.Equal("intro07.mp4", video);
		Assert.Equal(FirstLevel, Application.loadedLevelName);
		Assert.Equal(0, ProgressionManager.Instance.CurrentPack);
		Assert.Equal(0uL, ProgressionManager.Instance.CurrentLevel);
		Assert.False(LoadingScreen.s_VideoSpecialCase);

		EngineHost.RegisterScene(ApplicationConfig.MENU_LEVEL, () => { });
		ApplicationManager.Instance.LoadScreen(ApplicationConfig.SCREEN.MainMenuScreen);
		EngineHost.Run(0.2f);
		// With pack 0 now unlocked, Play opens the sections and stays in the menu scene.
		Tap("Button_Game");
		Assert.Equal(ApplicationConfig.SCREEN.SectionScreen, ApplicationManager.Instance.CurrentScreen);
		Assert.Equal(ApplicationConfig.MENU_LEVEL, Application.loadedLevelName);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Theory]
	[InlineData("Button_Option", ApplicationConfig.SCREEN.OptionScreen)]
	[InlineData("Button_Help", ApplicationConfig.SCREEN.HelpScreen)]
	[InlineData("Button_MarbleCollection", ApplicationConfig.SCREEN.CollectionScreen)]
	[InlineData("Button_Credits", ApplicationConfig.SCREEN.CreditScreen)]
	public void EachScreenButtonShowsItsScreenWithAClick(string button, ApplicationConfig.SCREEN screen)
	{
		Boot();
		// The menu music plays from boot, and the click sound only starts with a tap.
		Assert.True(Playing("mus_gf_menu"));
		Assert.False(Playing("BtnClic"));

		Tap(button);
		Assert.Equal(screen, ApplicationManager.Instance.CurrentScreen);
		Assert.True(Playing("BtnClic"));
		// Showing another screen removes the main menu's object.
		Assert.Null(Object.FindObjectOfType(typeof(MainMenuScreen)));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TheBackKeyLeavesAScreenTheGameDoesNotHoldForTheMenu()
	{
		Boot();
		Tap("Button_Help");
		// Back from a screen the game does not hold returns to the menu without opening the quit
		// prompt.
		Input.PressKey(KeyCode.Escape);
		EngineHost.Run(0.2f);
		Assert.Equal(ApplicationConfig.SCREEN.MainMenuScreen, ApplicationManager.Instance.CurrentScreen);
		Assert.NotNull(Object.FindObjectOfType(typeof(MainMenuScreen)));
		Assert.Empty(PopupManager.Instance.m_ListCameraPopup);
	}

	[Fact]
	public void TheShopButtonIsHiddenAndItsHandlerOpensTheShop()
	{
		Boot();
		// Tap returns false for both buttons, so the test takes them as hidden.
		Assert.False(UIManager.Tap("Button_Shop"));
		Assert.False(UIManager.Tap("Button_Cheat"));

		MainMenuScreen menu = (MainMenuScreen)Object.FindObjectOfType(typeof(MainMenuScreen));
		// Calling the handler directly must still open the shop.
		menu.Button_Shop_OnClick();
		Assert.Equal(ApplicationConfig.SCREEN.ShopScreen, ApplicationManager.Instance.CurrentScreen);
	}

	[Fact]
	public void DailyBonusLoadsItsLevelOnceADayAfterTheFirstPack()
	{
		Boot();
		EngineHost.RegisterScene("Level_DailyBonus", () => { });

		// First launch: pack 0 is locked.
		Tap("Button_MiniGame");
		Assert.Equal("id_Screen_MiniGame_0_PlayLocked_Description", OpenMessage().m_Description.Text);
		Assert.Equal("id_MainMenuScreen_Button_MiniGame_0", OpenMessage().m_Title.Text);
		Assert.Single(PopupManager.Instance.m_ListCameraPopup);

		// While the message is open the menu refuses every button.
		Tap("Button_Game");
		Tap("Button_Option");
		// Neither tap loaded a scene or changed the screen while the message was open.
		Assert.Equal(string.Empty, Application.loadedLevelName);
		Assert.Equal(ApplicationConfig.SCREEN.MainMenuScreen, ApplicationManager.Instance.CurrentScreen);
		Tap("Button_Ok");
		Assert.Empty(PopupManager.Instance.m_ListCameraPopup);
		Assert.Null(OpenMessage());

		// Once the first level has been played, pack 0 is unlocked and the daily game loads.
		PlayTheFirstLevelAndComeBack();
		Tap("Button_MiniGame");
		Assert.Equal("Level_DailyBonus", Application.loadedLevelName);

		// Played today (the daily game marks it): refused with the reason.
		Progress.SetMiniGamePlayed();
		ApplicationManager.Instance.LoadScreen(ApplicationConfig.SCREEN.MainMenuScreen);
		EngineHost.Run(0.2f);
		Tap("Button_MiniGame");
		Assert.Equal(ApplicationConfig.MENU_LEVEL, Application.loadedLevelName);
		Assert.Equal("id_Screen_MiniGame_0_Locked_Description", OpenMessage().m_Description.Text);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void CheatButtonInCheatModeUnlocksEverything()
	{
		Screen.SetResolution(1280, 720, true);
		// The game is built here instead of with Boot, in cheat mode; one second lets the menu
		// come up.
		new GameObject("ApplicationManager").AddComponent<ApplicationManager>().m_CheatMode = true;
		EngineHost.Run(1f);
		// Pack 8 is the last of the nine, and its level 7 the last of eight.
		PackData lastPack = Progress.m_packDataList[8];
		Assert.False(lastPack.IsPackUnlocked());
		Assert.False(lastPack.m_LevelData[7].IsLevelUnlocked());
		Assert.False(Progress.IsFishUnlocked(Player.PlayerType.Brooke));

		Tap("Button_Cheat");
		Assert.True(lastPack.IsPackUnlocked());
		Assert.True(lastPack.m_LevelData[7].IsLevelUnlocked());
		Assert.True(Progress.IsFishUnlocked(Player.PlayerType.Brooke));

		// Cheats open the daily game even with pack 0 locked.
		EngineHost.RegisterScene("Level_DailyBonus", () => { });
		Tap("Button_MiniGame");
		Assert.Equal("Level_DailyBonus", Application.loadedLevelName);
	}

	[Fact]
	public void AdButtonOpensTheAdMessage()
	{
		Boot();
		Tap("Button_Ad");
		ReusablePopup message = OpenMessage();
		Assert.Equal("id_Ad_Title", message.m_Title.Text);
		Assert.Equal("id_Ad_Description", message.m_Description.Text);
		Assert.True(Playing("BtnClic"));

		// A second tap while it is open opens nothing more.
		Tap("Button_Ad");
		Assert.Single(PopupManager.Instance.m_ListCameraPopup);
		Tap("Button_Ok");
		Assert.Empty(PopupManager.Instance.m_ListCameraPopup);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void BackKeyAsksToQuitAndYesSavesThenQuits()
	{
		Boot();
		// A back press this soon after boot must open nothing.
		Input.PressKey(KeyCode.Escape);
		EngineHost.Run(0.2f);
		Assert.Empty(PopupManager.Instance.m_ListCameraPopup);

		// After a further 0.5 s the same press opens the quit prompt.
		EngineHost.Run(0.5f);
		Input.PressKey(KeyCode.Escape);
		EngineHost.Run(0.2f);
		Assert.Equal("Quit Game ?", GameObject.Find("Message").GetComponent<SpriteText>().Text);
		Tap("Button_No");
		Assert.Empty(PopupManager.Instance.m_ListCameraPopup);
		Assert.False(EngineHost.QuitRequested);

		Input.PressKey(KeyCode.Escape);
		EngineHost.Run(0.2f);
		// A second back while the prompt is open opens no second prompt.
		Input.PressKey(KeyCode.Escape);
		EngineHost.Run(0.2f);
		Assert.Single(PopupManager.Instance.m_ListCameraPopup);
		Tap("Button_Yes");
		Assert.True(EngineHost.QuitRequested);
		// Yes must also have written Level.bin to the data folder.
		Assert.True(File.Exists(Path.Combine(DataPath, "Level.bin")));
		Assert.Empty(EngineHost.Exceptions);
	}
}
