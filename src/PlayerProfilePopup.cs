using System.Collections;
using System.Collections.Generic;
using System.Net;
using Thrift;
using Thrift.Protocol;
using Thrift.Transport;

/// <summary>
/// The profile of the player the popup is opened for (bundle "playername"): the figures of the
/// player's record, which the server answers for the name as it does for a search ("relation/search",
/// form query; reply: a PlayerRecordList), one PlayerProfileExtensionItem row each. The search leaves
/// out the player who searches, so the owner of the loaded city (oneself, or the visited player) is
/// shown from the city's LoadData, which holds the likes too.
/// </summary>
public class PlayerProfilePopup : BasePopup
{
    public TextLocalization playerName;
    public ListUI list;

    public override void Open(object data = null)
    {
        base.Open(data);
        string name = (string)bundle["playername"];
        playerName.SetText(false, name);
        list.data = new ArrayList();

        LoadData city = _player.loadedData;
        if (city.Name == name)
        {
            list.data = new ArrayList
            {
                new PlayerProfileExtensionItem("player_profile_level", city.Level),
                new PlayerProfileExtensionItem("player_profile_score", city.Xp),
                new PlayerProfileExtensionItem("player_profile_rank", city.Rank),
                new PlayerProfileExtensionItem("player_profile_league_points", city.LeaguePoints),
                new PlayerProfileExtensionItem("player_profile_likes", city.LikesReceivedTotal),
            };
            return;
        }

        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("query", name);
        SendRequestWrapper.Send(_appController.baseURL + "relation/search", Toolbox.ConvertDicToKeyValueStringWithEscape(parameters),
            result => RecordReceived(name, result), Request.RequestType.POST);
    }

    private void RecordReceived(string name, NetworkResult result)
    {
        if (this == null || result.response != HttpStatusCode.OK)
            return;

        PlayerRecordList records = new PlayerRecordList();
        records.Read(new TCompactProtocol(new TMemoryBuffer(result.data)));
        PlayerRecord record = records.Players.Find(x => x.Name == name);
        if (record == null)
            return;

        list.data = new ArrayList
        {
            new PlayerProfileExtensionItem("player_profile_level", record.Level),
            new PlayerProfileExtensionItem("player_profile_score", record.Score),
            new PlayerProfileExtensionItem("player_profile_rank", record.Rank),
            new PlayerProfileExtensionItem("player_profile_league_points", record.LeaguePoints),
            new PlayerProfileExtensionItem("player_profile_order_count", record.OrderCount),
            new PlayerProfileExtensionItem("player_profile_donation_count", record.DonationCount),
        };
    }
}
