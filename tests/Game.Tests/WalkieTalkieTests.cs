/*
 * Exercises the walkie-talkie dialogue from end to end. Each test builds level 0 with
 * walkie-talkies placed by MakeWalkie, moves the player into one through Reach, and then checks
 * DialogManager and the HUD. Lines builds a dialog of two lone-speaker lines and one playable
 * answer with a key per player type, so each text on screen can be matched to its key.
 * AssertGameRuns checks the state expected when no dialogue is open: an inactive and hidden box, a
 * time scale of 1, a visible HUD, a running clock and unmuted game sound effects.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The walkie-talkie dialogue (issue 18): a WalkieTalkie in a level, reached by the player, its
/// popup tapped, and DialogManager in the HUD view.
/// </summary>
public class WalkieTalkieTests : GameTest
{
	/// <summary>Gilbert's two lines with the fish's answer between them (a key for each fish).</summary>
	static Dialog Lines(bool i_Tutorial, string i_Prefix = "id_Walkie_")
	{
		Dialog dialog = new Dialog();
		dialog.m_IsTutorial = i_Tutorial;
		dialog.m_LoneSpeakerLines = new string[] { i_Prefix + "Gilbert_0", i_Prefix + "Gilbert_1" };
		Dialog.PlayableLine answer = new Dialog.PlayableLine();
		answer.m_Keys = new string[(int)Player.PlayerType.Count];
		// Key i is built from player type i cast back from int, so when Finn plays, the answer
		// text is "id_Walkie_Finn_0".
		for (int i = 0; i < answer.m_Keys.Length; i++) answer.m_Keys[i] = i_Prefix + (Player.PlayerType)i + "_0";
		dialog.m_PlayableLines = new Dialog.PlayableLine[] { answer };
		return dialog;
	}

	static WalkieTalkie MakeWalkie(Vector3 at, Dialog dialog)
	{
		WalkieTalkie walkie = ObjectTests.Interactive("WalkieTalkie", at, new Vector3(3f, 2f, 3f)).AddComponent<WalkieTalkie>();
		walkie.m_Dialog = dialog;
		return walkie;
	}

	/// <summary>The player swims to the walkie-talkie at z and taps its popup.</summary>
	static void Reach(Player player, float z)
	{
		// The player stops one unit short of the walkie-talkie's z, and the popup is expected to
		// be Confirmed there, as asserted next.
		ObjectTests.SwimTo(player, new Vector3(0f, 0f, z - 1f), 0.5f);
		Assert.Equal(InteractionPopup.InteractionPopupState.Confirmed, ObjectTests.Popup.GetState());
		ObjectTests.TapHud(ObjectTests.Popup.m_Confirmed);
		// Running 0.1 s lets the tap take effect before callers assert on the dialog.
		EngineHost.Run(0.1f);
	}

	static DialogManager Box
	{
		get { return DialogManager.Instance; }
	}

	static void AssertGameRuns()
	{
		Assert.Equal(DialogManager.DialogManagerState.Inactive, Box.GetState);
		Assert.False(Box.gameObject.activeSelf);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(HUDGameScreen.Instance.IsHUDVisualEnable);
		Assert.False(HUDGameScreen.Instance.IsClockPaused);
		Assert.False(FabricManagerExt.Instance.m_SfxGame.Mute);
	}

	[Fact]
	public void ThePlayerReachingTheWalkieTalkieStartsItsDialogueAndTheGameStops()
	{
		LevelScene level = ObjectTests.Level(0, () => MakeWalkie(new Vector3(0f, 0f, 6f), Lines(false)));
		AssertGameRuns();

		Reach(level.Player, 6f);
		Assert.Equal(DialogManager.DialogManagerState.Active, Box.GetState);
		Assert.True(Box.gameObject.activeSelf);
		// With the time scale at 0, the unchanged clock and player position over the next 0.5 s
		// show that the game is frozen, not just hidden behind the box.
		Assert.Equal(0f, Time.timeScale);
		Assert.False(HUDGameScreen.Instance.IsHUDVisualEnable);
		Assert.False(HUDGameScreen.Instance.mContent.gameObject.activeSelf);
		Assert.True(HUDGameScreen.Instance.IsClockPaused);
		Assert.True(FabricManagerExt.Instance.m_SfxGame.Mute);
		float clock = HUDGameScreen.Instance.LevelTime;
		Vector3 position = level.Player.transform.position;
		EngineHost.Run(0.5f);
		Assert.Equal(clock, HUDGameScreen.Instance.LevelTime);
		Assert.Equal(position, level.Player.transform.position);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ADialogueStartedDuringThePauseOpensOnResume()
	{
		ObjectTests.Level(0, () => { });
		Tap("Button_Pause");
		// A dialog started while the pause menu is up stays hidden until Button_Resume is tapped.
		Box.StartDialog(Lines(false));
		Assert.False(Box.gameObject.activeSelf);
		Tap("Button_Resume");
		Assert.True(Box.gameObject.activeSelf);
		Assert.Equal("id_Walkie_Gilbert_0", Box.m_Text.Text);
		// Three bubble taps step through the three lines and close the box on the third, which
		// AssertGameRuns then confirms.
		for (int i = 0; i < 3; i++) Tap("DialogBubble");
		AssertGameRuns();
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void NextShowsEachLineWithItsSpeakerAndTheLastClickClosesIt()
	{
		WalkieTalkie walkie = null;
		LevelScene level = ObjectTests.Level(0, () => walkie = MakeWalkie(new Vector3(0f, 0f, 6f), Lines(false)));
		Reach(level.Player, 6f);

		// Gilbert speaks first (the walkie-talkie's caller), then the fish played (Finn).
		for (int i = 0; i < (int)Player.PlayerType.Count; i++)
		{
			Assert.Equal(i == (int)Player.PlayerType.Gilbert, Box.m_CPUBubble.m_Faces[i].gameObject.activeSelf);
			Assert.Equal(i == (int)Player.PlayerType.Finn, Box.m_PlayerBubble.m_Faces[i].gameObject.activeSelf);
		}
		string[] texts = { "id_Walkie_Gilbert_0", "id_Walkie_Finn_0", "id_Walkie_Gilbert_1" };
		for (int i = 0; i < texts.Length; i++)
		{
			if (i > 0) Tap("Button_Next");
			// Even indices are Gilbert's lines and odd ones the fish's answer, so i = 1 expects
			// the player bubble with the left queue bubble.
			bool cpu = i % 2 == 0;
			Assert.Equal(texts[i], Box.m_Text.Text);
			Assert.Equal((cpu ? Box.m_CPUBubble : Box.m_PlayerBubble).m_BubblePos.position, Box.m_DialogBubble.transform.position);
			Assert.Equal(cpu, Box.m_RightDialogQueueBubble.gameObject.activeSelf);
			Assert.Equal(!cpu, Box.m_LeftDialogQueueBubble.gameObject.activeSelf);
			// With three texts, the Next button shows at i = 0 and 1 and is gone on the last line,
			// where only a bubble tap closes the box.
			Assert.Equal(i < texts.Length - 1, Box.m_NextButton.gameObject.activeSelf);
		}
		Assert.Equal(DialogManager.DialogManagerState.Active, Box.GetState);

		Tap("DialogBubble");
		AssertGameRuns();
		Assert.False(walkie.isActive);

		// Done: staying by it does not start it again.
		EngineHost.Run(0.5f);
		Assert.Equal(DialogManager.DialogManagerState.Inactive, Box.GetState);
		Assert.False(ObjectTests.Popup.gameObject.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ATutorialInALevelDoneIsSkippedASecondDialogueIsRefusedAndTheLevelEndClosesIt()
	{
		LevelScene level = ObjectTests.Level(0, () =>
		{
			MakeWalkie(new Vector3(0f, 0f, 6f), Lines(true));
			MakeWalkie(new Vector3(0f, 0f, 14f), Lines(false));
		});
		// With the level marked done, the tutorial walkie-talkie at z = 6 opens no dialogue, as
		// AssertGameRuns then checks.
		ProgressionManager.Instance.GetCurrentLevel().SetLevelDone();

		Reach(level.Player, 6f);
		AssertGameRuns();

		Reach(level.Player, 14f);
		Assert.Equal(DialogManager.DialogManagerState.Active, Box.GetState);
		// A second StartDialog while one is active is refused, so the first text stays and Next
		// still moves to its answer.
		Box.StartDialog(Lines(false, "id_Other_"));
		Assert.Equal("id_Walkie_Gilbert_0", Box.m_Text.Text);
		Tap("Button_Next");
		Assert.Equal("id_Walkie_Finn_0", Box.m_Text.Text);

		// LevelEnd closes the box and restores the time scale at once, but unmuting the sound
		// effects is only asserted after running 0.1 s.
		RefManager.Instance.m_EndTrigger.LevelEnd();
		Assert.Equal(DialogManager.DialogManagerState.Inactive, Box.GetState);
		Assert.False(Box.gameObject.activeSelf);
		Assert.Equal(1f, Time.timeScale);
		EngineHost.Run(0.1f);
		Assert.False(FabricManagerExt.Instance.m_SfxGame.Mute);
		Assert.Empty(EngineHost.Exceptions);
	}
}
