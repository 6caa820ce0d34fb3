/*
 * Holds the current coop event's data and answers score, reward and checkpoint questions about it,
 * using values computed by the script engine. Most answers branch on version, which is read once
 * from the script. Version 1 keeps the uncollected reward in the player's loaded data, and version
 * 2 keeps it in data.CoopReward. While a reward is uncollected, id and the tribe level figures
 * come from the reward's snapshot rather than the running coop. Variable reads and writes go to an
 * inner Context built around this object.
 */
using System.Collections.Generic;
using System.Linq;
using Thrift;
using UnityEngine;

public class Coop : IContext
{
    private IContext context;

    private List<int> _rewardCheckpoints;
    public CoopData data = new CoopData();

    private int _coopVersion = -1;
    private int _unlockLevel = -1;

    public Coop()
    {
        context = new Context(this);
    }

    public Variant  getVariable(string varName)
    {
        return context.getVariable(varName);
    }

    public void setVariable(string varName, Variant value)
    {
        context.setVariable(varName, value);
    }

    public int version
    {
        get
        {
            // A negative value means not yet read, and after the first read the value is cached.
            // If the script itself returns a negative number, it is read again on every access.
            if (_coopVersion < 0)
            {
                _coopVersion = ScriptEngine.instance.GetVariable("@coopVersion", new ExecutionContext("coop")).AsInt;
                Debug.Log("Coop version: " + _coopVersion);
            }
            return _coopVersion;
        }
    }

    public int id
    {
        get
        {
            int retId = 0;
            if (HasUncollectedCoopReward())
            {
                retId = data.CoopReward.AssignedToCoopId;
            }
            else
            {
                retId = data.Id;
            }
            return retId;
        }
    }

    public int tribesMembersLevelsSum
    {
        get
        {
            int score = 0;
            if (HasUncollectedCoopReward())
            {
                score = data.CoopReward.TribesMembersLevelsSumOnLastReward;
            }
            else
            {
                score = data.TribesMembersLevelsSumOnCoopStart;
            }
            return score;
        }
    }

    public int coopPoint
    {
        get
        {
            // Map visits always show 0. During a coop with nothing uncollected, the player's tribe
            // live score is shown; otherwise the uncollected reward points are shown.
            if (AppController.MAP_VISIT)
            {
                return 0;
            }
            if (CheckIfInCoopTime() && !HasUncollectedCoopReward())
            {
                return CalculateMyTribeCurrentScore();
            }
            return GetUncollectedCoopReward();
        }
    }

    private int GetUncollectedCoopReward()
    {
        if (version == 1)
        {
            return (int)Player.instance.loadedData.UncollectedCoopRewardPoint;
        }
        return data.CoopReward != null ? data.CoopReward.UncollectedScore : 0;
    }

    private int CalculateMyTribeCurrentScore()
    {
        int score = 0;
        // Gives 0 when there is no tribe list or the player's tribe is not in it.
        if (data.TribesInvolved == null) {
            return score;
        }
        var myTribe = data.TribesInvolved.Find(x => x.Id == Player.instance.tribe.tribeData.Id);
        if (myTribe != null)
        {
            score = (int) myTribe.Score;
        }
        return score;
    }

    public int tribesMembersLevelsAvg
    {
        get
        {
            int avg = 0;
            if (HasUncollectedCoopReward())
            {
                avg = data.CoopReward.TribesMembersLevelsAvgOnLastReward;
            }
            else
            {
                avg = data.TribesMembersLevelsAvgOnCoopStart;
            }
            return avg;
        }
    }

    public int GetUnlockLevel()
    {
        {
            if (_unlockLevel < 0)
            {
                _unlockLevel = ScriptEngine.instance.GetVariable("@unlockLevel", new ExecutionContext("coop")).AsInt;
            }
            return _unlockLevel;
        }
    }

    public List<int> GetRewardCheckpoints()
    {
        // The list is rebuilt on every call. Version 1 yields checkpoints only when the player has
        // a tribe, and any version other than 1 or 2 yields an empty list. Each script entry must
        // be a map with a "score" value.
        _rewardCheckpoints = new List<int>();
        ExecutionContext context = new ExecutionContext("coop", this);
        List<Variant> checkpoints = new List<Variant>();
        if (version == 1)
        {
            if (Player.instance.hasTribe())
            {
                context.Arguments["coopTribesSumLevels"] = new Variant(Player.instance.tribe.tribeData.SumMembersLevel);
                checkpoints = ScriptEngine.instance.GetVariable("@checkpointsScore", context).AsMap.Values.ToList();
            }
        }
        else if (version == 2)
        {
            checkpoints = ScriptEngine.instance.GetVariable("@checkpointsScore2", context).AsMap.Values.ToList();
        }

        foreach (Variant reward in checkpoints)
        {
            _rewardCheckpoints.Add(reward.AsMap["score"].AsInt);
        }
        return _rewardCheckpoints;
    }

    public int maxScore()
    {
        List<int> checkpoints = GetRewardCheckpoints();
        // Runs the checkpoint script again; if there are no checkpoints, it returns 0.
        if (checkpoints.Count == 0)
        {
            return 0;
        }
        return checkpoints.Max();
    }

    /// <summary>
    /// Returns the reward options as lists of named requirements, one list per entry in the
    /// script's result map.
    /// </summary>
    public List<List<Requirement>> GetCoopReward(int coopScore)
    {
        List<List<Requirement>> reward = new List<List<Requirement>>();
        ExecutionContext context = new ExecutionContext("coop", this);
        Dictionary<string, Variant>.ValueCollection rewardCollection = null;

        if (version == 1)
        {
            // Returning early on zero members also keeps the average below from dividing by zero;
            // a level sum of 45 over 10 members passes 4.5.
            if (data == null || !Player.instance.hasTribe() || Player.instance.tribe.tribeData.MemberCount == 0)
            {
                return reward;
            }
            context.Arguments["coopId"] = new Variant(data.Id);
            context.Arguments["coopPoint"] = new Variant(coopScore);
            context.Arguments["tribeAverageLevel"] = new Variant((float)Player.instance.tribe.tribeData.SumMembersLevel / (float)Player.instance.tribe.tribeData.MemberCount);
            context.Arguments["coopTribesSumLevels"] = new Variant(Player.instance.tribe.tribeData.SumMembersLevel);
            rewardCollection = ScriptEngine.instance.GetVariable("@finalCoopReward", context).AsMap.Values;
        }
        else if (version == 2)
        {
            context.Arguments["coopPoint"] = new Variant(coopScore);
            // Without a reward record, the script receives 0 as the assigned coop id.
            context.Arguments["assignedToCoopId"] = new Variant(data.CoopReward != null ? data.CoopReward.AssignedToCoopId : 0);
            rewardCollection = ScriptEngine.instance.GetVariable("@finalCoopReward2", context).AsMap.Values;
        }
        
        // Versions other than 1 and 2 leave the collection null and get no rewards.
        if (rewardCollection == null)
        {
            return reward;
        }

        foreach (Variant item in rewardCollection)
        {
            Dictionary<string, Variant>.ValueCollection mapRequirements = item.AsMap.Values;
            Dictionary<string, Variant>.ValueCollection.Enumerator mapRequirementsEnumerator = mapRequirements.GetEnumerator();
            List<Requirement> requirements = new List<Requirement>();
            while (mapRequirementsEnumerator.MoveNext())
            {
                var req = mapRequirementsEnumerator.Current;
                requirements.Add(new Requirement(req.AsMap["name"].AsString, req.AsMap["value"].AsInt));
            }
            reward.Add(requirements);
        }
        return reward;
    }

    internal void ResetData()
    {
        // Clearing Id makes both HasValidId and CheckIfInCoopTime return false.
        data.Id = 0;
        data.EndTime = 0;
        data.StartTime = 0;
    }

    public bool HasValidId()
    {
        return data != null && data.Id != 0;
    }

    public bool HasUncollectedCoopReward()
    {
        // Despite the variable name, true means a reward is waiting. Version 1 treats 0 and -2 as
        // nothing pending. Version 2 treats a reward assigned to a coop other than the current one
        // as pending.
        bool isCollected = false;
        if (version == 1)
        {
            isCollected = Player.instance.loadedData.UncollectedCoopRewardPoint != 0 && Player.instance.loadedData.UncollectedCoopRewardPoint != -2;
        }
        if (version == 2)
        {
            isCollected = data != null && data.CoopReward != null && data.CoopReward.AssignedToCoopId != data.Id;
        }
        return isCollected;
    }

    public bool CheckIfInCoopTime()
    {
        // Only the nonzero Id is checked; StartTime and EndTime are not consulted.
        return data != null && data.Id != 0;
    }
}
