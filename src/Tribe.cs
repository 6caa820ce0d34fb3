using System;
using System.Collections.Generic;
using Garvavik.Threading;
using Thrift;
using Thrift.Protocol;
using Thrift.Transport;

/// <summary>
/// The player's tribe: its data as the server last sent it (null while the player has none), loaded
/// when the tribe object is made and again whenever the tribe's chat says the tribe changed.
/// </summary>
public class Tribe
{
    /// <summary>
    /// Whether the tribe data has been asked for and answered. Initialized also covers the answer
    /// "no tribe": tribeData then stays null.
    /// </summary>
    public enum DataState
    {
        NotInitialized,
        Requested,
        Initialized
    }

    /// <summary>
    /// A member's role, as PlayerRecord.TribeRole. The member list calls the leader the creator and
    /// the leader's deputy the elder: they are the same roles as King and Viceroy.
    /// </summary>
    public enum Role
    {
        member = 0,
        King = 1,
        Viceroy = 2,
        creator = King,
        elder = Viceroy
    }

    /// <summary>
    /// Raised after the tribe data was replaced, with the tribe as sender.
    /// </summary>
    public event Action<Tribe> DataChanged;

    private TribeData _tribeData;
    private bool _requestInFlight;
    private bool _reloadPending;

    public Tribe()
    {
        tribeDataState = DataState.NotInitialized;
        // The tribe's chat follows this tribe from now on, and the data is asked for at once.
        TribeChatController.instance.Follow(this);
        RequestTribeData();
    }

    public DataState tribeDataState { get; private set; }

    /// <summary>
    /// Set from the server's answer; setting it counts as initialized. Listeners hear of it through
    /// FireDataChanged.
    /// </summary>
    public TribeData tribeData
    {
        get
        {
            return _tribeData;
        }
        set
        {
            _tribeData = value;
            tribeDataState = DataState.Initialized;
        }
    }

    /// <summary>
    /// How many members a tribe of this level can hold: the rules script's tribe.@maxMemberCount with
    /// the level as argument.
    /// </summary>
    public static int MaxMemberCount(int level)
    {
        ExecutionContext context = new ExecutionContext("tribe");
        context.Arguments["level"] = new Variant(level);
        return ScriptEngine.instance.GetVariable("@maxMemberCount", context).AsInt;
    }

    public void FireDataChanged()
    {
        if (DataChanged != null)
        {
            DataChanged(this);
        }
    }

    /// <summary>
    /// Asks the server for the tribe again. Safe from any thread (the chat's MQTT thread calls it).
    /// While a request is on its way, the calls in between make one more request after it.
    /// </summary>
    public void ScheduleTribeDataRequest()
    {
        Loom.DispatchToMainThread(() =>
        {
            if (_requestInFlight)
            {
                _reloadPending = true;
                return;
            }
            RequestTribeData();
        });
    }

    /// <summary>
    /// POST tribe/current with an empty form (the session cookie names the player): 200 is the
    /// player's TribeData; 404 (or another refusal) means the player has no tribe.
    /// </summary>
    private void RequestTribeData()
    {
        _requestInFlight = true;
        if (tribeDataState == DataState.NotInitialized)
        {
            tribeDataState = DataState.Requested;
        }
        SendRequestWrapper.Send(AppController.instance.baseURL + "tribe/current",
            Toolbox.ConvertDicToKeyValueString(new Dictionary<string, string>()), TribeDataRequest_CallBack,
            Request.RequestType.POST, Request.ContentType.PARAMETERS);
    }

    private void TribeDataRequest_CallBack(NetworkResult result)
    {
        _requestInFlight = false;
        TribeData data = null;
        if ((int)result.response == 200)
        {
            data = new TribeData();
            data.Read(new TCompactProtocol(new TMemoryBuffer(result.data)));
        }
        tribeData = data;
        FireDataChanged();

        if (_reloadPending)
        {
            _reloadPending = false;
            RequestTribeData();
        }
    }
}
