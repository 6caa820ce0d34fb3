using System;
using System.Collections.Generic;
using System.Net;
using Thrift;
using Thrift.Protocol;
using Thrift.Transport;
using UnityEngine;

/// <summary>
/// The harbor building. It carries the harbor's trade ship and the tribe's coop ship, asks the
/// server for the player's ports again (the harbor pull) and enrolls the harbor for a new ship;
/// every such answer goes to CargoUpdated, where the ships, the caravansary and its lines take their
/// part.
/// </summary>
public class Harbor : Building
{
    /// <summary>
    /// Raised with the server's answer to a pull or an enrollment; listeners skip it unless Success.
    /// </summary>
    public static event EventHandler<CargoData> CargoUpdated;

    public HarborShip harborShip { get; private set; }

    public CoopShip coopShip { get; private set; }

    /// <summary>
    /// Both ships start from the loaded ports: the harbor's own port, and the port carrying the
    /// tribe's coop ship; a ship without one starts from a port that holds only this building.
    /// </summary>
    public override void Init(BuildingData buildingData)
    {
        base.Init(buildingData);
        if (harborShip != null)
        {
            return;
        }

        List<PortData> ports = _player.loadedData.Ports ?? new List<PortData>();
        harborShip = gameObject.AddComponent<HarborShip>();
        harborShip.harbor = this;
        harborShip.Init(ports.Find(x => x.BaseData.Id == id && x.CoopShipData == null) ?? new PortData { BaseData = buildingData });

        coopShip = gameObject.AddComponent<CoopShip>();
        coopShip.harbor = this;
        coopShip.Init(ports.Find(x => x.CoopShipData != null) ?? new PortData { BaseData = buildingData });
    }

    /// <summary>
    /// A docked or coming ship opens the harbor screen; otherwise the harbor popup offers to enroll,
    /// shows the wait, or the passed deadline or cancellation.
    /// </summary>
    public override bool Select(bool holdSelect = false)
    {
        if (!base.Select(holdSelect) || holdSelect)
        {
            return false;
        }
        if (level == 0 || state != State.normal)
        {
            return false;
        }

        harborShip.RefreshData();
        if (harborShip.state == Ship.State.haveShipLoading || harborShip.state == Ship.State.enrolledShipComing)
        {
            _navigator.Push(Navigator.ScreenType.harbor, new ScreenArgs(this, null));
        }
        else
        {
            Dictionary<string, object> param = new Dictionary<string, object>
            {
                { "overlayEnabled", true },
                { "payload", new Dictionary<string, object> { { "harbor", this } } }
            };
            _popupManager.Add(PopupManager.PopupType.harbor, param);
        }
        return true;
    }

    /// <summary>
    /// POST harbor/pull (empty form; the session names the player): the player's ports.
    /// </summary>
    public static void Pull(Action callback = null)
    {
        Send("harbor/pull", new Dictionary<string, string>(), callback);
    }

    /// <summary>
    /// POST harbor/enroll (buildingId): asks for a new ship once the enrollment time has come.
    /// </summary>
    public static void Enroll(int buildingId)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>
        {
            { "buildingId", buildingId.ToString() }
        };
        Send("harbor/enroll", parameters, null);
    }

    /// <summary>
    /// POST harbor/skipDelayAndEnroll (buildingId, gems, cgem): enrolls before the time has come.
    /// The gems were already taken by the gem popup; cgem is the balance left, for the server's
    /// check.
    /// </summary>
    public static void SkipDelayAndEnroll(int buildingId, int gems, int cgem)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>
        {
            { "buildingId", buildingId.ToString() },
            { "gems", gems.ToString() },
            { "cgem", cgem.ToString() }
        };
        Send("harbor/skipDelayAndEnroll", parameters, null);
    }

    private static void Send(string path, Dictionary<string, string> parameters, Action callback)
    {
        SendRequestWrapper.Send(AppController.instance.baseURL + path, Toolbox.ConvertDicToKeyValueString(parameters),
            result => Cargo_Callback(path, result, callback), Request.RequestType.POST);
    }

    /// <summary>
    /// Any answer with a body is read as CargoData; a refusal reads as one without Success.
    /// </summary>
    private static void Cargo_Callback(string path, NetworkResult result, Action callback)
    {
        CargoData cargo = new CargoData();
        if (result.data != null && result.data.Length > 0)
        {
            cargo.Read(new TCompactProtocol(new TMemoryBuffer(result.data)));
        }
        if (result.response != HttpStatusCode.OK)
        {
            Debug.LogWarning(path + " answered " + result.response);
        }

        if (CargoUpdated != null)
        {
            CargoUpdated(null, cargo);
        }
        if (callback != null)
        {
            callback();
        }
    }
}
