/// <summary>
/// Static GUI tables: layer, help and on/off enums, texture path strings, marble descriptors with
/// their category arrays, and the cinematic video list. GUI_MARBLES_ID fixes each marble's
/// position. GetCaughtMarblesCount passes that position to the progression save data to read
/// whether the marble was caught. The category arrays reuse the same MarbleInfo instances, which
/// IndexOf needs because MarbleInfo keeps reference equality. MarbleInfo, VideoSectionInfo and
/// VideoInfo only store their constructor arguments.
/// </summary>
public class GUIConfig
{
	/// <summary>
	/// The values are explicit and non-consecutive, so casting a member to int gives 0, 8, 11 or
	/// 31.
	/// </summary>
	public enum GUI_LAYER
	{
		DEFAULT = 0,
		HUD = 8,
		POPUP = 11,
		NOCAMERA = 31
	}

	/// <summary>
	/// Numbered 0 to 14 in declaration order, with no gaps.
	/// </summary>
	public enum HELP_INDEX
	{
		YOUR_OBJECTIF = 0,
		MOVING = 1,
		SCHOOL_OF_GOLDFISH = 2,
		INTERACTIONS = 3,
		TOY_ROBOTS_0 = 4,
		TOY_ROBOTS_1 = 5,
		SUNGLASSES_CHALLENGE = 6,
		TIME_CHALLENGE = 7,
		GOLDFISH_CHALLENGE = 8,
		PRESSURE_PLATE = 9,
		FORKLIFT = 10,
		REVUP_CAR = 11,
		TOY_BLOCK_0 = 12,
		TOY_BLOCK_1 = 13,
		BUBBLE_BLOWER = 14
	}

	/// <summary>
	/// ON is 0, so a default-initialized field of this type reads ON.
	/// </summary>
	public enum DOT_STATE
	{
		ON = 0,
		OFF = 1
	}

	/// <summary>
	/// Same layout as DOT_STATE, so its default value is also ON.
	/// </summary>
	public enum MARBLE_PANEL_ANIMATION
	{
		ON = 0,
		OFF = 1
	}

	/// <summary>
	/// These three constants hold the same folder text but are separate, so editing one leaves the
	/// others unchanged.
	/// </summary>
	public const string m_PANEL_DYNAMIC_TEXTURE = "GUI/Panel_DynamicTexture/";

	public const string m_CHARACTER_SCREEN_PATH = "GUI/Panel_DynamicTexture/";

	public const string m_DIALOG_CHARACTER_PATH = "GUI/Panel_DynamicTexture/";

	public const string m_FISH_PREFIX = "Panel_DynamicTexture_Fish_";

	public const string m_CINEMATIC_PREFIX = "Panel_DynamicTexture_Fish_";

	public const string m_MARBLES_DYNAMIC_PATH = "GUI/Marbles_DynamicTexture/";

	/// <summary>
	/// Challenge entries pass only a filename, so m_localizationID takes the constructor's default.
	/// </summary>
	public static MarbleInfo CHALLENGE_COLLECTABLE_OFF = new MarbleInfo("marble_challenge_collectable_off");

	public static MarbleInfo CHALLENGE_COLLECTABLE_ON = new MarbleInfo("marble_challenge_collectable_on");

	public static MarbleInfo CHALLENGE_FISH_OFF = new MarbleInfo("marble_challenge_fish_off");

	public static MarbleInfo CHALLENGE_FISH_ON = new MarbleInfo("marble_challenge_fish_on");

	public static MarbleInfo CHALLENGE_TIME_OFF = new MarbleInfo("marble_challenge_time_off");

	public static MarbleInfo CHALLENGE_TIME_ON = new MarbleInfo("marble_challenge_time_on");

	/// <summary>
	/// The second argument becomes m_localizationID: plain labels for these extras, and
	/// id_Marble_NameNN keys for the unique marbles.
	/// </summary>
	public static MarbleInfo PATCHINKO_EXTRA_DLC = new MarbleInfo("marble_patchinko_extra_dlc", "Extra DLC");

	public static MarbleInfo PATCHINKO_EXTRA_GOLDFISH_0 = new MarbleInfo("MarblePachinkoBonus0", "Goldfish 0");

	public static MarbleInfo PATCHINKO_EXTRA_GOLDFISH_1 = new MarbleInfo("MarblePachinkoBonus1", "Goldfish 1");

	public static MarbleInfo PATCHINKO_EXTRA_GOLDFISH_3 = new MarbleInfo("MarblePachinkoBonus3", "Goldfish 3");

	public static MarbleInfo PATCHINKO_EXTRA_GOLDFISH_5 = new MarbleInfo("MarblePachinkoBonus5", "Goldfish 5");

	public static MarbleInfo PATCHINKO_UNIQUE_1 = new MarbleInfo("marble_patchinko_unique_1", "id_Marble_Name01");

	public static MarbleInfo PATCHINKO_UNIQUE_2 = new MarbleInfo("marble_patchinko_unique_2", "id_Marble_Name02");

	public static MarbleInfo PATCHINKO_UNIQUE_3 = new MarbleInfo("marble_patchinko_unique_3", "id_Marble_Name03");

	public static MarbleInfo PATCHINKO_UNIQUE_4 = new MarbleInfo("marble_patchinko_unique_4", "id_Marble_Name04");

	public static MarbleInfo PATCHINKO_UNIQUE_5 = new MarbleInfo("marble_patchinko_unique_5", "id_Marble_Name05");

	public static MarbleInfo PATCHINKO_UNIQUE_6 = new MarbleInfo("marble_patchinko_unique_6", "id_Marble_Name06");

	public static MarbleInfo PATCHINKO_UNIQUE_7 = new MarbleInfo("marble_patchinko_unique_7", "id_Marble_Name07");

	public static MarbleInfo PATCHINKO_UNIQUE_8 = new MarbleInfo("marble_patchinko_unique_8", "id_Marble_Name08");

	public static MarbleInfo PATCHINKO_UNIQUE_9 = new MarbleInfo("marble_patchinko_unique_9", "id_Marble_Name09");

	public static MarbleInfo PATCHINKO_UNIQUE_10 = new MarbleInfo("marble_patchinko_unique_10", "id_Marble_Name10");

	public static MarbleInfo PATCHINKO_UNIQUE_11 = new MarbleInfo("marble_patchinko_unique_11", "id_Marble_Name11");

	public static MarbleInfo PATCHINKO_UNIQUE_12 = new MarbleInfo("marble_patchinko_unique_12", "id_Marble_Name12");

	public static MarbleInfo PATCHINKO_UNIQUE_13 = new MarbleInfo("marble_patchinko_unique_13", "id_Marble_Name13");

	public static MarbleInfo PATCHINKO_UNIQUE_14 = new MarbleInfo("marble_patchinko_unique_14", "id_Marble_Name14");

	public static MarbleInfo PATCHINKO_UNIQUE_15 = new MarbleInfo("marble_patchinko_unique_15", "id_Marble_Name15");

	public static MarbleInfo PATCHINKO_UNIQUE_16 = new MarbleInfo("marble_patchinko_unique_16", "id_Marble_Name16");

	public static MarbleInfo PATCHINKO_UNIQUE_17 = new MarbleInfo("marble_patchinko_unique_17", "id_Marble_Name17");

	public static MarbleInfo PATCHINKO_UNIQUE_18 = new MarbleInfo("marble_patchinko_unique_18", "id_Marble_Name18");

	public static MarbleInfo PATCHINKO_UNIQUE_19 = new MarbleInfo("marble_patchinko_unique_19", "id_Marble_Name19");

	public static MarbleInfo PATCHINKO_UNIQUE_20 = new MarbleInfo("marble_patchinko_unique_20", "id_Marble_Name20");

	public static MarbleInfo STORY_1 = new MarbleInfo("marble_story_1", "id_Story1");

	public static MarbleInfo STORY_2 = new MarbleInfo("marble_story_6", "id_Story2");

	public static MarbleInfo STORY_3 = new MarbleInfo("marble_story_2", "id_Story3");

	public static MarbleInfo STORY_4 = new MarbleInfo("marble_story_3", "id_Story4");

	public static MarbleInfo STORY_5 = new MarbleInfo("marble_story_4", "id_Story5");

	public static MarbleInfo STORY_6 = new MarbleInfo("marble_story_5", "id_Story6");

	public static MarbleInfo STORY_7 = new MarbleInfo("marble_story_7", "id_Story7");

	public static MarbleInfo STORY_8 = new MarbleInfo("marble_story_8", "id_Story8");

	public static MarbleInfo STORY_9 = new MarbleInfo("marble_story_9", "id_Story9");

	/// <summary>
	/// Position in this list is the key handed to SaveData.GetMarble; for example,
	/// PATCHINKO_UNIQUE_1 sits at 11 and STORY_1 at 31. Reordering or inserting entries therefore
	/// changes which saved flag each marble reads. This list must stay after the fields it lists,
	/// because static initializers run in text order and an earlier one would still see null. The
	/// read-only wrapper blocks changes through the collection. However, reassigning a field such
	/// as STORY_1 later leaves the old instance here, so IndexOf returns −1 for the new one.
	/// </summary>
	public static readonly System.Collections.ObjectModel.ReadOnlyCollection<MarbleInfo> GUI_MARBLES_ID = new System.Collections.ObjectModel.ReadOnlyCollection<MarbleInfo>(new MarbleInfo[40]
	{
		CHALLENGE_COLLECTABLE_OFF, CHALLENGE_COLLECTABLE_ON, CHALLENGE_FISH_OFF, CHALLENGE_FISH_ON, CHALLENGE_TIME_ON, CHALLENGE_TIME_OFF, PATCHINKO_EXTRA_DLC, PATCHINKO_EXTRA_GOLDFISH_0, PATCHINKO_EXTRA_GOLDFISH_1, PATCHINKO_EXTRA_GOLDFISH_3,
		PATCHINKO_EXTRA_GOLDFISH_5, PATCHINKO_UNIQUE_1, PATCHINKO_UNIQUE_2, PATCHINKO_UNIQUE_3, PATCHINKO_UNIQUE_4, PATCHINKO_UNIQUE_5, PATCHINKO_UNIQUE_6, PATCHINKO_UNIQUE_7, PATCHINKO_UNIQUE_8, PATCHINKO_UNIQUE_9,
		PATCHINKO_UNIQUE_10, PATCHINKO_UNIQUE_11, PATCHINKO_UNIQUE_12, PATCHINKO_UNIQUE_13, PATCHINKO_UNIQUE_14, PATCHINKO_UNIQUE_15, PATCHINKO_UNIQUE_16, PATCHINKO_UNIQUE_17, PATCHINKO_UNIQUE_18, PATCHINKO_UNIQUE_19,
		PATCHINKO_UNIQUE_20, STORY_1, STORY_2, STORY_3, STORY_4, STORY_5, STORY_6, STORY_7, STORY_8, STORY_9
	});

	/// <summary>
	/// Holds the same instances as positions 11 to 30 of GUI_MARBLES_ID. As a plain static array,
	/// its elements can be replaced at runtime.
	/// </summary>
	public static MarbleInfo[] GUI_MARBLES_UNIQUE_ID = new MarbleInfo[20]
	{
		PATCHINKO_UNIQUE_1, PATCHINKO_UNIQUE_2, PATCHINKO_UNIQUE_3, PATCHINKO_UNIQUE_4, PATCHINKO_UNIQUE_5, PATCHINKO_UNIQUE_6, PATCHINKO_UNIQUE_7, PATCHINKO_UNIQUE_8, PATCHINKO_UNIQUE_9, PATCHINKO_UNIQUE_10,
		PATCHINKO_UNIQUE_11, PATCHINKO_UNIQUE_12, PATCHINKO_UNIQUE_13, PATCHINKO_UNIQUE_14, PATCHINKO_UNIQUE_15, PATCHINKO_UNIQUE_16, PATCHINKO_UNIQUE_17, PATCHINKO_UNIQUE_18, PATCHINKO_UNIQUE_19, PATCHINKO_UNIQUE_20
	};

	/// <summary>
	/// Holds the same instances as positions 31 to 39 of GUI_MARBLES_ID.
	/// </summary>
	public static MarbleInfo[] GUI_MARBLES_STORY_ID = new MarbleInfo[9]
	{
		STORY_1, STORY_2, STORY_3, STORY_4, STORY_5, STORY_6, STORY_7, STORY_8, STORY_9
	};

	/// <summary>
	/// Both arrays list fish, time and collectable in the same order, so index k pairs an ON entry
	/// with its OFF entry.
	/// </summary>
	public static MarbleInfo[] GUI_MARBLES_CHALLENGE_ON_ID = new MarbleInfo[3] { CHALLENGE_FISH_ON, CHALLENGE_TIME_ON, CHALLENGE_COLLECTABLE_ON };

	public static MarbleInfo[] GUI_MARBLES_CHALLENGE_OFF_ID = new MarbleInfo[3] { CHALLENGE_FISH_OFF, CHALLENGE_TIME_OFF, CHALLENGE_COLLECTABLE_OFF };

	/// <summary>
	/// Ten sections, of which only entries 0 and 4 hold a video; each video's section argument
	/// equals its array position. Empty sections use zero-length arrays, so loops over
	/// m_VideoInfoList need no null check.
	/// </summary>
	public static VideoSectionInfo[] VIDEO_INFO_LIST = new VideoSectionInfo[10]
	{
		new VideoSectionInfo(new VideoInfo[1]
		{
			new VideoInfo(0, 0, " ", "id_Intro_Name", "Panel_DynamicTexture_Cinematic_Intro_0", "intro07.mp4")
		}),
		new VideoSectionInfo(new VideoInfo[0]),
		new VideoSectionInfo(new VideoInfo[0]),
		new VideoSectionInfo(new VideoInfo[0]),
		new VideoSectionInfo(new VideoInfo[1]
		{
			new VideoInfo(4, 8, " ", "id_Outro_Name", "Panel_DynamicTexture_Cinematic_Outro_0", "outro03.mp4")
		}),
		new VideoSectionInfo(new VideoInfo[0]),
		new VideoSectionInfo(new VideoInfo[0]),
		new VideoSectionInfo(new VideoInfo[0]),
		new VideoSectionInfo(new VideoInfo[0]),
		new VideoSectionInfo(new VideoInfo[0])
	};

    /// <summary>
    /// Counts the entries whose position in GUI_MARBLES_ID has its caught flag set in the save
    /// data. For example, GUI_MARBLES_CHALLENGE_ON_ID queries positions 3, 4 and 1 and returns how
    /// many of those are set. An empty array returns 0, a duplicate entry is counted twice, and a
    /// null array throws at Length. ProgressionManager.Instance and its SaveData must exist before
    /// this is called.
    /// </summary>
    public static int GetCaughtMarblesCount(MarbleInfo[] marbleInfoArray)
    {
        int length = marbleInfoArray.Length;
        int caughtCount = 0;
        for (int i = 0; i < length; i++)
        {
            MarbleInfo marbleInfo = marbleInfoArray[i];
            // IndexOf compares by reference, so only instances held in GUI_MARBLES_ID are found.
            if (ProgressionManager.Instance.SaveData.GetMarble(GUI_MARBLES_ID.IndexOf(marbleInfo)))
            {
                caughtCount++;
            }
        }
        return caughtCount;
    }
}
/// <summary>
/// Serializable descriptor that pairs a marble file name with a localization ID.
/// </summary>
[System.Serializable]
public class MarbleInfo
{
	public string m_filename;

	public string m_localizationID;

	public MarbleInfo(string filename, string localizationID = "")
	{
		m_filename = filename;
		m_localizationID = localizationID;
	}
}
[System.Serializable]
public class VideoSectionInfo
{
	public VideoInfo[] m_VideoInfoList;

	/// <summary>
	/// Stores the given array itself, not a copy.
	/// </summary>
	public VideoSectionInfo(VideoInfo[] videoInfoList)
	{
		m_VideoInfoList = videoInfoList;
	}
}
/// <summary>
/// Describes one cinematic: its section and index, display strings, texture name and video file
/// name.
/// </summary>
[System.Serializable]
public class VideoInfo
{
	public int m_Section;

	public int m_Index;

	public string m_Title = string.Empty;

	public string m_Subtitle = string.Empty;

	public string m_TextureName = string.Empty;

	public string m_Name = string.Empty;

	/// <summary>
	/// Assigns the arguments in order; the intro entry passes " " as the title and id_Intro_Name as
	/// the subtitle.
	/// </summary>
	public VideoInfo(int section, int index, string title, string subtitle, string textureName, string name)
	{
		m_Section = section;
		m_Index = index;
		m_Title = title;
		m_Subtitle = subtitle;
		m_TextureName = textureName;
		m_Name = name;
	}
}
