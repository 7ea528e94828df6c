/*
 * Keeps level-pack progress in one `GameData` object and writes it as a compressed binary save.
 * The save sits in `Application.persistentDataPath`, and reads fall back through three files and
 * then to defaults built from `GameConfig`. `SaveGame` serializes `m_SaveData` into memory and
 * compresses it with `SevenZipHelper`. It writes the result to a temp file, copies the old main
 * file to a backup, then copies temp over main. `LoadGame` tries main, temp and backup in turn,
 * parses by the stored version, and builds defaults if all three fail. `m_CurrentPack` and
 * `m_CurrentLevel` pick the level that `Goto`, `Next` and `Retry` ask `ApplicationManager` to
 * load. `LevelData` stores each level's best results and achievement bits, and `PackData` groups a
 * pack's levels.
 */
using UnityEngine;

using System;
using System.IO;

using XmlTool;

using SevenZip.Compression.LZMA;

/// <summary>
/// Only one live instance is kept, and it is reachable through `Instance`. Most members read
/// `m_SaveData`, so they need `LoadGame` or `LoadDefaultLevels` to have run first.
/// </summary>
public class ProgressionManager : BaseManager, IGameData
{
	// Interface IGame Data
	private GameData m_SaveData = null;
	
	/// <summary>
	/// File names are joined to `Application.persistentDataPath`: the main save, the backup of the
	/// previous main save, and the staging file each save is written to first.
	/// </summary>
	private static string s_ProgressionFile = "Level.bin";
	private static string s_OldVersion = "Safe.bin" ;
	private static string s_TempFile = "temp.bin" ;
	/// <summary>
	/// `SaveGame` writes this value first, and `LoadFile` picks the reader from it. Stored versions
	/// other than 1 or 2 are replaced by defaults.
	/// </summary>
	public static ulong m_currentSaveVersion = 2 ;
	
	// some config paramaters
	private int m_maxPack = m_currentSaveVersion == 2 ? 9 : 6;
	public ulong m_packId = 0;
	public string m_packName = string.Empty;
	public ulong m_levelCount = 10;
	public LevelData[] m_LevelData;

	/// <summary>
	/// `m_CurrentLevel` is a level number. `GetCurrentLevel` uses it directly as an array index,
	/// while `GetLevelName` and `GetIndexOfLevel` match it against `m_LevelNumber`. Default data
	/// makes the two agree, because each level number equals its index.
	/// </summary>
	[HideInInspector]
	private ulong m_CurrentLevel = 0;
	[HideInInspector]
	public ulong m_PreviousLevel = 1;
	[HideInInspector]
	private int m_CurrentPack;

	[HideInInspector]
	public int m_PreviousPack = 1 ;

	public Player.PlayerType m_PlayerType;
    //AFK
    [HideInInspector]
    public bool m_LevelCompleted;
    //Execution order
    public ProfileManager.ExecutionOrder m_ExecutionOrder;
	#region properties only
    public int CurrentPack
    {
        get { return m_CurrentPack; }
        set { m_CurrentPack = value; }
    }

    public GameData SaveData 
	{ 
		get 
		{ 
			return m_SaveData ; 
		}
	}
	
	public ulong CurrentLevel
	{
		get
		{
			return m_CurrentLevel;
		}
		set
		{
			m_CurrentLevel = value;
		}
	}

	/// <summary>
	/// This function is specific to in game SaveData Managment
	/// </summary>
	/// <returns>The current pack : as reference</returns>
	/// <remarks>
	///		Use for in game behaviour of Progression.
	///	</remarks>
	public PackData GetCurrentPack()
	{
		// Returns the stored `PackData` object itself, so changes made through it are what the
		// next `SaveGame` writes. Needs `m_SaveData` loaded, since there is no null check here.
		return m_SaveData.m_packDataList[m_CurrentPack] ;
	}

    public LevelData GetCurrentLevel()
    {
        // Before any load, this returns null instead of indexing.
        if(m_SaveData != null)
        {
            return m_SaveData.m_packDataList[m_CurrentPack].m_LevelData[m_CurrentLevel];
        }

        return null;
    }
	
	#endregion
	
    protected override void OnDestroy()
    {
        // Only the registered instance clears the singleton and removes its purchase listener. A
        // destroyed duplicate leaves both in place.
        if (m_Instance == this)
        {
            base.OnDestroy();
            m_Instance = null;
            Messenger.RemoveListener<string>(PurchaseManager.PURCHASE_SUCCESSFUL, SavePurchase);
        }
    }
    protected override void Awake()
    {
        base.Awake();

        // The first instance becomes the singleton and sets the player type. Any later one removes
        // only this component, not its GameObject.
        if (m_Instance == null)
        {
            m_Instance = this;
            m_PlayerType = Player.PlayerType.Finn;
        }
        else if (m_Instance != this)
        {
            Destroy(this);
        }
    }

    private void Start()
    {   
        // Hands this object to `ProfileManager` and subscribes `SavePurchase`. `OnDestroy` removes
        // the same listener.
        Register();
        Messenger.AddListener<string>(PurchaseManager.PURCHASE_SUCCESSFUL, SavePurchase);
        Messenger.MarkAsPermanent(PurchaseManager.PURCHASE_SUCCESSFUL);
    }
	
	#region IGameData
	// Register in GameData
	public void Register()
	{
		ProfileManager.Instance.Register( this ) ;
	}
	
	// Unregister from GameData
	public void UnRegister()
	{
		ProfileManager.Instance.Unregister( this ) ;
	}
	
	public void ResetData()
	{
	}
    
    /// <summary>
    /// Passes the store product id to `ResourcesManager`, then saves through `ProfileManager` so
    /// the purchase reaches disk right away.
    /// </summary>
    public void SavePurchase(string i_PurchasedProduct)
    {
        ResourcesManager.Instance.BuyPackagesFromStoreId(i_PurchasedProduct);
        ProfileManager.Instance.SaveGame();
    }

    /// <summary>
    /// The argument is ignored. The layout is: version, the header fields, the pack count as an
    /// int, then for each pack its fields and level records. `LoadVersion2` reads fields in exactly
    /// this order, so a change here needs the matching change there.
    /// </summary>
    public void SaveGame(StreamWriter i_NotUsed)
    {
        try
        {
            string tempfile = Application.persistentDataPath + "/" + s_TempFile;
			
			using( MemoryStream stream = new MemoryStream () )
            {
                using (BinaryWriter binWriter = new BinaryWriter(stream))
                {
					binWriter.Write( m_currentSaveVersion ) ;
                    
                    binWriter.Write(m_SaveData.m_Tutorial);
                    binWriter.Write(m_SaveData.m_StarMarble);
                    binWriter.Write(m_SaveData.m_NewMarble);
                    binWriter.Write(m_SaveData.m_QtyGoldfish);
                    binWriter.Write(m_SaveData.m_UnlockedFish);
                    binWriter.Write(m_SaveData.m_ConsecutivePlay);
                    // The date is kept as three ints. Time of day is dropped, and the loaders
                    // rebuild the date at midnight.
                    binWriter.Write(m_SaveData.m_PachinkoPlayed.Year);
                    binWriter.Write(m_SaveData.m_PachinkoPlayed.Month);
                    binWriter.Write(m_SaveData.m_PachinkoPlayed.Day);
                    
                    int packCount = m_SaveData.m_packDataList.Count;
                    binWriter.Write(packCount);
                    
                    for (int i = 0; i < packCount; ++i)
                    {
                        binWriter.Write(m_SaveData.m_packDataList[i].m_packId);
                        binWriter.Write(m_SaveData.m_packDataList[i].m_packName);
                        binWriter.Write(m_SaveData.m_packDataList[i].m_levelCount);
                        binWriter.Write(m_SaveData.m_packDataList[i].m_Unlocked);
                        binWriter.Write(m_SaveData.m_packDataList[i].m_IsDLC);
                        binWriter.Write(m_SaveData.m_packDataList[i].m_IsBought);
                        binWriter.Write(m_SaveData.m_packDataList[i].m_Downloaded);
                        
                        // Writes `m_levelCount` records, while the loaders read
                        // `m_LevelData.Length` records. The two are equal for packs built with the
                        // `PackData` constructor.
                        for (int j = 0; j < m_SaveData.m_packDataList[i].m_levelCount; ++j)
                        {
                            binWriter.Write(m_SaveData.m_packDataList[i].m_LevelData[j].m_LevelNumber);
                            binWriter.Write(m_SaveData.m_packDataList[i].m_LevelData[j].m_BestTime);
                            binWriter.Write(m_SaveData.m_packDataList[i].m_LevelData[j].m_BestQtyGoldFish);
                            binWriter.Write(m_SaveData.m_packDataList[i].m_LevelData[j].m_Unlocked);
                            binWriter.Write(m_SaveData.m_packDataList[i].m_LevelData[j].m_BestScore);
                        }
                    }

                    // The compressed bytes go only to the temp file here. The main file is touched
                    // after this succeeds.
                    FileStream tempStream = new FileStream(tempfile, FileMode.Create);
                    byte[] compressed = SevenZipHelper.Compress(stream.ToArray());
                    tempStream.Write(compressed, 0, compressed.Length);
                    tempStream.Close();
                }
            }
            
            // The previous main file becomes the backup, then temp replaces main. If the process
            // stops between these steps, the newest data is still in temp, which `LoadGame` tries
            // second. On a first save no main file exists, so the first copy does nothing.
            CopyFile(Application.persistentDataPath + "/" + s_ProgressionFile, Application.persistentDataPath + "/" + s_OldVersion);
            CopyFile(Application.persistentDataPath + "/" + s_TempFile, Application.persistentDataPath + "/" + s_ProgressionFile);
        }
        catch (Exception e)
        {
            // Errors are logged and swallowed, so callers are not told that the save failed.
            Debug.LogError("ProgressionManager::SaveGame  : " + e.ToString());
        }
    }
    /// <summary>
    /// The argument is ignored. Each `LoadFile` call throws on a missing file or unreadable data,
    /// which moves on to the next candidate. After three failures, defaults are built.
    /// </summary>
    public void LoadGame(XmlNode i_NotUsed)
    {
        try
        {
            LoadFile(Application.persistentDataPath + "/" + s_ProgressionFile);
        }
        catch (Exception e)
        {
            Debug.LogError("ProgressionManager::LoadGame reading " + s_ProgressionFile + ": " + e.ToString());
            try
            {
                LoadFile(Application.persistentDataPath + "/" + s_TempFile);
            }
            catch (Exception e2)
            {
                Debug.LogError("ProgressionManager::LoadGame reading " + s_TempFile + ": " + e2.ToString());
                try
                {
                    LoadFile(Application.persistentDataPath + "/" + s_OldVersion);
                }
                catch (Exception e3)
                {
                    Debug.LogError("ProgressionManager::LoadGame reading " + s_OldVersion + ": " + e3.ToString());
                    LoadDefaultLevels();
                }
            }
            
        }
    }
	private void LoadFile(string i_File)
	{
		if (File.Exists(i_File))
		{
			// A new `GameData` is made on each attempt, so packs added by an earlier, failed read
			// are not kept.
			m_SaveData = new GameData();
			FileStream binFile = File.Open(i_File, FileMode.Open);
			byte[] src = new byte[binFile.Length];
			binFile.Read(src, 0, (int)binFile.Length);
			binFile.Close();
			byte[] decompressed = SevenZipHelper.Decompress(src);
			MemoryStream stream = new MemoryStream(decompressed);
			using (BinaryReader reader = new BinaryReader(stream))
			{
				// The stored version chooses the layout. An unknown version yields defaults
				// without throwing, so the fallback files are not tried.
				m_SaveData.m_Version = reader.ReadUInt64();
				switch (m_SaveData.m_Version)
				{
				case 1:
					LoadVersion1(reader);
					break;
				case 2:
					LoadVersion2(reader);
					break;
				default:
					LoadDefaultLevels();
					break;
				}
			}
		}
		else
		{
			throw new Exception("No File");
		}
	}
	
	/// <summary>
	/// Reads the same layout as version 2, but the stored bought flag is ignored and every pack is
	/// marked bought. Packs present in `GameConfig` but not in the file are appended with fresh
	/// progress, then `ResourcesManager.WipeOutBunldes` is called. Level names, target times and
	/// fish targets come from `GameConfig` by pack and level index, not from the file.
	/// </summary>
	private void LoadVersion1(BinaryReader i_Stream)
	{
		
		m_SaveData.m_Tutorial = i_Stream.ReadUInt64();
		m_SaveData.m_StarMarble = i_Stream.ReadUInt64();
		m_SaveData.m_NewMarble = i_Stream.ReadUInt64();
		m_SaveData.m_QtyGoldfish = i_Stream.ReadUInt64();
		m_SaveData.m_UnlockedFish = i_Stream.ReadInt32();
		m_SaveData.m_ConsecutivePlay = i_Stream.ReadInt32();
		
		int year = i_Stream.ReadInt32();
		int month = i_Stream.ReadInt32();
		int day = i_Stream.ReadInt32();
		m_SaveData.m_PachinkoPlayed= new DateTime( year, month, day,0,0,0 );
															
		// The saved pack count replaces `m_maxPack`, so later code sees the count from the file.
		m_maxPack = i_Stream.ReadInt32();
		
		int i = 0;
		for (; i < m_maxPack; ++i)
		{
			// 1st we creat the packData object and fill in the pack part.
			ulong packId = i_Stream.ReadUInt64();
			string packName = i_Stream.ReadString();
			int levelCount = i_Stream.ReadInt32(); 
			m_SaveData.m_packDataList.Add(new PackData(packId, packName, levelCount));
			m_SaveData.m_packDataList[i].m_Unlocked = i_Stream.ReadBoolean(); 
			m_SaveData.m_packDataList[i].m_IsDLC = i_Stream.ReadBoolean(); 
			m_SaveData.m_packDataList[i].m_IsBought = true; 
			// This flag is read only to keep the stream position in step with the file, then
			// discarded.
			bool packBought = i_Stream.ReadBoolean();
			m_SaveData.m_packDataList[i].m_Downloaded = i_Stream.ReadBoolean(); 
			
			// then fill in all levels definition
			int maxLevel = m_SaveData.m_packDataList[i].m_LevelData.Length;
			for (int j = 0; j < maxLevel; ++j)
			{
                m_SaveData.m_packDataList[i].m_LevelData[j] = new LevelData();
                m_SaveData.m_packDataList[i].m_LevelData[j].m_LevelNumber = i_Stream.ReadUInt64();
				// Each saved pack index and level index needs a matching entry in
				// `GameConfig.m_PACK_LIST`.
				m_SaveData.m_packDataList[i].m_LevelData[j].m_LevelName = GameConfig.m_PACK_LIST[i].m_tabLevel[j].m_levelName;
				m_SaveData.m_packDataList[i].m_LevelData[j].m_TimeToDo = GameConfig.m_PACK_LIST[i].m_tabLevel[j].m_TimeToDo;
				m_SaveData.m_packDataList[i].m_LevelData[j].m_BestTime = i_Stream.ReadDouble();
				m_SaveData.m_packDataList[i].m_LevelData[j].m_QtyGoldfishToDo = GameConfig.m_PACK_LIST[i].m_tabLevel[j].m_QtyGoldfishToDo;
                m_SaveData.m_packDataList[i].m_LevelData[j].m_BestQtyGoldFish = i_Stream.ReadInt32();
				m_SaveData.m_packDataList[i].m_LevelData[j].m_Unlocked = i_Stream.ReadInt32();
                m_SaveData.m_packDataList[i].m_LevelData[j].m_BestScore = i_Stream.ReadUInt64();
			}
		}

		// Continues from the index where the saved packs stopped. For example, a file with 6 packs
		// and 9 configured packs gains packs 6, 7 and 8 with default progress.
		for (; i < GameConfig.m_PACK_LIST.Length; ++i)
		{
			m_SaveData.m_packDataList.Add(new PackData((ulong)i, Language.Get(GameConfig.m_PACK_LIST[i].m_idLocPackName), GameConfig.m_PACK_LIST[i].m_tabLevel.Length));
			int maxLevel = GameConfig.m_PACK_LIST[i].m_tabLevel.Length;
			
			// A pack counts as DLC when its index is at least `m_BASE_PACK`. With `m_BASE_PACK` 4,
			// packs 0 to 3 are base packs and packs 4 and up are DLC.
			m_SaveData.m_packDataList[i].m_IsDLC = (ulong)i > GameConfig.m_BASE_PACK - 1;
			m_SaveData.m_packDataList[i].m_IsBought = true;
			// Only packs 0 and 1 start as downloaded.
			m_SaveData.m_packDataList[i].m_Downloaded = i < 2;
			
			for (int j = 0; j < maxLevel; ++j)
			{
				m_SaveData.m_packDataList[i].m_LevelData[j] = new LevelData();
				m_SaveData.m_packDataList[i].m_LevelData[j].m_BestQtyGoldFish = 0;
				m_SaveData.m_packDataList[i].m_LevelData[j].m_BestScore = 0;
				m_SaveData.m_packDataList[i].m_LevelData[j].m_BestTime = 0;
				m_SaveData.m_packDataList[i].m_LevelData[j].m_LevelNumber = (ulong)j;
				// Only the first level of each appended pack gets the unlocked bit (0x40). The
				// rest start at 0, which means locked and with no achievements.
				m_SaveData.m_packDataList[i].m_LevelData[j].m_Unlocked = ( j == 0 ? LevelData.s_Levelunlocked : 0 );
				m_SaveData.m_packDataList[i].m_LevelData[j].m_LevelName = GameConfig.m_PACK_LIST[i].m_tabLevel[j].m_levelName;
				m_SaveData.m_packDataList[i].m_LevelData[j].m_TimeToDo = GameConfig.m_PACK_LIST[i].m_tabLevel[j].m_TimeToDo;
				m_SaveData.m_packDataList[i].m_LevelData[j].m_QtyGoldfishToDo = GameConfig.m_PACK_LIST[i].m_tabLevel[j].m_QtyGoldfishToDo;
			}
		}
		ResourcesManager.Instance.WipeOutBunldes();
	}

     /// <summary>
     /// Reads fields in exactly the order `SaveGame` writes them and leaves `m_maxPack` at the
     /// saved pack count. Level names and targets again come from `GameConfig`.
     /// </summary>
     private void LoadVersion2(BinaryReader i_Stream)
    {
        m_SaveData.m_Tutorial = i_Stream.ReadUInt64();
        m_SaveData.m_StarMarble = i_Stream.ReadUInt64();
        m_SaveData.m_NewMarble = i_Stream.ReadUInt64();
        m_SaveData.m_QtyGoldfish = i_Stream.ReadUInt64();
        m_SaveData.m_UnlockedFish = i_Stream.ReadInt32();
        m_SaveData.m_ConsecutivePlay = i_Stream.ReadInt32();
        
        int year = i_Stream.ReadInt32();
        int month = i_Stream.ReadInt32();
        int day = i_Stream.ReadInt32();
        m_SaveData.m_PachinkoPlayed= new DateTime( year, month, day,0,0,0 );
															
        m_maxPack = i_Stream.ReadInt32();
        
        for (int i = 0; i < m_maxPack; ++i)
        {
			// 1st we creat the packData object and fill in the pack part.
			ulong packId = i_Stream.ReadUInt64();
			string packName = i_Stream.ReadString();
			int levelCount = i_Stream.ReadInt32(); 
			m_SaveData.m_packDataList.Add(new PackData(packId, packName, levelCount));
            m_SaveData.m_packDataList[i].m_Unlocked = i_Stream.ReadBoolean(); 
            m_SaveData.m_packDataList[i].m_IsDLC = i_Stream.ReadBoolean(); 
            m_SaveData.m_packDataList[i].m_IsBought = i_Stream.ReadBoolean(); 
            m_SaveData.m_packDataList[i].m_Downloaded = i_Stream.ReadBoolean(); 
			
			// then fill in all levels definition
			int maxLevel = m_SaveData.m_packDataList[i].m_LevelData.Length;
			for (int j = 0; j < maxLevel; ++j)
			{
                m_SaveData.m_packDataList[i].m_LevelData[j] = new LevelData();
                m_SaveData.m_packDataList[i].m_LevelData[j].m_LevelNumber = i_Stream.ReadUInt64();
				m_SaveData.m_packDataList[i].m_LevelData[j].m_LevelName = GameConfig.m_PACK_LIST[i].m_tabLevel[j].m_levelName;
				m_SaveData.m_packDataList[i].m_LevelData[j].m_TimeToDo = GameConfig.m_PACK_LIST[i].m_tabLevel[j].m_TimeToDo;
				m_SaveData.m_packDataList[i].m_LevelData[j].m_BestTime = i_Stream.ReadDouble();
				m_SaveData.m_packDataList[i].m_LevelData[j].m_QtyGoldfishToDo = GameConfig.m_PACK_LIST[i].m_tabLevel[j].m_QtyGoldfishToDo;
                m_SaveData.m_packDataList[i].m_LevelData[j].m_BestQtyGoldFish = i_Stream.ReadInt32();
				m_SaveData.m_packDataList[i].m_LevelData[j].m_Unlocked = i_Stream.ReadInt32();
                m_SaveData.m_packDataList[i].m_LevelData[j].m_BestScore = i_Stream.ReadUInt64();
			}
        }
    }
    
    /// <summary>
    /// Builds a new profile with one pack for each `GameConfig` entry. Pack ids and level numbers
    /// equal their indices, and the DLC, bought, downloaded and first-level-unlocked rules are the
    /// same as for packs appended by `LoadVersion1`.
    /// </summary>
    public void LoadDefaultLevels()
    {
        m_SaveData = new GameData();
        m_SaveData.m_Version = m_currentSaveVersion;
        m_SaveData.m_Tutorial = 0;
        m_SaveData.m_StarMarble = 0;
        m_SaveData.m_NewMarble = 0;
        m_SaveData.m_QtyGoldfish = 5;
        m_SaveData.m_UnlockedFish = 1;
        m_SaveData.m_ConsecutivePlay = 0;
	
		// `m_maxPack` is set to the configured pack count.
		m_maxPack = GameConfig.m_PACK_LIST.Length ;

		for (int i = 0; i < m_maxPack; ++i)
		{
			m_SaveData.m_packDataList.Add(new PackData((ulong)i, Language.Get(GameConfig.m_PACK_LIST[i].m_idLocPackName), GameConfig.m_PACK_LIST[i].m_tabLevel.Length));
			int maxLevel = GameConfig.m_PACK_LIST[i].m_tabLevel.Length;
			
			m_SaveData.m_packDataList[i].m_IsDLC = (ulong)i > GameConfig.m_BASE_PACK - 1;
			m_SaveData.m_packDataList[i].m_IsBought = true;
			m_SaveData.m_packDataList[i].m_Downloaded = i < 2;
			
			for (int j = 0; j < maxLevel; ++j)
			{
				m_SaveData.m_packDataList[i].m_LevelData[j] = new LevelData();
				m_SaveData.m_packDataList[i].m_LevelData[j].m_BestQtyGoldFish = 0;
				m_SaveData.m_packDataList[i].m_LevelData[j].m_BestScore = 0;
				m_SaveData.m_packDataList[i].m_LevelData[j].m_BestTime = 0;
				m_SaveData.m_packDataList[i].m_LevelData[j].m_LevelNumber = (ulong)j;
				m_SaveData.m_packDataList[i].m_LevelData[j].m_Unlocked = ( j == 0 ? LevelData.s_Levelunlocked : 0 );
				m_SaveData.m_packDataList[i].m_LevelData[j].m_LevelName = GameConfig.m_PACK_LIST[i].m_tabLevel[j].m_levelName;
				m_SaveData.m_packDataList[i].m_LevelData[j].m_TimeToDo = GameConfig.m_PACK_LIST[i].m_tabLevel[j].m_TimeToDo;
				m_SaveData.m_packDataList[i].m_LevelData[j].m_QtyGoldfishToDo = GameConfig.m_PACK_LIST[i].m_tabLevel[j].m_QtyGoldfishToDo;
			}
		}
    }

	/// <summary>
	/// Replaces the destination with the full contents of the source. Nothing happens when the
	/// source file does not exist.
	/// </summary>
	private void CopyFile(string i_FileFrom, string i_FileTo)
	{
		if (File.Exists(i_FileFrom))
		{
			FileStream FromBinFile = File.Open(i_FileFrom, FileMode.Open);
			byte[] fromSrc = new byte[FromBinFile.Length];
			FromBinFile.Read(fromSrc, 0, fromSrc.Length);

			FileStream ToBinFile = File.Open(i_FileTo, FileMode.Create);
			ToBinFile.Write(fromSrc, 0, fromSrc.Length);

			FromBinFile.Close();
			ToBinFile.Close();
		}
	}

	#endregion
	
	#region IBaseManager
    public ProfileManager.ExecutionOrder ExecutionOrder
    {
        get
        {
            return m_ExecutionOrder;
        }
    }
	/// <summary>
	/// Copies the current level and pack into the previous-selection fields and clears the
	/// completion flag.
	/// </summary>
	public void Init()
	{
		m_LevelCompleted = false;
		m_PreviousLevel = m_CurrentLevel;
		m_PreviousPack = m_CurrentPack;
	}
    #endregion
    

	// Change Level
	#region New functions

    // Returns level name from LevelID
    public string GetLevelName()
    {
        // Searches by level number rather than by position. If no level matches, it logs a warning
        // and returns the first level's name.
        for (int i = 0; i < m_SaveData.m_packDataList[m_CurrentPack].m_levelCount; ++i)
        {
            if (m_SaveData.m_packDataList[m_CurrentPack].m_LevelData[i].m_LevelNumber == m_CurrentLevel)
                return m_SaveData.m_packDataList[m_CurrentPack].m_LevelData[i].m_LevelName;
        }

        Debug.LogWarning("Level ID : " + m_CurrentLevel + " is not in this pack : " + m_CurrentPack);
        return m_SaveData.m_packDataList[m_CurrentPack].m_LevelData[0].m_LevelName;
    }
    
    // In : Level number, Pack number
    // Out : Sends order to ApplicationManager : Load this level.
    public void Goto(ulong i_Level, int i_Pack)
    {
        // The selection must be set before `GetLevelName`, which reads both fields.
        m_CurrentLevel = i_Level;
        m_CurrentPack = i_Pack;

        ApplicationManager.Instance.LoadLevel( GetLevelName() );
    }
    

    // Returns the curent level index from SaveFile
    public int GetIndexOfLevel()
    {
        // Returns the array position of the level whose number equals `m_CurrentLevel`, or 0 if
        // none matches. In the no-match case, `Next` continues as though the first level were
        // current.
        for (int i = 0; i < m_SaveData.m_packDataList[m_CurrentPack].m_levelCount; ++i)
        {
            if (m_SaveData.m_packDataList[m_CurrentPack].m_LevelData[i].m_LevelNumber == m_CurrentLevel)
                return i;
        }

        return 0;
    }

    // In : None. The function takes care of everthing
    // OUT : Sends order to ApplicationManager to Load Next level or display success
    public void Next()
    {
        int currentIndex = GetIndexOfLevel();
        
        // With `m_levelCount` 10, positions 0 to 8 advance to the next level's number and scene,
        // and position 9 takes the end-of-pack branch.
        if (currentIndex < m_SaveData.m_packDataList[m_CurrentPack].m_levelCount - 1)
        {
            m_CurrentLevel = m_SaveData.m_packDataList[m_CurrentPack].m_LevelData[currentIndex + 1].m_LevelNumber;
            ApplicationManager.Instance.LoadLevel( m_SaveData.m_packDataList[m_CurrentPack].m_LevelData[currentIndex+1].m_LevelName );
        }
        else
        {
            CurrentLevel = 0;
			
			// Finishing the pack numbered `m_PACK_BEF_OUTRO` sets a special video on the loading
			// screen.
			if ( CurrentPack == (int)GameConfig.m_PACK_BEF_OUTRO )
			{
				LoadingScreen.s_VideoSpecialCase = true;
				LoadingScreen.s_VideoName = "outro03.mp4" ;
				
			}
			
			// The story marble for the finished pack is looked up through `GUIConfig`. The first
			// finish awards it, saves, and shows the award screen, while later finishes go to the
			// section screen.
			if (!SaveData.GetMarble(GUIConfig.GUI_MARBLES_ID.IndexOf(GUIConfig.GUI_MARBLES_STORY_ID[CurrentPack])))
			{
                SaveData.SetMarble(GUIConfig.GUI_MARBLES_ID.IndexOf(GUIConfig.GUI_MARBLES_STORY_ID[CurrentPack]));
                ProfileManager.Instance.SaveGame();
				// The pack index is clamped to the last counted pack. With a count of 3, finishing
				// pack 2 tries 3 and drops back to 2.
				CurrentPack ++;
				if (CurrentPack >= SaveData.GetPacksCount(true, false))
					CurrentPack--;
                ApplicationManager.Instance.LoadScreen(ApplicationConfig.SCREEN.UnlockAwardScreen);
			}
			else
			{
				CurrentPack++;
	            if (CurrentPack >= SaveData.GetPacksCount(true, false))
                    CurrentPack--;
				ApplicationManager.Instance.LoadScreen(ApplicationConfig.SCREEN.SectionScreen);
			}
    	}
    }
    
    /// <summary>
    /// Clears the completion flag and reloads the current level by name, without changing the
    /// selection.
    /// </summary>
    public void Retry()
    {
        CurrentLevelData.Reset();
        m_LevelCompleted = false;
        ApplicationManager.Instance.LoadLevel(GetLevelName());
    }

	#endregion

	public static ProgressionManager Instance
	{
		get 
		{
			return m_Instance;
		}
	}
	
	public int Score
	{
		get
		{
			return 0;
		}
		set
		{
		}
	}
	
	private static ProgressionManager m_Instance = null;
	/// <summary>
	/// When set, `IsLevelUnlocked` and `IsPackUnlocked` always return true.
	/// </summary>
	public static bool s_CheatEnabled = false;

	/// <summary>
	/// Null before any save data exists.
	/// </summary>
	public LevelData CurrentLevelData
	{
		get
		{
            return GetCurrentLevel();
		}
	}
	
	#region TutorialFlags
	public void SetTutorialFlag(GameData.TutorialFlags i_Flag)
	{
		if (m_SaveData != null)
		{
			m_SaveData.SetTutorialFlag(i_Flag);
		}
	}
	
	public void ClearTutorialFlag(GameData.TutorialFlags i_Flag)
	{
		if (m_SaveData != null)
		{
			m_SaveData.ClearTutorialFlag(i_Flag);
		}
	}
	
	public bool TestTutorialFlag(GameData.TutorialFlags i_Flag)
	{
		if (m_SaveData != null)
		{
			return m_SaveData.TestTutorialFlag(i_Flag);
		}
		// With no save data loaded, every tutorial flag reads as set.
		return true;
	}
	#endregion
}


/// <summary>
/// Holds one level's targets, best results and progress bits. Targets are copied from `GameConfig`
/// and results from the save.
/// </summary>
public class LevelData
{
	public int m_QtyGoldfishToDo;
    public int m_BestQtyGoldFish;
	/// <summary>
	/// Bit field: 0x01 level done, 0x02/0x04/0x08 the three sunglasses, 0x10 time challenge, 0x20
	/// fish challenge, 0x40 level unlocked.
	/// </summary>
	public int m_Unlocked;
    /// <summary>
    /// Bits 0, 1 and 2 mark a fish, time or collectable marble as newly earned. `SaveGame` does not
    /// write this field, so these markers last only in memory.
    /// </summary>
    public ushort m_MarbleUnlocked;
	public double m_TimeToDo;	
    public double m_BestTime;
	public string m_LevelName;
    public ulong m_LevelNumber;
    public ulong m_BestScore;
	
	public LevelData()
	{
		// The targets of 1 and the level number of 1 are placeholders that the loaders overwrite.
		m_QtyGoldfishToDo = 1;
        m_BestQtyGoldFish = 0;
		m_Unlocked = 0;
        m_TimeToDo = 1;
		m_BestTime = 0;
		m_LevelName = string.Empty;
        m_LevelNumber = 1;
        m_BestScore = 0;
	}
	
	public LevelData(ulong i_Number, string i_Name, int i_QtyGoldToDO, double i_TimeToDo, int i_QtyDone = 0, double i_TimeDone = 0f)
    {
		m_QtyGoldfishToDo = i_QtyGoldToDO;
		m_TimeToDo = i_TimeToDo;
		m_LevelName = i_Name;
		m_LevelNumber = i_Number;
		
		m_BestQtyGoldFish = i_QtyDone;
		m_BestTime = i_TimeDone;

        // Level infos
        m_BestScore = 0;
    }

    // marbles bites
	public static readonly int s_NewMarbleFishIndex = 0;
    public static readonly int s_NewMarbleTimeIndex = 1;
    public static readonly int s_NewMarbleCollectableIndex = 2;

    public static readonly int s_LevelMask = 0x01;
    public static readonly int s_SunglassesMask = 0x0e;
    public static readonly int s_TimeMask= 0x10;
    public static readonly int s_FishMask = 0x20;
    public static readonly int s_Levelunlocked = 0x40;

	public void Reset()
	{
	}
	public  bool LevelDone()
	{
        return ((m_Unlocked & s_LevelMask) == s_LevelMask);
	}

	public bool FoundSunglasses(int i_Glasses)
	{
        // Glasses 0, 1 and 2 map to masks 0x02, 0x04 and 0x08. Having all three equals
        // `s_SunglassesMask` (0x0e).
        int Mask = 1 << (i_Glasses + 1);
        return ((m_Unlocked & Mask) == Mask); ;
	}

    public bool AchievementSunglasses()
    {
        return ((m_Unlocked & s_SunglassesMask) == s_SunglassesMask);
    }

	public bool AchievementTimeChallenge()
	{
        return ((m_Unlocked & s_TimeMask) == s_TimeMask);
	}
		
    public bool AchievementFish()
    {
        return ((m_Unlocked & s_FishMask) == s_FishMask);
    }
    
	public bool IsLevelUnlocked()
	{
		if (ProgressionManager.s_CheatEnabled)
			return true;
		
		return ((m_Unlocked & s_Levelunlocked) == s_Levelunlocked);
	}

    public bool SetTimeDone(double i_Time)
    {
        // A best time of 0 means no time yet, so the first finish is always recorded. With
        // `m_TimeToDo` 30, a best of 30.5 earns the time challenge but 31.0 does not. Returns true
        // only when the challenge is newly earned.
        if (i_Time < m_BestTime || m_BestTime == 0)
        {
			m_BestTime = i_Time;
            if (m_BestTime <= m_TimeToDo + 0.999f && !(AchievementTimeChallenge()))
            {
                unlockTimeChallenge();
                m_MarbleUnlocked |= ( ushort )(0x01 << s_NewMarbleTimeIndex);
				return true;
			}
		}
		
		return false;
	}

    public bool SetFoundSunglasses(int i_Glasses)
    {
        int Mask = 1 << (i_Glasses + 1);
        // Sets the bit only on the first find. Returns true only when this find completes all
        // three glasses.
        bool bFound = !((m_Unlocked & Mask) == 0);

		if (!bFound)
		{
			m_Unlocked |= Mask;
			if (AchievementSunglasses())
			{
                m_MarbleUnlocked |= (ushort)(0x01 << s_NewMarbleCollectableIndex);
				return true;
			}
		}

		return false;
	}

	public bool SetQtyFish(int i_Qty)
	{
		// Only a higher count replaces the best. Returns true only when the fish target is newly
		// reached.
		if (i_Qty > m_BestQtyGoldFish)
        {
			m_BestQtyGoldFish = i_Qty;
			if (m_BestQtyGoldFish >= m_QtyGoldfishToDo && !AchievementFish())
            {
                UnlockFish();
                m_MarbleUnlocked |= (ushort)(0x01 << s_NewMarbleFishIndex);
				return true;
			}
		}

		return false;
	}

	public bool SetLevelDone()
	{
        // Returns true only the first time the level is marked done.
        if ((m_Unlocked & s_LevelMask) == 0)
        {
            m_Unlocked |= s_LevelMask;
            return true;
        }

		return false;
	}
	
	public bool UnlockLevel()
	{
		// Returns true only when the level was still locked.
		if ((m_Unlocked & s_Levelunlocked) == 0)
		{
			m_Unlocked |= s_Levelunlocked;
			return true;
		}
		
		return false;
	}

    public void UnlockSunglasses()
    {
        // Sets all three sunglasses bits at once.
        m_Unlocked |= s_SunglassesMask;
    }

	public void unlockTimeChallenge()
    {
        m_Unlocked |= s_TimeMask;
    }

    public void UnlockFish()
    {
        m_Unlocked |= s_FishMask;
    }
    
    public bool IsCollectableNew()
    {
        return !((m_MarbleUnlocked & (ushort)(0x01 << s_NewMarbleCollectableIndex)) == 0) ;
    }
    public bool IsTimeNew()
    {
        return !((m_MarbleUnlocked & (ushort)(0x01 << s_NewMarbleTimeIndex)) == 0);
    }
    public bool IsFishNew()
    {
        return !((m_MarbleUnlocked & (ushort)(0x01 << s_NewMarbleFishIndex)) == 0);
    }

    public void ClearNewMarble()
    {
        m_MarbleUnlocked = 0;
    }

    /// <summary>
    /// Counts earned challenges, from 0 to 3: all sunglasses, time, and fish.
    /// </summary>
    public int MarblesCount()
    {
        int count = 0;

        if (AchievementSunglasses())
            ++count;
        if (AchievementTimeChallenge())
            ++count;
        if (AchievementFish())
            ++count;
        
        return count;
    }
}

/// <summary>
/// Groups a pack's flags with its array of level records.
/// </summary>
public class PackData
{
	public string m_packName = string.Empty;
	public ulong m_packId = 0;
	public int m_levelCount = 10;
	public bool m_Unlocked = false;
	public bool m_IsDLC = false;
	public bool m_IsBought = false;
	public LevelData[] m_LevelData;
	public bool m_Downloaded = true;
	
	public PackData(ulong packId, string packName, int levelCount)
	{
		m_packId = packId;
		m_packName = packName;
		m_levelCount = levelCount;
		// The array starts with null entries, and every loader fills each slot.
		m_LevelData = new LevelData[levelCount];
		m_Unlocked = false;
		// `m_IsDLC` is still false at this point, so `m_Downloaded` starts true. The loaders set
		// both fields afterwards.
		m_Downloaded = !m_IsDLC;
	}
	
	public PackData()
	{
    }

    public int NbrOfMarblesCaught()
    {
        int count = 0;
        // Loops over `GameConfig.m_PACK_LENGTH` rather than `m_levelCount`, so it needs at least
        // that many filled level entries.
        for (int i = 0, length = (int)GameConfig.m_PACK_LENGTH; i < length; ++i)
        {
            count += m_LevelData[i].MarblesCount();
        }
        return count;
    }

    public void ClearAllNewMarble()
    {
		
		int i = 0;
		int max = (int)GameConfig.m_PACK_LENGTH;
        // Uses the same bound as `NbrOfMarblesCaught` and clears the new-marble markers on each of
        // those levels.
        for (i = 0; i < max; ++i)
        {
            m_LevelData[i].ClearNewMarble();
        }
    }
	
	public bool IsPackUnlocked()
	{
		// The cheat flag overrides the stored unlock state.
		if (ProgressionManager.s_CheatEnabled)
			return true;
		
		return m_Unlocked;
	}
}
