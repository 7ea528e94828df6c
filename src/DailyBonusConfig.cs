using System;
using System.Linq;
using Fabric;

/// <summary>
/// Static tables shared by every game instance; changes made at runtime, such as enabling or
/// disabling DLC entries, persist for the rest of the session.
/// </summary>
public class DailyBonusConfig
{
    //How many marbles are dispensed each round.
    //The first value is for the first day the player is in the game and each time he stops playing for more than 24h.
    //The second is for the second day he plays, and so on.
    //If the player plays more days than the number of values it will use the last value until (s)he stops playing.
    public static readonly int[] m_rounds = { 1, 2, 3 };
    //How the marbles should be distributed between the different marble types.
    //The total distribution of marbles doesn't have to match 100%.
    //We add the distributions for every marble and then pick a random number from 0 to that total.
    public static readonly MarbleRewardDistributionList[] m_marbleRewardDistributionLists = {
        //First distribution for fish 0.
        new MarbleRewardDistributionList(2, new MarbleRewardDistribution[] {
            new MarbleRewardDistribution(MarbleRewardType.BonusFish0, 100f,
                new MarbleInfo[] { GUIConfig.PATCHINKO_EXTRA_GOLDFISH_0})}),
        //Second distribution for fish 1.
        new MarbleRewardDistributionList(5, new MarbleRewardDistribution[] {
            new MarbleRewardDistribution(MarbleRewardType.BonusFish1, 100f,
                new MarbleInfo[] { GUIConfig.PATCHINKO_EXTRA_GOLDFISH_1})}),
        //Third distribution for fish 3.
        new MarbleRewardDistributionList(1, new MarbleRewardDistribution[] {
            new MarbleRewardDistribution(MarbleRewardType.BonusFish3, 100f,
                new MarbleInfo[] { GUIConfig.PATCHINKO_EXTRA_GOLDFISH_3})}),
        //Fourth distribution for fish 3 and fish 5.
        //If one or more of the options are disabled or removed it won't crash.
        new MarbleRewardDistributionList(1, new MarbleRewardDistribution[] {
            new MarbleRewardDistribution(MarbleRewardType.BonusFish3, 50f,
                new MarbleInfo[] { GUIConfig.PATCHINKO_EXTRA_GOLDFISH_3}),
            new MarbleRewardDistribution(MarbleRewardType.BonusFish5, 50f,
                new MarbleInfo[] { GUIConfig.PATCHINKO_EXTRA_GOLDFISH_5})}),
        //Fifth distribution for a unique marble.
        //If there are no uniques enabled it will give the player a fish instead.
        new MarbleRewardDistributionList(1, new MarbleRewardDistribution[] {
            new MarbleRewardDistribution(MarbleRewardType.Unique, 99999f,
                new MarbleInfo[] { GUIConfig.PATCHINKO_UNIQUE_1, GUIConfig.PATCHINKO_UNIQUE_2,
                    GUIConfig.PATCHINKO_UNIQUE_3, GUIConfig.PATCHINKO_UNIQUE_4,
                    GUIConfig.PATCHINKO_UNIQUE_5, GUIConfig.PATCHINKO_UNIQUE_6,
                    GUIConfig.PATCHINKO_UNIQUE_7, GUIConfig.PATCHINKO_UNIQUE_8,
                    GUIConfig.PATCHINKO_UNIQUE_9, GUIConfig.PATCHINKO_UNIQUE_10,
                    GUIConfig.PATCHINKO_UNIQUE_11,GUIConfig.PATCHINKO_UNIQUE_12,
                    GUIConfig.PATCHINKO_UNIQUE_13,GUIConfig.PATCHINKO_UNIQUE_14,
                    GUIConfig.PATCHINKO_UNIQUE_15,GUIConfig.PATCHINKO_UNIQUE_16,
                    GUIConfig.PATCHINKO_UNIQUE_17,GUIConfig.PATCHINKO_UNIQUE_18,
                    GUIConfig.PATCHINKO_UNIQUE_19,GUIConfig.PATCHINKO_UNIQUE_20})})
    };
}

/// <summary>
/// A struct, so copying one out of an array and changing the copy leaves the element in the array
/// unchanged.
/// </summary>
public struct MarbleRewardDistribution
{
    public MarbleRewardType m_rewardType; //Type of marble reward distribution.
    /// <summary>
    /// Relative weight; a distribution is picked with probability weight / total of enabled
    /// weights, e.g. 50 and 50 each give one half.
    /// </summary>
    public float m_distribution; //This distribution value will be used
    public MarbleInfo[] m_rewardIDs; //Marble ids associated with this reward type.
    /// <summary>
    /// Disabled entries add nothing to the total and are never chosen in RandomizeMarble.
    /// </summary>
    public bool m_enabled; //If a reward type isn't enable it will be skipped in the distribution calculations.
    public MarbleRewardDistribution(MarbleRewardType rewardType, float distribution,
                                    MarbleInfo[] rewardIDs, bool enabled = true)
    {
        m_rewardType = rewardType;
        m_distribution = distribution;
        m_enabled = enabled;
        m_rewardIDs = rewardIDs;
    }
}

/// <summary>
/// One group of marbles per round: m_marbles copies are dispensed, each drawing its reward from the
/// group's weighted entries.
/// </summary>
public class MarbleRewardDistributionList
{
    public int m_marbles; //How many of this kind of marble are going to be dispensed.
    public MarbleRewardDistribution[] m_marbleRewardDistribution; //Distribution of marbles.

    /// <summary>
    /// Zero is used as the "not yet computed" marker, so a list whose enabled weights sum to zero
    /// is recomputed on every call.
    /// </summary>
    private float m_totalDistribution; //Saved total distribution value.
    public MarbleRewardDistributionList(int marbles, MarbleRewardDistribution[] marbleRewardDistribution)
    {
        m_marbles = marbles;
        m_marbleRewardDistribution = marbleRewardDistribution;
    }

    //Returns the total distribution of all enabled marbles.
    //Sets value when first invoked, then only if the refresh parameter is true.
    public float getTotalDistribution(bool refresh = false)
    {
        // A cached total goes stale when an entry's m_enabled changes; callers pass refresh = true
        // after toggling entries.
        if (m_totalDistribution == 0 || refresh)
        {
            m_totalDistribution = 0;
            // Example: weights 50 and 50 with both enabled give 100; with the second disabled they
            // give 50.
            for (int i = 0; i < m_marbleRewardDistribution.Length; i++)
            {
                MarbleRewardDistribution d = m_marbleRewardDistribution[i];
                if (d.m_enabled)
                    m_totalDistribution += d.m_distribution;
            }
        }
        return m_totalDistribution;
    }
}
