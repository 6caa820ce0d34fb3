/*
 * Tracks an achievement's progress against a set of numbered tiers. AchievementData keeps a
 * progress count, the number of tier rewards already collected and a map of AchievementInfo tiers,
 * where each tier's number comes from the last character of its key. The properties compare tier
 * numbers with progress to find the tier being worked on, and with collectedRewards to find the
 * tier whose reward can be collected next.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class AchievementData
{
    public enum Type
    {
        achievement_great_farmer,
        achievement_great_gardener,
        achievement_great_animal_keeper,
        achievement_super_hut,
        achievement_super_house,
        achievement_super_palace,
        achievement_animal_farm,
        achievement_residency,
        achievement_delivery_manager,
        achievement_money_maker,
        achievement_storage_master,
        achievement_cargo_delivery_master,
        achievement_rate,
        achievement_email
    };

    public Type type;
    public int progress;
    public int collectedRewards;
    public bool initialized;

    private Dictionary<string, AchievementInfo> subAchievements;

    public AchievementData (Type type)
    {
        this.type = type;
        this.SubAchievements = new Dictionary<string, AchievementInfo>();
    }
    /// <summary>
    /// Picks the tier numbered one past the collected count, or the final tier (number equal to the
    /// tier count) once it is collected. If several match, the last one enumerated wins, and no
    /// match gives an empty string. With three tiers and collectedRewards 3, tier 3 is returned.
    /// Unlike currentKey, this returns the dictionary key.
    /// </summary>
    public string collectableCurrentKey
    {
        get
        {
            string currentKey = string.Empty;
            foreach (string key in SubAchievements.Keys)
            {
                if (IsNextAchievement(SubAchievements[key].index) ||
                IsLastAchievement(SubAchievements[key].index))
                {
                    currentKey = key;
                }
            }
            return currentKey;
        }
    }

    private bool IsNextAchievement(int index)
    {
        return index == this.collectedRewards + 1;
    }

    private bool IsLastAchievement(int index)
    {
        return index == SubAchievements.Count && index <= collectedRewards;
    }

    public string currentKey
    {
        get
        {
            string currentKey = string.Empty;
            int subAchIndex = GetSubAchIndexBasedOnProgress(progress);            
            foreach (string key in SubAchievements.Keys)
            {
                if (subAchIndex == SubAchievements[key].index)
                {
                    currentKey = SubAchievements[key].subAchievementKey;
                }
            }
            return currentKey;
        }
    }

    public Dictionary<string, AchievementInfo> SubAchievements
    {
        get
        {
            return subAchievements;
        }

        set
        {
            subAchievements = value;
        }
    }

    /// <summary>
    /// Starts at 1 and raises the result to one past the highest tier whose stepCount is reached.
    /// With steps 10, 50 and 100 on tiers 1–3 and progress 60, tiers 1 and 2 qualify, giving 3.
    /// Progress 100 gives 4, which matches no tier, so currentKey becomes empty.
    /// </summary>
    public int GetSubAchIndexBasedOnProgress(int progress)
    {
        int result = 1;
        foreach (string key in SubAchievements.Keys)
        {
            if (progress >= SubAchievements[key].stepCount)
            {
                result = Mathf.Max((SubAchievements[key].index + 1), result);
            }
        }
        return result;
    }

    public static AchievementData.Type GetTypeByKey(string key)
    {
        string typeKey;
        // A trailing digit marks a tier key, and it is dropped together with the character before
        // it, so "achievement_residency_2" parses as achievement_residency. Enum.Parse throws when
        // the remainder names no Type.
        string indexStr = key.Substring(key.Length - 1);
        int indexInt;
        if (!int.TryParse(indexStr, out indexInt))
        {
            typeKey = key;
        }
        else
        {
            typeKey = key.Substring(0, key.Length - 2);
        }

        return (AchievementData.Type)Enum.Parse(typeof(AchievementData.Type), typeKey);
    }
}

public class AchievementInfo
{

    public string subAchievementKey;
    public string id;
    public int stepCount;
    public Outcomes rewards;
    public AchievementInfo(string subAchievementKey = "", string id = "", int stepCount = 0, Outcomes rewards = null)
    {
        this.subAchievementKey = subAchievementKey;
        this.id = id;
        this.stepCount = stepCount;
        this.rewards = rewards;
    }

    public int index
    {
        get
        {
            // Only the final character is read, so tier numbers are single digits, and a key
            // ending in a non-digit counts as tier 1.
            string indexStr = subAchievementKey.Substring(subAchievementKey.Length - 1);
            int index;
            if (!int.TryParse(indexStr, out index))
            {
                index = 1;
            }
            return index;
        }
    }
}
