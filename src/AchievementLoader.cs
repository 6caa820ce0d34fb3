using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

/// <summary>
/// The player's achievements: their tiers from the rules script, the tiers collected from the
/// profile settings, and their progress, which the script's achievement.@progress formula reads
/// from the player's state and which is read again whenever that state changes.
/// </summary>
/// <remarks>
/// The script's achievement.@steps maps each achievement type to the steps of its tiers, in order
/// ([achievement_residency: [10, 30, 60]]); tier n is "achievement_residency_n", whose online id is
/// the GPGSIds constant of that name. Every tier rewards the script's achievement.@rewards, which
/// its OnAchievementRewardCollect event grants.
/// </remarks>
public class AchievementLoader : LoadingStateHandler
{
    private const string AchievementInstance = "achievement";

    private static AchievementLoader _instance;

    private Dictionary<AchievementData.Type, AchievementData> _achievementsDataList;
    private AchievementSetter _achievementSetter;

    public static AchievementLoader instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<AchievementLoader>();
            return _instance;
        }
    }

    /// <summary>
    /// The achievements that have tiers in the script, in the order of their types.
    /// </summary>
    public Dictionary<AchievementData.Type, AchievementData> achievementsDataList
    {
        get
        {
            if (_achievementsDataList == null)
                _achievementsDataList = Load();
            return _achievementsDataList;
        }
    }

    public AchievementSetter achievementSetter
    {
        get
        {
            if (_achievementSetter == null)
                _achievementSetter = new AchievementSetter();
            return _achievementSetter;
        }
    }

    protected override async Task OnMapLoaded()
    {
        await base.OnMapLoaded();
        // Built now that the player and the profile settings are loaded.
        _achievementsDataList = Load();
        _player.ResourceChange += Player_ChangeHandler;
        _player.XpChange += Player_ChangeHandler;
        _player.PopulationGUIUpdate += Player_PopulationGUIUpdateHandler;
    }

    private void OnDestroy()
    {
        if (_player == null)
            return;
        _player.ResourceChange -= Player_ChangeHandler;
        _player.XpChange -= Player_ChangeHandler;
        _player.PopulationGUIUpdate -= Player_PopulationGUIUpdateHandler;
    }

    private void Player_ChangeHandler(Player sender, PlayerEvent.PlayerChangesArgs args)
    {
        // The player tells of a money change before it keeps the new value, so the progress is
        // read once the change has landed.
        Invoke(nameof(UpdateProgress), 0f);
    }

    private void Player_PopulationGUIUpdateHandler(Player sender, PlayerEvent.PlayerGUIUpdateArgs args)
    {
        UpdateProgress();
    }

    private void UpdateProgress()
    {
        foreach (AchievementData data in achievementsDataList.Values)
            achievementSetter.SetProgress(data, Progress(data.type));
    }

    private Dictionary<AchievementData.Type, AchievementData> Load()
    {
        Dictionary<AchievementData.Type, AchievementData> list = new Dictionary<AchievementData.Type, AchievementData>();
        Variant steps = _scriptEngine.GetVariable("@steps", new ExecutionContext(AchievementInstance));
        Variant rewards = _scriptEngine.GetVariable("@rewards", new ExecutionContext(AchievementInstance));
        if (!steps.IsMap)
            return list;

        foreach (KeyValuePair<string, Variant> achievement in steps.AsMap)
        {
            AchievementData data = new AchievementData(AchievementData.GetTypeByKey(achievement.Key));
            int tier = 1;
            foreach (Variant step in achievement.Value.AsMap.Values)
            {
                string key = achievement.Key + "_" + tier;
                data.SubAchievements[key] = new AchievementInfo(key, OnlineId(key), step.AsInt,
                    new Outcomes(rewards.IsMap ? rewards.AsMap : new Dictionary<string, Variant>()));
                tier++;
            }
            if (data.SubAchievements.Count == 0)
                continue;
            data.collectedRewards = _profileKeyValueManager.GetAchievementState(data.type.ToString());
            data.progress = Progress(data.type);
            data.initialized = true;
            list[data.type] = data;
        }
        return list.OrderBy(x => x.Key).ToDictionary(x => x.Key, x => x.Value);
    }

    private int Progress(AchievementData.Type type)
    {
        ExecutionContext context = new ExecutionContext(AchievementInstance);
        context.Arguments["type"] = new Variant(type.ToString());
        return _scriptEngine.GetVariable("@progress", context).AsInt;
    }

    private static string OnlineId(string tierKey)
    {
        FieldInfo field = typeof(GPGSIds).GetField(tierKey, BindingFlags.Public | BindingFlags.Static);
        return field == null ? string.Empty : (string)field.GetValue(null);
    }
}
