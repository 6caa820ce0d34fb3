using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Thrift;
using Thrift.Protocol;
using Thrift.Transport;
using UnityEngine;

/// <summary>
/// Runs the tribes' coop event on the client: fetches the running coop (coop/current), works out the
/// player's stage of it from the coop data, the tribe and the clock, follows the coop's topic, answers
/// ship choices, moves the coop ship in and out, and opens the coop view.
/// </summary>
public class CoopManager : LoadingStateHandler
{
    /// <summary>
    /// The player's stage of the coop: no coop known, no tribe, tribe not taking part, before the
    /// start, during the event, ended with the reward not yet given, reward waiting to be collected.
    /// </summary>
    public enum CoopState
    {
        None,
        noTribe,
        NotEnrolled,
        WaitingForStart,
        DuringTheEvent,
        WaitingForCollectReward,
        CollectReward
    }

    private static CoopManager _instance;

    public event CoopEvents.CoopStateChangeHandler OnCoopStateChange;
    public event CoopEvents.CoopDataUpdateHandler OnCoopDataUpdated;
    public event CoopEvents.CoopNewShipChoosedHandler OnNewShipChoosed;
    public event CoopEvents.CoopElementAnimationStateHandler OnCoopElementAnimationState;

    public Coop coop = new Coop();

    private CoopState _state = CoopState.None;
    private CoopDataChatController _coopDataChatController;
    private CoopShipDataChatController _coopShipDataChatController;
    private readonly Dictionary<int, string> _tribeNames = new Dictionary<int, string>();

    public static CoopManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<CoopManager>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// The map and the player's tribe exist now: follow the tribe, the choices and the coop's and
    /// the coop ship's topics.
    /// </summary>
    protected override Task OnLoaderKilled()
    {
        _player.tribe.DataChanged += Tribe_DataChangedHandler;
        CoopShipChooseController.OnShipChoose += CoopShipChooseController_OnShipChooseHandler;

        _coopDataChatController = new CoopDataChatController();
        _coopDataChatController.NewChosenShipProposalReceived += CoopDataChatController_NewChosenShipProposalReceivedHandler;
        _coopDataChatController.AccomplishedShipProposalReceived += CoopDataChatController_AccomplishedShipProposalReceivedHandler;
        _coopDataChatController.CoopRewardDataReceived += CoopDataChatController_CoopRewardDataReceivedHandler;
        _coopShipDataChatController = new CoopShipDataChatController();
        return Task.CompletedTask;
    }

    /// <summary>
    /// POST coop/current (empty form): 200 is the running coop of the player's tribe; any refusal
    /// (404: no tribe, or no coop) leaves no coop.
    /// </summary>
    public void GetCurrentCoop()
    {
        SendRequestWrapper.Send(_appController.baseURL + "coop/current", Toolbox.ConvertDicToKeyValueString(new Dictionary<string, string>()),
            GetCurrentCoop_CallBack, Request.RequestType.POST);
    }

    private void GetCurrentCoop_CallBack(NetworkResult result)
    {
        if (result.response == HttpStatusCode.OK)
        {
            CoopData data = new CoopData();
            data.Read(new TCompactProtocol(new TMemoryBuffer(result.data)));
            coop.data = data;
            RequestTribeNames();
        }
        else
        {
            coop.ResetData();
        }
        CoopDataUpdated();
    }

    /// <summary>
    /// Works the state out again and tells a change; while the stage ends at a known time, a
    /// countdown to that time does it again then.
    /// </summary>
    public void SetCoopState()
    {
        CoopState oldState = _state;
        _state = CalculateCoopState();

        int remaining = GetRemainingTimeOfState();
        if (remaining > 0 && (_state == CoopState.WaitingForStart || _state == CoopState.DuringTheEvent))
        {
            StartCountdown(remaining, CoopState_CountdownCallback);
        }
        else
        {
            StopCountdown();
        }

        if (oldState != _state && OnCoopStateChange != null)
        {
            OnCoopStateChange(_state);
        }
    }

    public CoopState GetCoopState()
    {
        return _state;
    }

    /// <summary>
    /// Seconds until the present stage ends: the start while waiting for it, the end while the event
    /// runs or for a tribe not taking part; 0 for the other stages.
    /// </summary>
    public int GetRemainingTimeOfState()
    {
        int now = TimeManagerCore.UtcNowTimestamp;
        switch (_state)
        {
            case CoopState.WaitingForStart:
                return Math.Max(0, coop.data.StartTime - now);
            case CoopState.DuringTheEvent:
            case CoopState.NotEnrolled:
                return Math.Max(0, coop.data.EndTime - now);
            default:
                return 0;
        }
    }

    /// <summary>
    /// The player may load the coop ship: in a tribe, at the coop's level, while the event runs.
    /// </summary>
    public bool AllowedToCooperate()
    {
        return _player.hasTribe() && _player.level >= coop.GetUnlockLevel() && _state == CoopState.DuringTheEvent;
    }

    /// <summary>
    /// Without a tribe there is no coop to show; otherwise the coop view opens on the present stage.
    /// </summary>
    public void OpenProperView()
    {
        if (_state == CoopState.noTribe)
        {
            LogManager.instance.Alert("coop_need_tribe", LogManager.Type.info, GUIUtils.GetColor(GUIUtils.Colors.availabledWhite), LogManager.AlertPosition.middle);
            return;
        }

        GameObject view = ResourceManager.InstantiatePrefab("CoopEventView", ResourceManager.PrefabType.screens, true);
        view.transform.SetParent(_navigator.transform, false);
        view.SetActive(true);
        view.transform.SetAsLastSibling();
        view.GetComponent<CoopEventView>().SetData();
    }

    /// <summary>
    /// The name of a tribe of the coop: the player's own, or one the server told; the id while it is
    /// not known yet.
    /// </summary>
    public string GetTribeNameById(int tribeId)
    {
        if (_player.hasTribe() && _player.tribe.tribeData.Id == tribeId)
        {
            return _player.tribe.tribeData.Name;
        }
        string name;
        return _tribeNames.TryGetValue(tribeId, out name) ? name : tribeId.ToString();
    }

    /// <summary>
    /// Each tribe of the coop has the colour of its place in the coop's tribe list.
    /// </summary>
    public Color GetTribeTagColorById(int tribeId)
    {
        int index = coop.data.TribesInvolved == null ? -1 : coop.data.TribesInvolved.FindIndex(x => x.Id == tribeId);
        return GUIUtils.GetCoopTribeListColor(index);
    }

    private CoopState CalculateCoopState()
    {
        if (!_player.hasTribe())
        {
            return CoopState.noTribe;
        }
        if (coop.HasUncollectedCoopReward())
        {
            return CoopState.CollectReward;
        }
        if (!coop.HasValidId())
        {
            return CoopState.None;
        }
        if (!IsMyTribeInvolved())
        {
            return CoopState.NotEnrolled;
        }
        int now = TimeManagerCore.UtcNowTimestamp;
        if (now < coop.data.StartTime)
        {
            return CoopState.WaitingForStart;
        }
        if (now < coop.data.EndTime)
        {
            return CoopState.DuringTheEvent;
        }
        return CoopState.WaitingForCollectReward;
    }

    private bool IsMyTribeInvolved()
    {
        return coop.data.TribesInvolved != null && coop.data.TribesInvolved.Any(x => x.Id == _player.tribe.tribeData.Id);
    }

    private void CoopState_CountdownCallback(int remaining, int elapsed, int total)
    {
        if (remaining <= 0)
        {
            SetCoopState();
        }
    }

    /// <summary>
    /// New coop data: the topic follows it, the state is worked out again and listeners hear of it.
    /// </summary>
    private void CoopDataUpdated()
    {
        _coopDataChatController.UpdateChatState();
        SetCoopState();
        if (OnCoopDataUpdated != null)
        {
            OnCoopDataUpdated();
        }
    }

    /// <summary>
    /// Names of the coop's other tribes come from their profiles (tribe/profileById).
    /// </summary>
    private void RequestTribeNames()
    {
        if (coop.data.TribesInvolved == null)
        {
            return;
        }
        foreach (LightTribeRecord tribe in coop.data.TribesInvolved)
        {
            if (_tribeNames.ContainsKey((int)tribe.Id))
            {
                continue;
            }
            Dictionary<string, string> parameters = new Dictionary<string, string> { { "tribeId", tribe.Id.ToString() } };
            SendRequestWrapper.Send(_appController.baseURL + "tribe/profileById", Toolbox.ConvertDicToKeyValueStringWithEscape(parameters),
                TribeProfile_CallBack, Request.RequestType.POST, false);
        }
    }

    private void TribeProfile_CallBack(NetworkResult result)
    {
        if (result.response != HttpStatusCode.OK)
        {
            return;
        }
        TribeData tribeData = new TribeData();
        tribeData.Read(new TCompactProtocol(new TMemoryBuffer(result.data)));
        _tribeNames[(int)tribeData.Id] = tribeData.Name;
    }

    private void Tribe_DataChangedHandler(Tribe sender)
    {
        if (_player.hasTribe())
        {
            GetCurrentCoop();
        }
        else
        {
            coop.ResetData();
            CoopDataUpdated();
        }
    }

    /// <summary>
    /// 200: the choice is the server's now, so the coop is fetched again; 409: another tribe took the
    /// ship first; 406: the tribe may not choose (no coop running, or it has its ship).
    /// </summary>
    private void CoopShipChooseController_OnShipChooseHandler(NetworkResult result)
    {
        if (result.response == HttpStatusCode.Conflict)
        {
            LogManager.instance.Alert("coop_ship_already_chosen", LogManager.Type.info, GUIUtils.GetColor(GUIUtils.Colors.availabledWhite), LogManager.AlertPosition.middle);
        }
        else if (result.response == HttpStatusCode.NotAcceptable)
        {
            LogManager.instance.Alert("coop_ship_choose_not_allowed", LogManager.Type.info, GUIUtils.GetColor(GUIUtils.Colors.availabledWhite), LogManager.AlertPosition.middle);
        }
        GetCurrentCoop();
    }

    /// <summary>
    /// A tribe chose a proposal. The coop's copy of it changes hands; when it is the player's tribe,
    /// the chosen ship becomes the coop ship and sails in.
    /// </summary>
    private void CoopDataChatController_NewChosenShipProposalReceivedHandler(CoopDataChatController sender, ChatEvent.CoopDataArgs args)
    {
        CoopShipProposal chosen = args.coopNotification.NewChosenShipProposal;
        if (chosen != null && coop.data.ShipProposals != null)
        {
            int index = coop.data.ShipProposals.FindIndex(x => x.Id == chosen.Id);
            if (index >= 0)
            {
                coop.data.ShipProposals[index] = chosen;
            }
        }

        bool mine = chosen != null && _player.hasTribe() && chosen.AssignedToTribeId == _player.tribe.tribeData.Id;
        if (mine && args.coopNotification.NewChosenShipData != null)
        {
            Harbor harbor = _sceneManager.mapElements.Get<Harbor>(MapElement.Type.harbor);
            harbor.coopShip.dataReader.PortsUpdate(new PortData { BaseData = harbor.buildingData, CoopShipData = args.coopNotification.NewChosenShipData });
            if (OnNewShipChoosed != null)
            {
                OnNewShipChoosed();
            }
            if (OnCoopElementAnimationState != null)
            {
                OnCoopElementAnimationState(ShipElement.AnimationState.arriving);
            }
        }

        if (OnCoopDataUpdated != null)
        {
            OnCoopDataUpdated();
        }
    }

    /// <summary>
    /// A proposal is accomplished. The player's tribe's ship sails off; the scores are the server's,
    /// so the coop is fetched again.
    /// </summary>
    private void CoopDataChatController_AccomplishedShipProposalReceivedHandler(CoopDataChatController sender, ChatEvent.CoopDataArgs args)
    {
        CoopShipProposal accomplished = args.coopNotification.AccomplishedShipProposal;
        if (_player.hasTribe() && accomplished.AssignedToTribeId == _player.tribe.tribeData.Id)
        {
            Harbor harbor = _sceneManager.mapElements.Get<Harbor>(MapElement.Type.harbor);
            harbor.coopShip.dataReader.PortsUpdate(new PortData { BaseData = harbor.buildingData });
            if (OnCoopElementAnimationState != null)
            {
                OnCoopElementAnimationState(ShipElement.AnimationState.leaving);
            }
        }
        GetCurrentCoop();
    }

    private void CoopDataChatController_CoopRewardDataReceivedHandler(CoopDataChatController sender, ChatEvent.CoopDataArgs args)
    {
        coop.data.CoopReward = args.coopNotification.CoopReward;
        CoopDataUpdated();
    }

    private void OnDestroy()
    {
        CoopShipChooseController.OnShipChoose -= CoopShipChooseController_OnShipChooseHandler;
    }
}
