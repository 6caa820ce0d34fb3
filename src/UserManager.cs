using System;
using System.Collections.Generic;
using System.Net;
using Thrift;
using Thrift.Protocol;
using Thrift.Transport;

/// <summary>
/// Logs the device's player in: loads it from the server by the device's salt, or starts a new
/// one, and hands the loaded data to the Player. Also remembers which city is being visited.
/// </summary>
public class UserManager
{
    private static UserManager _instance;

    public static UserManager instance
    {
        get
        {
            if (_instance == null)
                _instance = new UserManager();
            return _instance;
        }
    }

    /// <summary>
    /// True while another player's city is shown instead of the player's own.
    /// </summary>
    public bool isMapVisitMode
    {
        get { return !string.IsNullOrEmpty(UserPrefs.GetString(UserPrefs.prefKey.map_visit_name)); }
    }

    /// <summary>
    /// The city the next load shows: another player's by name, or the player's own when empty.
    /// </summary>
    public void SetMapVisitName(string mapVisitName)
    {
        UserPrefs.SetString(UserPrefs.prefKey.map_visit_name, mapVisitName);
    }

    /// <summary>
    /// Starts a new player on this device, leaving the old one behind.
    /// </summary>
    public void New()
    {
        UserPrefs.SetString(UserPrefs.prefKey.salt, Guid.NewGuid().ToString("N"));
        Load();
    }

    /// <summary>
    /// Loads the device's player, which the server creates on the first load of a salt.
    /// </summary>
    public void Load()
    {
        string salt = UserPrefs.GetString(UserPrefs.prefKey.salt);
        if (string.IsNullOrEmpty(salt))
        {
            salt = Guid.NewGuid().ToString("N");
            UserPrefs.SetString(UserPrefs.prefKey.salt, salt);
        }
        Dictionary<string, string> parameters = new Dictionary<string, string> { { "salt", salt } };
        if (isMapVisitMode)
            parameters.Add("visit", UserPrefs.GetString(UserPrefs.prefKey.map_visit_name));
        SendRequestWrapper.Send(AppController.instance.baseURL + "player/load", Toolbox.ConvertDicToKeyValueStringWithEscape(parameters),
            PlayerLoad_Callback, Request.RequestType.POST);
    }

    private void PlayerLoad_Callback(NetworkResult result)
    {
        if (result.response != HttpStatusCode.OK)
            return;
        LoadData loadData = new LoadData();
        loadData.Read(new TCompactProtocol(new TMemoryBuffer(result.data)));
        Player.instance.Init(loadData);
    }
}
