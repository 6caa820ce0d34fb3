using System.Collections.Generic;
using Thrift;

/// <summary>
/// The player's profile settings, a list of key-value pairs the server keeps: read from the loaded
/// player (LoadData.SettingsData) and written back one key at a time with a POST to
/// "profile/updateKey" (form: key, value). It holds the push token, the gifts sent, under each
/// achievement's type name how many of its tiers were collected, and the trade center's offers taken.
/// </summary>
public class ProfileKeyValueManager
{
    private const string UpdateKeyPath = "profile/updateKey";
    private const string TotalGiftsSentKey = "totalGiftsSent";

    private static ProfileKeyValueManager _instance;

    private readonly Dictionary<string, string> _values = new Dictionary<string, string>();

    public static ProfileKeyValueManager instance
    {
        get
        {
            if (_instance == null)
                _instance = new ProfileKeyValueManager();
            return _instance;
        }
    }

    public int totalGiftsSent
    {
        get { return GetInt(TotalGiftsSentKey); }
        set { updateKey(TotalGiftsSentKey, value.ToString()); }
    }

    /// <summary>
    /// Replaces every setting with those the server sent.
    /// </summary>
    public void LoadProfileKeyValueDataHandler(List<KeyValue> settings)
    {
        _values.Clear();
        foreach (KeyValue setting in settings)
            _values[setting.Key] = setting.Value;
    }

    /// <summary>
    /// Keeps the value and sends it to the server.
    /// </summary>
    public void updateKey(string key, string value)
    {
        _values[key] = value;
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("key", key);
        parameters.Add("value", value);
        SendRequestWrapper.Send(AppController.instance.baseURL + UpdateKeyPath, Toolbox.ConvertDicToKeyValueStringWithEscape(parameters),
            null, Request.RequestType.POST);
    }

    /// <summary>
    /// The value kept under the key; null when there is none.
    /// </summary>
    public string GetValue(string key)
    {
        string value;
        return _values.TryGetValue(key, out value) ? value : null;
    }

    public bool AchievementExists(string achievementType)
    {
        return _values.ContainsKey(achievementType);
    }

    /// <summary>
    /// How many tiers of the achievement were collected; 0 when none was.
    /// </summary>
    public int GetAchievementState(string achievementType)
    {
        return GetInt(achievementType);
    }

    public void SetAchievementState(string achievementType, int state)
    {
        updateKey(achievementType, state.ToString());
    }

    private int GetInt(string key)
    {
        string text;
        int value;
        return _values.TryGetValue(key, out text) && int.TryParse(text, out value) ? value : 0;
    }
}
