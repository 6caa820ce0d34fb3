/*
 * One day's entry in the daily rewards list, with rewards built from the variant's map and state
 * flags defaulting to false.
 */
using UnityEngine;

public class DailyRewardsData
{
    public int index = -1;
    public Requirements rewards = null;
    public bool availabled = false;
    public bool collected = false;
    public bool today = false;
    public bool tomorrow = false;

    public DailyRewardsData(int index,Variant rewards)
    {
        this.index = index;
        this.rewards = new Requirements(rewards.AsMap);
    }
}
