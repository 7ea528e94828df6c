/*
 * Static catalogue of level packs: nine packs, each with a localization key, a bundle name and
 * eight levels. Each level has a name, a localization key, a goldfish count and a time value. pack
 * and level only store their constructor arguments, and GameConfig holds the table together with
 * four ulong constants. All values are fixed at type initialization, and array positions give the
 * pack and level indices.
 */
using System;

/// <summary>
/// The constructor keeps the level array it receives, so later edits to that array show through
/// m_tabLevel.
/// </summary>
public class pack
{
	/// <summary>
	/// Localization key for the pack's name, for example id_PackList_Finn.
	/// </summary>
	public String m_idLocPackName;

    /// <summary>
    /// The first two packs pass string.Empty; the next four pass dlc001 and the last three pass
    /// dlc002.
    /// </summary>
    public String m_BundleName;

	/// <summary>
	/// Every pack in m_PACK_LIST holds exactly eight levels.
	/// </summary>
	public level[] m_tabLevel;
	

	/// <summary>
	/// Arguments are taken in order: localization key, bundle name, level array. None of them is
	/// checked for null.
	/// </summary>
	public pack(String idloc, String i_BundleName, level[] tab)
	{
		m_idLocPackName = idloc;
        m_BundleName = i_BundleName;
		m_tabLevel = tab;
	}
};

/// <summary>
/// Plain record for one level; its public fields are set once by the constructor.
/// </summary>
public class level
{
	/// <summary>
	/// Level name string. The numbers embedded in some names don't follow array order; for example,
	/// Level_050 comes before Level_030 in the first pack.
	/// </summary>
	public String m_levelName;

	/// <summary>
	/// Localization key, usually id_LevelList_ followed by part of the level name.
	/// </summary>
	public String m_idLocLevelName;

	/// <summary>
	/// Goldfish count; the entries range from 1 to 17.
	/// </summary>
	public int m_QtyGoldfishToDo;

	/// <summary>
	/// Time value held as a double; the entries range from 10.0 to 530.0.
	/// </summary>
	public double m_TimeToDo;

	/// <summary>
	/// Example: ("Level_EasyFork", "id_LevelList_EasyFork", 2, 108.0) gives a goldfish count of 2
	/// and a time of 108.0.
	/// </summary>
	public level(String name, String idloc, int qtygold, double time)
	{
		m_levelName = name;
		m_idLocLevelName = idloc;
		m_QtyGoldfishToDo = qtygold;
		m_TimeToDo = time;
	}
};

/// <summary>
/// The fields are static readonly, so they can't be reassigned. The pack array's elements and every
/// pack and level field stay writable, though.
/// </summary>
public class GameConfig
{
	/// <summary>
	/// Equals the eight levels each pack holds, but nothing here ties the two together, so changing
	/// a pack's length means updating this by hand.
	/// </summary>
	public static readonly ulong m_PACK_LENGTH = 8uL;

	/// <summary>
	/// These constants are ulong, so arithmetic with an int variable needs an explicit cast.
	/// </summary>
	public static readonly ulong m_BASE_PACK = 6uL;

	public static readonly ulong m_PACK_BEF_OUTRO = 4uL;

	public static readonly ulong m_MARBLE_BY_LEVEL = 3uL;

	/// <summary>
	/// Nine packs of eight levels, 72 in all, indexed by position. For example,
	/// m_PACK_LIST[1].m_tabLevel[2] is Level_BasicMaze_PressurePlate, with a goldfish count of 1
	/// and a time of 60.0. Levels in the LostLevels packs have names starting with LostLevel_.
	/// </summary>
	public static readonly pack[] m_PACK_LIST = new pack[9]
	{
		new pack("id_PackList_FirstSteps", string.Empty, new level[8]
		{
			new level("Level_000_Tutorial_Straightforward", "id_LevelList_Straightforward", 6, 10.0),
			new level("Level_010_Tutorial_Blockfield", "id_LevelList_Blockfield", 4, 10.0),
			new level("Level_020_TubeIntroduction", "id_LevelList_TubeIntroduction", 6, 30.0),
			new level("Level_050_Tutorial_CrossRoad", "id_LevelList_Crossroad", 4, 10.0),
			new level("Level_030_Tutorial_Tubbed", "id_LevelList_Tubbed", 1, 70.0),
			new level("Level_060_Tutorial_TheBabysitter", "id_LevelList_Babysitter", 7, 75.0),
			new level("Level_040_Tutorial_Spaghettis", "id_LevelList_Spaghettis", 6, 22.0),
			new level("Level_070_Tutorial_TheTest", "id_LevelList_TheTest", 3, 125.0)
		}),
		new pack("id_PackList_Finn", string.Empty, new level[8]
		{
			new level("Level_FishOnAPlate", "id_LevelList_FishOnAPlate", 3, 70.0),
			new level("Level_EasyFork", "id_LevelList_EasyFork", 2, 108.0),
			new level("Level_BasicMaze_PressurePlate", "id_LevelList_BasicMaze_PressurePlate", 1, 60.0),
			new level("Level_WeightLoss", "id_LevelList_WeightLoss", 5, 120.0),
			new level("Level_NineSquares", "id_LevelList_NineSquares", 2, 80.0),
			new level("Level_GetUpGetDown", "id_LevelList_GetUpGetDown", 9, 150.0),
			new level("Level_TheSquareMotion", "id_LevelList_TheSquareMotion", 3, 100.0),
			new level("Level_AccessGranted", "id_LevelList_AccessGranted", 3, 145.0)
		}),
		new pack("id_PackList_Xtreme", "dlc001", new level[8]
		{
			new level("Level_DemolitionDerby", "id_LevelList_DemolitionDerby", 5, 112.0),
			new level("Level_WIP_CarDown_CarUp", "id_LevelList_CarDown_CarUp", 5, 120.0),
			new level("Level_BreakFree", "id_LevelList_RevUpCar_BreakFree", 2, 125.0),
			new level("Level_RevUpCar_PrisonBreak", "id_LevelList_RevUpCar_PrisonBreak", 1, 240.0),
			new level("Level_01_Breakable_Wall", "id_LevelList_Breakable_Wall", 4, 200.0),
			new level("Level_BlockingDoor", "id_LevelList_BlockingDoor", 9, 175.0),
			new level("Level_Extra01_RevUpCar", "id_LevelList_Extra01_RevUpCar", 1, 225.0),
			new level("Level_SingleShot", "id_LevelList_SingleShot", 2, 170.0)
		}),
		new pack("id_PackList_Swimmington", "dlc001", new level[8]
		{
			new level("Level_Toyblock_FirstEncounter", "id_LevelList_Toyblock_FirstEncounter", 6, 65.0),
			new level("Level_Toyblock_MyBoxOnABot", "id_LevelList_Toyblock_MyBoxOnABot", 4, 110.0),
			new level("Level_FallingFromAbove", "id_LevelList_FallingFromAbove", 10, 230.0),
			new level("Level_MultipleHandlings", "id_LevelList_MultipleHandlings", 9, 102.0),
			new level("Level_BlockOnSwitch", "id_LevelList_BlockOnSwitch", 9, 135.0),
			new level("Level_BridgeBuilder", "id_LevelList_BridgeBuilder", 7, 350.0),
			new level("Level_TheStairs", "id_LevelList_TheStairs", 5, 240.0),
			new level("Level_Toyblock_DoubleUsage", "id_LevelList_Toyblock_DoubleUsage", 9, 180.0)
		}),
		new pack("id_PackList_Coral", "dlc001", new level[8]
		{
			new level("Level_RaisingBubbles", "id_LevelList_RaisingBubbles", 2, 210.0),
			new level("Level_Bubble_Bubbled", "id_LevelList_Bubble_Bubbled", 5, 60.0),
			new level("Level_Bubble_Trouble", "id_LevelList_Bubble_Trouble", 9, 250.0),
			new level("Level_Extra02_BubbleBlower", "id_LevelList_Extra02_BubbleBlower", 6, 145.0),
			new level("Level_TheGreatEscape", "id_LevelList_TheGreatEscape", 1, 180.0),
			new level("Level_ToTheSouth", "id_LevelList_GoSouth", 10, 130.0),
			new level("Level_ToTheOtherSide", "id_LevelList_ToTheOtherSide", 5, 300.0),
			new level("Level_PoppingFrenzy", "id_LevelList_PoppingFrenzy", 2, 350.0)
		}),
		new pack("id_PackList_Gilbert", "dlc001", new level[8]
		{
			new level("Level_LockedOut", "id_LevelList_LockedOut", 6, 200.0),
			new level("Level_RevupBridge", "id_LevelList_RevUpBridge", 12, 150.0),
			new level("Level_FloatingBusiness", "id_LevelList_FloatingBusiness", 7, 250.0),
			new level("Level_RobotsAndMonkeys", "id_LevelList_RobotsAndMonkeys", 2, 250.0),
			new level("Level_ForkThatBlock", "id_LevelList_ForkThatBlock", 11, 240.0),
			new level("Level_MindBlowingMaze", "id_LevelList_MindBlowingMaze", 5, 530.0),
			new level("Level_MeBlocksta", "id_LevelList_MeBlocksta", 6, 300.0),
			new level("Level_TheFinalTest", "id_LevelList_TheFinalTest", 17, 530.0)
		}),
		new pack("id_PackList_LostLevels01", "dlc002", new level[8]
        {
	        new level("LostLevel_LowResources", "id_LevelList_LowResources", 3, 170.0),
	        new level("LostLevel_StepByStep", "id_LevelList_StepByStep", 5, 300.0),
	        new level("LostLevel_WhichSwitch", "id_LevelList_WhichSwitch", 9, 200.0),
	        new level("LostLevel_TheMoreTheMerrier", "id_LevelList_TheMoreTheMerrier", 12, 150.0),
	        new level("LostLevel_IslandHopper", "id_LevelList_IslandHopper", 14, 130.0),
	        new level("LostLevel_FearlessGathering", "id_LevelList_FearlessGathering", 2, 60.0),
	        new level("LostLevel_BotFace", "id_LevelList_BotFace", 7, 200.0),
	        new level("LostLevel_SoapyTrip", "id_LevelList_SoapyTrip", 8, 360.0)
        }),
		new pack("id_PackList_LostLevels02", "dlc002", new level[8]
        {
	        new level("LostLevel_HeavyPlates", "id_LevelList_HeavyPlates", 1, 350.0),
	        new level("LostLevel_TheRealBridgeBuilder", "id_LevelList_TheRealBridgeBuilder", 1, 350.0),
	        new level("LostLevel_Blocksome", "id_LevelList_PerpetualMotion", 7, 400.0),
	        new level("LostLevel_PathFinder", "id_LevelList_PathFinder", 4, 200.0),
	        new level("LostLevel_LandingCube", "id_LevelList_LandingCube", 3, 300.0),
	        new level("LostLevel_CrossingPaths", "id_LevelList_CrossingPaths", 12, 130.0),
	        new level("LostLevel_OutOfTheWay", "id_LevelList_OutOfTheWay", 6, 200.0),
	        new level("LostLevel_FillTheHole", "id_LevelList_FillTheHole", 6, 200.0)
        }),
		new pack("id_PackList_LostLevels03", "dlc002", new level[8]
        {
            new level("LostLevel_Padlock", "id_LevelList_Padlock", 4, 215.0),
            new level("LostLevel_ExitNorth", "id_LevelList_ExitNorth", 5, 120.0),
            new level("LostLevel_StartYourEngine", "id_LevelList_StartYourEngine", 2, 90.0),
            new level("LostLevel_GateKeeper", "id_LevelList_GateKeeper", 6, 130.0),
            new level("LostLevel_NeverWithoutMyBlock", "id_LevelList_NeverWithoutMyBlock", 4, 180.0),
            new level("LostLevel_SoftLanding", "id_LevelList_SoftLanding", 1, 200.0),
            new level("LostLevel_DownTheLine", "id_LevelList_DownTheLine", 2, 60.0),
            new level("LostLevel_Redemption", "id_LevelList_Redemption", 2, 360.0)
		})
	};
}
