/*
 * Boots the game, checks that it opens on the main menu with save data present, then taps into the
 * options and back.
 */
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void TheStartShowsTheMainMenuWithTheDefaultProgress()
	{
		Boot();
		Assert.Equal(ApplicationConfig.SCREEN.MainMenuScreen, ApplicationManager.Instance.CurrentScreen);
		Assert.NotNull(Object.FindObjectOfType(typeof(MainMenuScreen)));
		Assert.NotNull(ProgressionManager.Instance.SaveData);
		Assert.Empty(EngineHost.Exceptions);

		Tap("Button_Option");
		Assert.Equal(ApplicationConfig.SCREEN.OptionScreen, ApplicationManager.Instance.CurrentScreen);
		Tap("Button_Back");
		Assert.Equal(ApplicationConfig.SCREEN.MainMenuScreen, ApplicationManager.Instance.CurrentScreen);
	}
}
