/*
 * Tracks a level's collectables per type. Each collectable joins through AddMe and leaves through
 * RemoveMe, so the lists hold what is still in the level while the counters keep how many were
 * ever registered. The count queries are derived from these two dictionaries, which Awake builds.
 * The found-id array is only built in Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class CollectableManager : MonoBehaviour
{
    #region Variables & Properties

    public enum CollectableType
    {
        Generic,
        StarMarble,
    }

    private Dictionary<CollectableType, List<AbstractCollectable>> m_CollectableList;
    private Dictionary<CollectableType, int> m_CollectableCounter;

    private bool[] m_SunglassesFound;
    public bool[] SunglassesFound
    {
        get
        {
            return m_SunglassesFound;
        }
    }

    #endregion

    #region Methodes

    void OnDestroy()
    {
        m_CollectableList = null;
    }

    void Awake()
    {
        m_CollectableList = new Dictionary<CollectableType, List<AbstractCollectable>>();
        m_CollectableCounter = new Dictionary<CollectableType, int>();
    }

    void Start()
    {
        Init();

        m_SunglassesFound = new bool[3];
        for (int i = 0; i < m_SunglassesFound.Length; ++i)
        {
            m_SunglassesFound[i] = false;
        }
    }

    void Init()
    {
        foreach (KeyValuePair<CollectableType, List<AbstractCollectable>> entry in m_CollectableList)
        {
        }
    }

    /// <summary>
    /// Empties both dictionaries so counts start again from zero. m_SunglassesFound is left as it
    /// is.
    /// </summary>
    public void ReInit()
    {
        m_CollectableList.Clear();
        m_CollectableCounter.Clear();
        Init();
    }

    public void AddMe(AbstractCollectable i_Collectable)
    {
        CollectableType aType = i_Collectable.GetMyType();
        if (!m_CollectableList.ContainsKey(aType))
        {
            // The first collectable of a type creates both its list and its counter entry, so the
            // two dictionaries share the same keys.
            m_CollectableList.Add(aType, new List<AbstractCollectable>());
            m_CollectableCounter.Add(aType, 0);
        }
        m_CollectableList[aType].Add(i_Collectable);
        m_CollectableCounter[aType]++;
    }

    public void RemoveMe(AbstractCollectable i_Collectable)
    {
        CollectableType aType = i_Collectable.GetMyType();
        if (m_CollectableList.ContainsKey(aType))
        {
            m_CollectableList[aType].Remove(i_Collectable);
        }
        // Marks the slot for the collectable's m_Id, which must lie in 0 to 2 or the array index
        // throws.
        m_SunglassesFound[i_Collectable.m_Id] = true;
    }

    public int TotalCollectableLeft()
    {
        int aCount = 0;
        foreach (KeyValuePair<CollectableType, List<AbstractCollectable>> entry in m_CollectableList)
        {
            aCount += entry.Value.Count;
        }
        return aCount;
    }

    /// <summary>
    /// The dictionary indexer throws KeyNotFoundException for a type that never registered; the
    /// same holds for the two queries below.
    /// </summary>
    public int TotalCollectable(CollectableType i_Type)
    {
        return m_CollectableCounter[i_Type];
    }

    public int CollectablesLeft(CollectableType i_Type)
    {
        return m_CollectableList[i_Type].Count;
    }

    public int CollectablesGet(CollectableType i_Type)
    {
        // Registered minus still present: 5 registered with 3 left gives 2 collected.
        return m_CollectableCounter[i_Type] - CollectablesLeft(i_Type);
    }

    public bool Caught(int i_Id)
    {
        // Ids past the array end are reported as not caught instead of throwing.
        if (i_Id < m_SunglassesFound.Length)
        {
            return m_SunglassesFound[i_Id];
        }
        return false;
    }
    #endregion
}
