/*
 * Holds saved progress as bit sets: tutorials seen, star marbles caught, marbles not yet viewed
 * and unlocked fish types. It also keeps a daily Pachinko streak and the pack list. Helpers set,
 * clear and test single bits, and the counting methods walk either the marble bits or the packs
 * with DLC filters. When ProgressionManager.s_CheatEnabled is set, every fish reads as unlocked
 * and the mini game as not yet played.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

public class GameData
{
    #region Variables & Properties

    [Flags]
    public enum TutorialFlags
    {
        Welcome                 = 1 << 0,
        DrawAPath               = 1 << 1,
        SchoolOfFish            = 1 << 2,
        ToyRobot                = 1 << 3,
        RevupCar                = 1 << 4,
        ToyBlock                = 1 << 5,
        BubbleBlower            = 1 << 6,
        Forklift                = 1 << 7,
        PressurePlate           = 1 << 8,
        Patchinko               = 1 << 9,
        CollectableChallenge    = 1 << 10,
        InteractiveObject       = 1 << 11,

        FirstRestart            = 1 << 30,
    }

    // Version
    public ulong m_Version = ProgressionManager.m_currentSaveVersion;

    // Tutorial
    public ulong m_Tutorial;

    // Star Marbles
    public ulong m_StarMarble;

    // New Marble
    public ulong m_NewMarble;

    // Goldfish
    public ulong m_QtyGoldfish;

    // Fish
    public int m_UnlockedFish = 1;

    // Pachinko played - for a day
    public int m_ConsecutivePlay;
    public DateTime m_PachinkoPlayed;

    public List<PackData> m_packDataList;

    #endregion

    #region Methodes

    public GameData()
    {
        m_Tutorial = 0;
        m_StarMarble = 0;
        m_QtyGoldfish = 0;
        m_UnlockedFish = 1;
        m_ConsecutivePlay = 0;
        m_packDataList = new List<PackData>();
        m_PachinkoPlayed = DateTime.Today;

        // Starting at yesterday means the first SetMiniGamePlayed sees a one-day gap and begins
        // the streak at 1. It also lets IsMiniGamePlayed return false today.
        m_PachinkoPlayed = m_PachinkoPlayed.AddDays(-1);
    }

    #region Tutorial

    public void SetTutorialFlag(TutorialFlags i_Flag)
    {
        m_Tutorial |= (ulong)i_Flag;
    }

    public void ClearTutorialFlag(TutorialFlags i_Flag)
    {
        if ((m_Tutorial & (ulong)i_Flag) != 0)
        {
            // XOR only runs when the bit is set, so it always clears and never turns a flag on.
            m_Tutorial ^= (ulong)i_Flag;
        }
    }

    public bool TestTutorialFlag(TutorialFlags i_Flag)
    {
        // Every bit of the argument must be set: testing Welcome|DrawAPath (3) with only Welcome
        // (1) stored gives 1 != 3, so false.
        return ((m_Tutorial & (ulong)i_Flag) == ((ulong)i_Flag));
    }

    #endregion

    #region Marbles

    public void SetMarble(int i_Index)
    {
        // The index must be 0 to 63, since C# uses only the low six bits of a ulong shift count. A
        // marble already caught is not marked new again.
        if ((m_StarMarble & ((ulong)1 << i_Index)) == 0)
        {
            m_StarMarble |= ((ulong)1 << i_Index);
            m_NewMarble |= ((ulong)1 << i_Index);
        }
    }

    public bool GetMarble(int i_Index)
    {
        return ((m_StarMarble & ((ulong)1 << i_Index)) != 0);
    }

    public bool IsNewMarble(int i_Index)
    {
        return ((m_NewMarble & ((ulong)1 << i_Index)) != 0);
    }

    public bool IsAnyNewMarble()
    {
        return m_NewMarble != 0;
    }

    public void ClearNewMarbleAt(int i_Index)
    {
        if ((m_NewMarble & ((ulong)1 << i_Index)) != 0)
        {
            m_NewMarble ^= ((ulong)1 << i_Index);
        }
    }

    public void ClearNewMarble()
    {
        m_NewMarble = 0;
    }

    #endregion

    #region Pachinko

    public bool IsMiniGamePlayed()
    {
		// force Virtual cheat menu can still be opened even if the Pachinko were already played
		if(ProgressionManager.s_CheatEnabled)
		{
			return false;
		}
		
        return (m_PachinkoPlayed == DateTime.Today) ? true : false;
    }

    // Player has played the '!Draw a Miracle'.
    public void SetMiniGamePlayed()
    {
        DateTime previousDay = m_PachinkoPlayed;

        m_PachinkoPlayed = DateTime.Today;

        // Both dates are midnights, so Days counts whole days. Yesterday gives 1 and continues the
        // run, the same day gives 0 and also increments, and two days ago gives 2 and resets.
        if ((m_PachinkoPlayed - previousDay).Days <= 1)
        {
            m_ConsecutivePlay++;
        }
        else
        {
            // A break: today is the first day of a new run.
            m_ConsecutivePlay = 1;
        }
    }

    #endregion

    #region Fish

    public bool IsFishUnlocked(Player.PlayerType i_Type)
    {
        if (ProgressionManager.s_CheatEnabled)
        {
            return true;
        }

        // One bit per PlayerType value. m_UnlockedFish starts at 1, so the type with value 0 is
        // unlocked from the start.
        if ((m_UnlockedFish & (0x01 << (int)i_Type)) == 0)
        {
            return false;
        }

        return true;
    }

    public void UnlockFish(Player.PlayerType i_Fish)
    {
        m_UnlockedFish |= 1 << (int)i_Fish;
    }

    #endregion

    public int GetPacksCount(bool includeBoughtDLCs = false, bool includeAllDLCs = false)
    {
        int count = 0;

        int size = m_packDataList.Count;

        for (int i = 0; i < size; ++i)
        {
            PackData pd = m_packDataList[i];

            // Non-DLC packs always count. A DLC pack counts when it is bought and
            // includeBoughtDLCs is set, or in any case when includeAllDLCs is set.
            if ((includeBoughtDLCs && pd.m_IsDLC && pd.m_IsBought)  || (includeAllDLCs && pd.m_IsDLC) || (!pd.m_IsDLC))
            {
                ++count;
            }
        }

        return count;
    }

    public int GetLevelsCount(bool includeBoughtDLCs = false, bool includeAllDLCs = false)
    {
        int count = 0;
        
        int size = m_packDataList.Count;

        for (int i = 0; i < size; ++i)
        {
            PackData pd = m_packDataList[i];

            if ((includeBoughtDLCs && pd.m_IsDLC && pd.m_IsBought) || (includeAllDLCs && pd.m_IsDLC) || (!pd.m_IsDLC))
            {
                // Same filter as GetPacksCount, but it sums each pack's level count instead of
                // counting packs.
                count += pd.m_levelCount;
            }
        }

        return count;
    }
    
    public int GetCaughtMarblesCount(int fromIndex = 0, int toIndex = -1)
    {
        // A ulong is 8 bytes, giving 64 marble bits numbered 0 to 63.
        int maxMarbles = Marshal.SizeOf(m_StarMarble.GetType()) * 8;

        if (toIndex < 0)
        {
            toIndex = maxMarbles - 1;
        }

        // Only toIndex is clamped. A toIndex of -1 becomes 63, and a fromIndex above toIndex
        // leaves the loop empty and returns 0.
        toIndex = Mathf.Clamp(toIndex, 0, maxMarbles - 1);

        int count = 0;

        for (int i = fromIndex; i <= toIndex; ++i)
        {
            if (GetMarble(i))
            {
                ++count;
            }
        }

        return count;
    }

    public int GetCaughtChallengeMarblesCount()
    {
        int count = 0;

        int size = m_packDataList.Count;

        for (int i = 0; i < size; ++i)
        {
            PackData pd = m_packDataList[i];

            // Sums what each pack reports, independent of the m_StarMarble bit set.
            count += pd.NbrOfMarblesCaught();
        }

        return count;
    }

    public int GetConsecutivePlay()
    {
        return m_ConsecutivePlay;
    }

    #endregion
}
