using System.Linq;
using Thrift;

/// <summary>
/// A ship of the harbor (the harbor's own trade ship or the tribe's coop ship): keeps the port data
/// through its reader, works out the ship's state from the ship data and the clock, and counts down
/// to the next arrival, deadline or enrollment, telling listeners of each change.
/// </summary>
public abstract class Ship : NorletraObject
{
    /// <summary>
    /// The ship's stage: no ship (enrollment open, or waiting for it), enrolled and on its way,
    /// docked for loading, gone past its deadline, or cancelled.
    /// </summary>
    public enum State
    {
        noShipCanEnroll,
        noShipWaiting,
        enrolledShipComing,
        haveShipLoading,
        shipDeadlinePassed,
        shipIsCanceled
    }

    public event ShipEvents.StateChangeHandler ShipStateChange;
    public event ShipEvents.TimeChangeHandler TimeChange;
    public event ShipEvents.UpdateHandler Update;

    /// <summary>
    /// Seconds left of the running countdown, as last ticked.
    /// </summary>
    public int countdown_remaining;

    public State state { get; protected set; }

    public State oldState { get; protected set; }

    /// <summary>
    /// The harbor this ship belongs to; set by the harbor before Init.
    /// </summary>
    public Harbor harbor { get; set; }

    /// <summary>
    /// Set by the subclass before base.Init, since the kind of reader decides which ports it takes.
    /// </summary>
    public PortDataReader dataReader { get; set; }

    /// <summary>
    /// The port as the reader last took it.
    /// </summary>
    public PortData data
    {
        get { return dataReader.data; }
    }

    /// <summary>
    /// This ship's part of the port: the harbor ship or the coop ship data.
    /// </summary>
    public abstract HarborShipData shipData { get; set; }

    public int remainingTimeToArrival
    {
        get { return shipData.ArrivalTime - TimeManagerCore.UtcNowTimestamp; }
    }

    public int remainingTimeToDeadLine
    {
        get { return shipData.Deadline - TimeManagerCore.UtcNowTimestamp; }
    }

    /// <summary>
    /// True when every order line of the ship has no slot left to load.
    /// </summary>
    public bool isFullyDelivered
    {
        get { return shipData != null && shipData.ShipOrderLines.All(x => x.AvailableSlots <= 0); }
    }

    public virtual void Init(PortData data)
    {
        dataReader.Update += DataReader_UpdateHandler;
        RefreshData();
    }

    /// <summary>
    /// The state the ship data gives at this moment.
    /// </summary>
    public State GetCurrentState()
    {
        int now = TimeManagerCore.UtcNowTimestamp;
        if (shipData == null)
        {
            return (data != null && data.NextHarborEnrollAt > now) ? State.noShipWaiting : State.noShipCanEnroll;
        }
        if (shipData.IsCancelled)
        {
            return State.shipIsCanceled;
        }
        if (shipData.ArrivalTime > now)
        {
            return State.enrolledShipComing;
        }
        if (shipData.Deadline > now)
        {
            return State.haveShipLoading;
        }
        return State.shipDeadlinePassed;
    }

    /// <summary>
    /// Takes the state from the data again and restarts the countdown to the ship's next moment:
    /// its arrival while coming, its deadline while loading. A changed state is told to
    /// ShipStateChange.
    /// </summary>
    public virtual void RefreshData()
    {
        oldState = state;
        state = GetCurrentState();

        if (state == State.enrolledShipComing)
        {
            StartCountdown(shipData.ArrivalTime, HarborShip_CountdownCallback, true, TimeManagerCore.UtcNowTimestamp);
        }
        else if (state == State.haveShipLoading)
        {
            StartCountdown(shipData.Deadline, HarborShip_CountdownCallback, true, TimeManagerCore.UtcNowTimestamp);
        }
        else
        {
            StopCountdown();
        }

        if (oldState != state && ShipStateChange != null)
        {
            ShipStateChange(this, new ShipEvents.ShipStateChangeArgs(state, oldState));
        }
    }

    /// <summary>
    /// Each tick goes to TimeChange with the state it belongs to. At zero the moment has come, so
    /// the state is worked out again and the last tick carries the new state (a ship that was coming
    /// is now loading). When the clock has not quite reached the moment, the refresh starts a new
    /// countdown and the zero is not told; a wait with no ship has nothing to move and is not told
    /// either.
    /// </summary>
    protected void HarborShip_CountdownCallback(int remaining, int elapsed, int total)
    {
        countdown_remaining = remaining;
        if (remaining <= 0)
        {
            StopCountdown();
            RefreshData();
            if (state == oldState || shipData == null)
            {
                return;
            }
        }
        if (TimeChange != null)
        {
            TimeChange(this, new ShipEvents.ShipTimeChangeArgs(remaining, elapsed, total, state));
        }
    }

    private void DataReader_UpdateHandler(PortDataReader sender)
    {
        RefreshData();
        if (Update != null)
        {
            Update(this);
        }
    }
}
