/*
 * Builds the daily bonus level in code whenever that scene loads, boots the game, opens the bonus
 * from the menu and drives it with simulated touches and fixed 1/30 s frames. StartDailyBonus
 * registers BuildLevel as the scene's builder, so m_Game, m_Catcher, m_Feeder and m_Pool are set
 * only once the menu tap loads the level. Every helper that reads them must therefore run after
 * StartDailyBonus. The bowl's MarbleCaught handler fills the three caught lists together, so one
 * index means one catch in each list. The tests then check falling, steering, pooling, totals,
 * saving, the streak's round counts and leaving through pause.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The daily bonus marble catch, in the level `Level_DailyBonus` as a scene would hold it, loaded
/// from the main menu's Daily bonus button; the bowl is steered with touches.
/// </summary>
public class DailyBonusTests : GameTest
{
	DailyBonusGame m_Game;
	Catcher m_Catcher;
	FeederTube m_Feeder;
	ObjectPooler m_Pool;
	// What the bowl caught, as it caught it (a pooled marble comes back with another reward).
	readonly List<Marble> m_Caught = new List<Marble>();
	readonly List<MarbleRewardType> m_CaughtTypes = new List<MarbleRewardType>();
	/// <summary>
	/// After the last round, the save must mark each of these ids as owned at its index in
	/// GUIConfig.GUI_MARBLES_ID.
	/// </summary>
	readonly List<MarbleInfo> m_CaughtIds = new List<MarbleInfo>();

	/// <summary>
	/// The position is set after parenting and is a world position, so x and y don't depend on
	/// where the parent stands.
	/// </summary>
	static T Part<T>(GameObject parent, string name, float x, float y) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.transform.position = new Vector3(x, y, 0f);
		return go.AddComponent<T>();
	}

	/// <summary>
	/// Each clip is empty and one second long; only its name matters, so lookups by name find a
	/// clip.
	/// </summary>
	static Animation Clips(GameObject go, params string[] names)
	{
		Animation animation = go.AddComponent<Animation>();
		foreach (string name in names)
		{
			AnimationClip clip = new AnimationClip();
			clip.name = name;
			clip.length = 1f;
			animation.AddClip(clip, name);
		}
		return animation;
	}

	/// <summary>What the level holds: the game with its camera, tubes, bowl, waste catcher and pool.</summary>
	void BuildLevel()
	{
		GameObject root = new GameObject("DailyBonusGame");
		m_Game = root.AddComponent<DailyBonusGame>();
		// The chained assignment sets all four delays to 0.5 s.
		m_Game.m_gameStartDelay = m_Game.m_roundDelay = m_Game.m_gameEndDelay = m_Game.m_resultsDelay = 0.5f;
		m_Game.m_mainCamera = Part<Camera>(root, "Main Camera", 0f, 0f);
		// TouchAt projects world points through this camera, so its position decides which screen
		// point stands for a world x.
		m_Game.m_mainCamera.transform.position = new Vector3(0f, 0f, -35f);
		m_Game.m_mainCamera.tag = "MainCamera";

		DropperTube dropper = Part<DropperTube>(root, "DropperTube", 0f, 4f);
		dropper.m_slidingOffset = 4f;
		dropper.m_slidingSpeed = 1.5f;
		dropper.m_marbleEntryPoint = new Vector3(0f, 1f, 0f);
		dropper.m_marbleExitPoint = new Vector3(0f, -1f, 0f);
		dropper.m_marbleFeedTime = 0.2f;
		dropper.m_marblesContainer = new GameObject("Marbles");
		dropper.m_marblesContainer.transform.parent = root.transform;
		m_Game.m_dropperTube = dropper;

		m_Feeder = Part<FeederTube>(root, "FeederTube", -20f, -8f);
		m_Feeder.m_marbleAddTime = m_Feeder.m_marbleFeedTime = 0.3f;
		m_Feeder.m_FeedDelayMax = 0f;
		m_Feeder.m_exitPoint = new Vector3(0f, 14f, 0f);
		m_Feeder.m_dropperTube = dropper;
		m_Game.m_feederTube = m_Feeder;

		m_Catcher = Part<Catcher>(root, "Catcher", 0f, -4f);
		// The bowl is held within x -10 to 10; the first test touches at x 30 and expects the bowl
		// near 10.
		m_Catcher.m_xMin = -10f;
		m_Catcher.m_xMax = 10f;
		m_Catcher.m_marbleLayer = 24;
		// The bowl has a trigger collider, so it needs this Rigidbody for Unity to report trigger
		// contacts; gravity is off so the bowl doesn't fall.
		m_Catcher.gameObject.AddComponent<Rigidbody>().useGravity = false;
		BoxCollider bowl = m_Catcher.gameObject.AddComponent<BoxCollider>();
		bowl.size = new Vector3(9f, 1f, 2f);
		bowl.isTrigger = true;
		m_Catcher.m_bowl = Part<Transform>(m_Catcher.gameObject, "Bowl", 0f, -4f).gameObject;
		Clips(m_Catcher.m_bowl, "DailyBonus_Bowl_Good", "DailyBonus_Bowl_Bad");
		m_Catcher.m_bowlFX = Clips(Part<Transform>(m_Catcher.gameObject, "BowlFX", 0f, -4f).gameObject,
			"FX_Collect_Fish_1", "FX_Collect_Fish_3", "FX_Collect_Fish_5", "FX_Collect_FreeDLC", "FX_Collect_Unique");
		m_Catcher.m_fish = new FishData[2];
		for (int i = 0; i < 2; i++)
		{
			m_Catcher.m_fish[i] = new FishData();
			m_Catcher.m_fish[i].m_gameObject = Part<Transform>(m_Catcher.gameObject, "Fish", i - 0.5f, -4f).gameObject;
			m_Catcher.m_fish[i].m_animation = Clips(m_Catcher.m_fish[i].m_gameObject, "Idle_01", "Swim_01", "Happy_02");
		}
		m_Game.m_catcher = m_Catcher;

		BoxCollider waste = Part<BoxCollider>(root, "WasteCatcher", 0f, -8f);
		waste.size = new Vector3(80f, 1f, 4f);
		waste.gameObject.layer = 25;

		m_Pool = Part<ObjectPooler>(root, "ObjectPooler", 30f, 0f);
		m_Pool.m_pooledObjects = new List<PooledObjectDefinition>();
		// The pool holds 10 of each prefab, loaded by its Resources path.
		foreach (string view in new[] { "DailyBonus/Marble", "DailyBonus/FX_DailyBonus_Collect" })
		{
			PooledObjectDefinition definition = new PooledObjectDefinition();
			definition.m_prefab = Resources.Load<GameObject>(view);
			definition.m_quantity = 10;
			m_Pool.m_pooledObjects.Add(definition);
		}
	}

	/// <summary>
	/// Boots a progress with the first pack open and the daily bonus played the days before
	/// (yesterday's included when streak is above 0), then opens the daily bonus from the main menu
	/// and passes its two popups.
	/// </summary>
	void StartDailyBonus(int streak = 0)
	{
		EngineHost.RegisterScene("Level_DailyBonus", BuildLevel);
		Boot();
		ProgressionManager.Instance.SaveData.m_packDataList[0].m_Unlocked = true;
		// A streak of 0 gives one round of 10 marbles and a streak of 1 gives two rounds (20
		// shots), as the later tests assert.
		ProgressionManager.Instance.SaveData.m_ConsecutivePlay = streak;
		Tap("Button_MiniGame");
		Assert.Equal("Level_DailyBonus", Application.loadedLevelName);
		Assert.NotNull(GameObject.Find("HowToPopupPachinko"));
		Tap("Button_Next");
		Assert.NotNull(GameObject.Find("DailyAwardPopupPachinko"));
		Tap("Button_Next");
		// The handler is added only after both popups, so a catch before this point would not be
		// recorded; it copies the type and id at catch time.
		m_Catcher.MarbleCaught += marble =>
		{
			m_Caught.Add(marble);
			m_CaughtTypes.Add(marble.m_RewardType);
			m_CaughtIds.Add(marble.rewardId);
		};
	}

	/// <summary>Puts the finger on the screen over the world x, at the bowl's depth.</summary>
	void TouchAt(float x)
	{
		// The world point is at the bowl's height (y -4) on the z 0 plane, turned into a screen
		// point for the simulated finger.
		Input.SetTouch(m_Game.m_mainCamera.WorldToScreenPoint(new Vector3(x, -4f, 0f)));
	}

	/// <summary>Runs frames until the condition holds (true) or the seconds are over (false).</summary>
	static bool RunUntil(System.Func<bool> condition, float seconds)
	{
		// The condition is checked before each 1/30 s step and once more after the loop, so 5
		// seconds gives about 150 steps.
		for (float t = 0f; t < seconds; t += 1f / 30f)
		{
			if (condition()) return true;
			EngineHost.Step(1f / 30f);
		}
		return condition();
	}

	static Marble[] MarblesInPlay()
	{
		// FindObjectsOfType returns Object[], so each element is cast to Marble.
		return System.Array.ConvertAll(Object.FindObjectsOfType(typeof(Marble)), o => (Marble)o);
	}

	[Fact]
	public void PopupsThenCountdownThenMarblesFallAndTheBowlFollowsTheFinger()
	{
		// Two rounds: time enough to steer.
		StartDailyBonus(1);
		HUDPachinko hud = HUDPachinko.Instance;
		Assert.Equal(8, hud.m_CountdownText.gameObject.layer);
		Assert.Equal("3", hud.m_CountdownText.Text);
		// After 2.5 s the countdown is still shown and the feeder is empty; after 1.7 s more it is
		// gone and a round of 10 marbles is loaded.
		EngineHost.Run(2.5f);
		Assert.True(hud.m_CountdownText.gameObject.activeInHierarchy);
		Assert.Equal(0, m_Feeder.transform.childCount);
		// A touch at x 30 lies past the right bound and is kept while the marble checks below run,
		// so the bowl ends up clamped at 10.
		TouchAt(30f);
		EngineHost.Run(1.7f);
		Assert.False(hud.m_CountdownText.gameObject.activeInHierarchy);
		Assert.Equal(10, m_Feeder.transform.childCount);

		Transform falling = m_Game.m_dropperTube.m_marblesContainer.transform;
		Assert.True(RunUntil(() => falling.childCount > 0, 5f));
		Marble marble = falling.GetChild(0).GetComponent<Marble>();
		float y = marble.transform.position.y;
		EngineHost.Run(0.2f);
		// The marble counts as falling when its downward speed exceeds 3 and it has dropped more
		// than 0.5 within 0.2 s.
		Assert.True(marble.rigidbody.velocity.y < -3f && marble.transform.position.y < y - 0.5f);

		// The finger beyond the right bound holds the bowl at the bound.
		EngineHost.Run(3f);
		Assert.InRange(m_Catcher.transform.position.x, 9.7f, 10.3f);
		// The touch is released before the new one, so x -3 starts a fresh touch instead of moving
		// the old one.
		Input.ReleaseTouch();
		TouchAt(-3f);
		EngineHost.Run(4f);
		Assert.InRange(m_Catcher.transform.position.x, -3.3f, -2.7f);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ABowledMarbleCountsWithItsSoundAndAWastedOneDiesIntoThePool()
	{
		StartDailyBonus();
		Assert.True(RunUntil(() => m_Caught.Count > 0, 15f));
		Marble caught = m_Caught[0];
		Assert.Equal(1, m_Game.GetTotalCaughtMarblesByType(caught.m_RewardType));
		Assert.Equal("1", HUDPachinko.Instance.m_MarblesCountText.Text);
		FabricManagerExt.SoundEvent[] sounds = { FabricManagerExt.SoundEvent.pa_gf_catch01, FabricManagerExt.SoundEvent.pa_gf_bronze,
			FabricManagerExt.SoundEvent.pa_gf_silver, FabricManagerExt.SoundEvent.pa_gf_gold };
		// Unique has its own sound. Any other type indexes the array by its offset from
		// BonusFish0, which relies on those types being consecutive in the array's order; for
		// example BonusFish0 gives index 0, pa_gf_catch01.
		FabricManagerExt.SoundEvent sound = caught.m_RewardType == MarbleRewardType.Unique ? FabricManagerExt.SoundEvent.pa_gf_unique
			: sounds[caught.m_RewardType - MarbleRewardType.BonusFish0];
		Assert.True(FabricManagerExt.Instance.FindIfAtPlay(sound));
		// A caught marble is back in the pool: parented under the pooler and inactive.
		Assert.Same(m_Pool.transform, caught.transform.parent);
		Assert.False(caught.gameObject.activeSelf);

		// Moving the bowl out of bounds makes the next marbles miss it.
		TouchAt(30f);
		Marble wasted = null;
		// The assignment inside the lambda keeps the match; the test takes a marble on layer 26 to
		// be one that missed.
		Assert.True(RunUntil(() => (wasted = System.Array.Find(MarblesInPlay(), m => m.gameObject.layer == 26)) != null, 15f));
		// The total is read before the wasted marble dies, and it must be unchanged afterwards.
		int count = m_Game.totalCaughtMarbles;
		EngineHost.Run(0.3f);
		Assert.False(wasted.gameObject.activeSelf);
		Assert.Same(m_Pool.transform, wasted.transform.parent);
		Assert.Equal(count, m_Game.totalCaughtMarbles);
		Assert.DoesNotContain(wasted, m_Caught);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TheLastRoundSavesTheCatchAndTheDayThenTheButtonRefuses()
	{
		// A streak of one day: two rounds, and a streak of two after.
		StartDailyBonus(1);
		// 40 s of frames is the limit for two rounds plus the delays.
		Assert.True(RunUntil(() => GameObject.Find("ResultPopupPachinko") != null, 40f));
		Assert.Equal(20, m_Game.TotalMarblesShot);
		GameData data = ProgressionManager.Instance.SaveData;
		Assert.True(data.IsMiniGamePlayed());
		Assert.Equal(2, data.GetConsecutivePlay());
		foreach (MarbleInfo id in m_CaughtIds)
			Assert.True(data.GetMarble(GUIConfig.GUI_MARBLES_ID.IndexOf(id)));

		Tap("Button_Next");
		EngineHost.Run(0.5f);
		Assert.Equal(ApplicationConfig.SCREEN.MainMenuScreen, ApplicationManager.Instance.CurrentScreen);
		Assert.Null(Object.FindObjectOfType(typeof(DailyBonusGame)));
		// A second tap on the same day opens the locked popup instead of loading the level.
		Tap("Button_MiniGame");
		Assert.NotNull(GameObject.Find("ReusablePopup"));
		Assert.Equal("id_Screen_MiniGame_0_Locked_Description", ReusablePopup.m_DESCRIPTION_LOC_ID);
		Assert.NotEqual("Level_DailyBonus", Application.loadedLevelName);
		Assert.Empty(EngineHost.Exceptions);

		// What was saved comes back on the next start.
		EngineHost.Reset();
		Boot();
		data = ProgressionManager.Instance.SaveData;
		Assert.True(data.IsMiniGamePlayed());
		Assert.Equal(2, data.GetConsecutivePlay());
		foreach (MarbleInfo id in m_CaughtIds)
			Assert.True(data.GetMarble(GUIConfig.GUI_MARBLES_ID.IndexOf(id)));
	}

	[Fact]
	public void TheTotalsAreThoseOfTheMarblesCaught()
	{
		StartDailyBonus();
		Assert.True(RunUntil(() => m_Caught.Count >= 4, 20f));
		TouchAt(30f);
		Assert.True(RunUntil(() => GameObject.Find("ResultPopupPachinko") != null, 20f));
		// With the bowl moved away after at least four catches, the rest of the 10 marbles fall
		// past it.
		Assert.True(m_Caught.Count < 10);
		// The weights are 1, 3 and 5 per type; for example two BonusFish1 and one BonusFish5 give
		// 2 + 5 = 7.
		int bonus = m_CaughtTypes.FindAll(t => t == MarbleRewardType.BonusFish1).Count
			+ 3 * m_CaughtTypes.FindAll(t => t == MarbleRewardType.BonusFish3).Count
			+ 5 * m_CaughtTypes.FindAll(t => t == MarbleRewardType.BonusFish5).Count;
		Assert.Equal(m_Caught.Count, m_Game.totalCaughtMarbles);
		Assert.Equal(10, m_Game.TotalMarblesShot);
		Assert.Equal(bonus, m_Game.TotalBonusEarned);
		foreach (MarbleRewardType type in new[] { MarbleRewardType.BonusFish0, MarbleRewardType.BonusFish1, MarbleRewardType.Unique })
			Assert.Equal(m_CaughtTypes.FindAll(t => t == type).Count, m_Game.GetTotalCaughtMarblesByType(type));

		ResultPopupPachinko results = Object.FindObjectOfType(typeof(ResultPopupPachinko)) as ResultPopupPachinko;
		Assert.Equal(m_Caught.Count + "/10", results.m_CaughtText.Text);
		Assert.Equal("+" + bonus, results.m_BonusText.Text);
		// The expected goldfish count is 5 plus the bonus, so a bonus of 7 gives 12.
		Assert.Equal((ulong)(5 + bonus), ProgressionManager.Instance.SaveData.m_QtyGoldfish);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void OneRoundTheFirstDayTwoTheNextDayAndOneAfterABreak()
	{
		StartDailyBonus();
		// A new save's first day, then a play the day after the last one, then three days after it.
		foreach ((int daysAgo, int shots) in new[] { (0, 10), (1, 20), (3, 10) })
		{
			// The first pass uses the game already opened. Later passes move the last play date
			// back, then reopen the game from the menu and pass its two popups.
			if (daysAgo > 0)
			{
				// One day ago keeps the streak going (20 shots). Three days ago breaks it, so one
				// round of 10.
				ProgressionManager.Instance.SaveData.m_PachinkoPlayed = System.DateTime.Today.AddDays(-daysAgo);
				Tap("Button_MiniGame");
				Tap("Button_Next");
				Tap("Button_Next");
			}
			Assert.True(RunUntil(() => GameObject.Find("ResultPopupPachinko") != null, 40f));
			Assert.Equal(shots, m_Game.TotalMarblesShot);
			Tap("Button_Next");
			EngineHost.Run(0.5f);
		}
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AnEntryTurnedOffIsNeverDrawnAndEveryMarbleGoesBackWhenTheGameGoes()
	{
		// The fourth list draws a 3 or a 5; with the 3 off, only the 5 (the third list gives its own 3).
		MarbleRewardDistribution[] entries = DailyBonusConfig.m_marbleRewardDistributionLists[3].m_marbleRewardDistribution;
		// This changes shared static config, so the finally block restores it for the tests that
		// follow.
		entries[0].m_enabled = false;
		try
		{
			StartDailyBonus();
			Assert.True(RunUntil(() => m_Feeder.transform.childCount == 10, 5f));
			List<MarbleRewardType> types = new List<MarbleRewardType>();
			foreach (Transform marble in m_Feeder.transform) types.Add(marble.GetComponent<Marble>().m_RewardType);
			// With that entry off, a round of 10 holds exactly one BonusFish3 (from the third
			// list) and one BonusFish5.
			Assert.Single(types, MarbleRewardType.BonusFish3);
			Assert.Single(types, MarbleRewardType.BonusFish5);
		}
		finally
		{
			entries[0].m_enabled = true;
		}

		// After the game component is destroyed and one frame has run, no Marble may remain.
		Object.Destroy(m_Game);
		EngineHost.Step(1f / 30f);
		Assert.Empty(MarblesInPlay());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void LeavingFromThePausePopupWithTheLastMarbleFallingEndsCleanly()
	{
		StartDailyBonus();
		// The wait ends when the feeder is empty and exactly one marble is left and moving.
		Assert.True(RunUntil(() => m_Feeder.isEmpty && MarblesInPlay().Length == 1 && !MarblesInPlay()[0].isStatic, 20f));
		Marble last = MarblesInPlay()[0];
		EngineHost.Pause(true);
		Assert.NotNull(GameObject.Find("PausePopupPachinko"));
		float y = last.transform.position.y;
		EngineHost.Run(0.5f);
		// Exact equality: while paused, half a second of frames must not move the marble at all.
		Assert.Equal(y, last.transform.position.y);

		Tap("Button_Menu");
		Assert.Equal(ApplicationConfig.SCREEN.MainMenuScreen, ApplicationManager.Instance.CurrentScreen);
		Assert.Null(Object.FindObjectOfType(typeof(DailyBonusGame)));
		Assert.False(ADMSManager.IsTrackingTouch());
		// Leaving through pause still marks today's game as played.
		Assert.True(ProgressionManager.Instance.SaveData.IsMiniGamePlayed());
		Assert.Empty(EngineHost.Exceptions);
	}
}
