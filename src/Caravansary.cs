/*
 * Builds this building's list of port lines from the script engine's "@lineParams" table, joined
 * with the server's PortData by 1-based position, and reports whether any open line has a feasible
 * order or a pending reward. Lines are added in table order until the first locked one, which is
 * added as an empty placeholder before building stops. When a level-up ends, the list is patched
 * in place. After an upgrade, the building listens to network and cargo updates until data for its
 * own id arrives, then rebuilds the lines once and stops listening.
 */
using System.Collections.Generic;
using NCalc;
using Thrift;
using UnityEngine;

public class Caravansary : Building
{
    /// <summary>
    /// After CreatePort this holds each line before the first locked one, then that locked line as
    /// a placeholder.
    /// </summary>
    public List<PortLine> lines;
    PortData portData;

    public event BuildingEvent.OrderChangeHandler OrderChange;

    /// <summary>
    /// The order argument is not used; listeners only receive this building.
    /// </summary>
    public void RequestOrdersChange(PortOrder order)
    {
        if (OrderChange != null)
        {
            OrderChange(this);
        }
    }

    /// <summary>
    /// portData must be set before CreatePort, which looks up each line's server data in it.
    /// </summary>
    public void Init(PortData data)
    {
        base.Init(data.BaseData);
        this.portData = data;

        CreatePort();

        _trainingManager.OnLevelupEnds += _trainingManager_OnLevelupEnds;
    }

    /// <summary>
    /// When a line unlocks at exactly the new level, its placeholder is swapped for a full line,
    /// and the next locked line becomes the new placeholder. Example: unlock levels 1, 3, 5 and the
    /// player reaches 3: the position 2 placeholder is replaced, and a placeholder for position 3
    /// (level 5) is appended.
    /// </summary>
    void _trainingManager_OnLevelupEnds()
    {
        Dictionary<string, Variant>.ValueCollection linesList = _scriptEngine.GetVariable("@lineParams", new ExecutionContext(typeString, this)).AsMap.Values;
        // counter follows the 1-based PortLineData.Position of each table entry.
        int counter = 1;

        bool foundCurrentLine = false;

        foreach (var line in linesList)
        {
            PortLineData lineData = portData.Lines.Find(x => x.Position == counter);
            if(line.AsMap["unlockLevel"].AsInt == _player.level)
            {
                // The placeholder is found by its unlock level, which equals the player's new
                // level here.
                PortLine foundLine = lines.Find(x => x.unlockLevel == _player.level);
                lines.Remove(foundLine);
                lines.Add(new PortLine(lineData, this, line.AsMap["arrivalTime"].AsInt, line.AsMap["unlockLevel"].AsInt, 100));
                foundCurrentLine = true;
            }
            else if (line.AsMap["unlockLevel"].AsInt > _player.level && foundCurrentLine)
            {
                lines.Add(new PortLine(new PortLineData(0, counter, null, 0), this, line.AsMap["arrivalTime"].AsInt, line.AsMap["unlockLevel"].AsInt, 0));
                break;
            }

            counter++;
        }
    }

    void CreatePort()
    {
        Dictionary<string, Variant>.ValueCollection linesList = _scriptEngine.GetVariable("@lineParams", new ExecutionContext(typeString, this)).AsMap.Values;
        // The list is rebuilt from scratch, so any earlier lines are discarded.
        lines = new List<PortLine>();

        int counter = 1;
        foreach (var line in linesList)
        {
            PortLineData lineData = portData.Lines.Find(x => x.Position == counter);

            if (line.AsMap["unlockLevel"].AsInt <= _player.level)
            {
                lines.Add(new PortLine(lineData, this, line.AsMap["arrivalTime"].AsInt, line.AsMap["unlockLevel"].AsInt, 100));
            }
            else if (line.AsMap["unlockLevel"].AsInt > _player.level)
            {
                // A locked line gets a blank PortLineData holding only its position, and 0 as its
                // last argument instead of 100.
                lines.Add(new PortLine(new PortLineData(0, counter, null, 0), this, line.AsMap["arrivalTime"].AsInt, line.AsMap["unlockLevel"].AsInt, 0));
                break;
            }

            counter++;
        }
    }

    public bool HasFeasibleOrder()
    {
        // While visiting another map, no order or reward is reported.
        if (AppController.MAP_VISIT)
        {
            return false;
        }

        for (int i = 0; i < lines.Count; i++)
        {
            // Lines that are locked, waiting, or have no orders are skipped; the first feasible
            // order ends the search.
            if (lines[i].unlockLevel > _player.level || lines[i].waiting || lines[i].orders == null)
            {
                continue;
            }
            else
            {
                foreach (PortOrder order in lines[i].orders)
                {
                    if (order != null && order.feasible)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }
    
    public bool HasReward()
    {
        if (AppController.MAP_VISIT)
        {
            return false;
        }

        for (int i = 0; i < lines.Count; i++)
        {
            if (lines[i].unlockLevel > _player.level || lines[i].waiting || lines[i].orders == null)
            {
                continue;
            }
            else
            {
                foreach (PortOrder order in lines[i].orders)
                {
                    if (order != null && order.state == PortOrder.State.hasReward)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    public override bool Select(bool holdSelect = false)
    {
        if (!base.Select(holdSelect))
        {
            return false;
        }

        // An unbuilt building (level 0) or one that is not in the normal state does not open its
        // screen.
        if (level == 0 || state != State.normal)
        {
            return false;
        }

        _navigator.Push(Navigator.ScreenType.caravansary, new ScreenArgs(this, null));
        return true;
    }

    public override bool Upgrade(int gemCount=0)
    {
        // These handlers stay attached until PortsUpdated receives data for this building's id.
        _networkManager.EventsReceived += NetworkManager_EventsReceivedHandler;
        Harbor.CargoUpdated += Harbor_CargoUpdated;

        return base.Upgrade(gemCount);
    }

    private void Harbor_CargoUpdated(object sender, CargoData e)
    {
        if (!e.Success)
        {
            return;
        }

        PortsUpdated(e.Ports);
    }

    private void NetworkManager_EventsReceivedHandler(NetworkManager sender, NetEvent.NetworkReceivedEventArgs args)
    {
        if(args.data.Ports  == null)
        {
            return;
        }

        PortsUpdated(args.data.Ports);
    }

    private void PortsUpdated(List<PortData> ports)
    {
        foreach (PortData portData in ports)
        {
            // Only the entry with this building's id is used; the others are ignored.
            if (portData.BaseData.Id != this.id)
            {
                continue;
            }

            this.portData = portData;
            this.CreatePort();
            // Both subscriptions end after the first match, so later updates do not rebuild the
            // lines.
            _networkManager.EventsReceived -= NetworkManager_EventsReceivedHandler;
            Harbor.CargoUpdated -= Harbor_CargoUpdated;
        }
    }
}
