using System.Collections.Generic;
using Thrift;
using Thrift.Protocol;
using Thrift.Transport;

/// <summary>
/// The club building. Selecting it opens the club screen and loads the player's friends and the
/// players they invited from the server; DataUpdate tells the friend lists when both have come.
/// </summary>
public class Club : Building
{
    public event BuildingEvent.InviteeDataUpdateHandler DataUpdate;

    private int _repliesPending;

    /// <summary>
    /// The player's friends; null until loaded. The friend list sorts it in place.
    /// </summary>
    public List<PlayerRecord> friends { get; set; }

    /// <summary>
    /// The players who joined with the player's invitation code; null until loaded.
    /// </summary>
    public List<InvitedPlayerRecord> invitees { get; private set; }

    public override bool Select(bool holdSelect = false)
    {
        bool isOk = base.Select(holdSelect);
        // A hold select keeps the building selected without opening the club.
        if (isOk && !holdSelect)
        {
            RequestData();
            _navigator.Push(Navigator.ScreenType.club, new ScreenArgs(this));
        }
        return isOk;
    }

    /// <summary>
    /// Loads both lists again; until they come they are null, so the lists show their waiting mode.
    /// A load still on its way is not repeated.
    /// </summary>
    private void RequestData()
    {
        if (_repliesPending > 0)
        {
            return;
        }
        _repliesPending = 2;
        friends = null;
        invitees = null;
        string empty = Toolbox.ConvertDicToKeyValueString(new Dictionary<string, string>());
        SendRequestWrapper.Send(_appController.baseURL + "relation/friends", empty, FriendsRequest_CallBack,
            Request.RequestType.POST, Request.ContentType.PARAMETERS);
        SendRequestWrapper.Send(_appController.baseURL + "relation/invitees", empty, InviteesRequest_CallBack,
            Request.RequestType.POST, Request.ContentType.PARAMETERS);
    }

    /// <summary>
    /// 200: a PlayerRecordList of the friends. Any refusal counts as none.
    /// </summary>
    private void FriendsRequest_CallBack(NetworkResult result)
    {
        List<PlayerRecord> list = new List<PlayerRecord>();
        if ((int)result.response == 200)
        {
            PlayerRecordList records = new PlayerRecordList();
            records.Read(new TCompactProtocol(new TMemoryBuffer(result.data)));
            if (records.Players != null)
            {
                list = records.Players;
            }
        }
        friends = list;
        ReplyArrived();
    }

    /// <summary>
    /// 200: a Thrift list of InvitedPlayerRecord structs. Any refusal counts as none.
    /// </summary>
    private void InviteesRequest_CallBack(NetworkResult result)
    {
        List<InvitedPlayerRecord> list = new List<InvitedPlayerRecord>();
        if ((int)result.response == 200)
        {
            TProtocol protocol = new TCompactProtocol(new TMemoryBuffer(result.data));
            TList header = protocol.ReadListBegin();
            for (int i = 0; i < header.Count; i++)
            {
                InvitedPlayerRecord record = new InvitedPlayerRecord();
                record.Read(protocol);
                list.Add(record);
            }
            protocol.ReadListEnd();
        }
        invitees = list;
        ReplyArrived();
    }

    private void ReplyArrived()
    {
        _repliesPending--;
        if (_repliesPending == 0 && DataUpdate != null)
        {
            DataUpdate(this);
        }
    }
}
