using System;
using System.Collections.Generic;
using Thrift;

/// <summary>
/// A customer's order, as the server sent it: the products asked for, and the money and xp (and
/// any reward) paid for them. An order is ready to be delivered, or waits for its finish time
/// before it is; delivering fills it and refusing deletes it, and the server's next order for the
/// same index then takes its place.
/// </summary>
public class Order
{
    public enum OrderDeliveryState
    {
        /// <summary>
        /// Placed and not delivered: the customer shows it and the order screen takes it.
        /// </summary>
        ready,
        /// <summary>
        /// Not yet due: the customer shows a timer until the finish time.
        /// </summary>
        waiting,
        /// <summary>
        /// Delivered; the customer leaves.
        /// </summary>
        filled,
        /// <summary>
        /// Refused by the player; the customer waits for the next order.
        /// </summary>
        deleted,
        ordered = ready,
        NOT_DELIVERED = ready
    }

    public event Action<Order, OrderStateChangeArgs> StateChange;

    /// <summary>
    /// Each second while waiting, with the seconds left, gone and in all.
    /// </summary>
    public event Action<Order, OrderTimeChangeArgs> TimeChange;

    private OrderData _data;
    private int _receivedAt;
    private bool _counting;

    public Order(OrderData data)
    {
        Set(data);
    }

    public long id
    {
        get { return _data.Id; }
    }

    /// <summary>
    /// The order's place among the player's orders.
    /// </summary>
    public int index
    {
        get { return _data.Index; }
    }

    public int money
    {
        get { return _data.Money; }
    }

    public int xp
    {
        get { return _data.Xp; }
    }

    public Requirements requirements { get; private set; }

    public OrderDeliveryState orderDeliveryState { get; private set; }

    /// <summary>
    /// True while the player holds everything the order asks for.
    /// </summary>
    public bool feasible
    {
        get { return requirements.enough; }
    }

    public int remainingTime
    {
        get { return _data.FinishTime - TimeManagerCore.UtcNowTimestamp; }
    }

    /// <summary>
    /// Takes the new data of this order's index from the server; listeners hear of it even when
    /// the state stays the same, as the products may have changed.
    /// </summary>
    public void Update(OrderData data)
    {
        OrderDeliveryState oldState = orderDeliveryState;
        StopCounting();
        Set(data);
        if (StateChange != null)
        {
            StateChange(this, new OrderStateChangeArgs(orderDeliveryState, oldState));
        }
    }

    /// <summary>
    /// True when the data is what this order already holds.
    /// </summary>
    public bool Equals(OrderData data)
    {
        return data != null && data.Id == _data.Id && data.Index == _data.Index && data.Money == _data.Money
            && data.Xp == _data.Xp && data.FinishTime == _data.FinishTime && data.Accomplished == _data.Accomplished
            && SameCounts(data.Requirements, _data.Requirements) && SameCounts(data.Reward, _data.Reward);
    }

    /// <summary>
    /// Hands the products over from the player's warehouse for the order's money, xp and reward,
    /// and tells the server. False, with nothing changed, when the player lacks any of them. When
    /// missing products were bought with gems first, args.data holds the gems.
    /// </summary>
    public bool Deliver(BaseConfirmPopup.BasePopupArgs args = null)
    {
        if (!feasible)
        {
            return false;
        }

        Player player = Player.instance;
        foreach (Requirement requirement in requirements)
        {
            player.RemoveResource(requirement);
        }
        player.money += money;
        player.xp += xp;
        if (_data.Reward != null)
        {
            foreach (Requirement reward in new Requirements(_data.Reward))
            {
                player.AddResource(reward);
            }
        }

        var parameters = new Dictionary<string, string>();
        parameters.Add("orderId", id.ToString());
        parameters.Add("index", index.ToString());
        // Gems bought what was missing, unless a rewarded video paid for it.
        Factory2.AddGemParameters(parameters, args);
        NetworkManager.instance.AddEvent("OnOrderDeliver", parameters);

        SetState(OrderDeliveryState.filled, args);
        return true;
    }

    /// <summary>
    /// Refuses the order and tells the server, which answers with the next order for this index.
    /// </summary>
    public void Delete(BaseConfirmPopup.BasePopupArgs args = null)
    {
        var parameters = new Dictionary<string, string>();
        parameters.Add("orderId", id.ToString());
        parameters.Add("index", index.ToString());
        NetworkManager.instance.AddEvent("OnOrderDelete", parameters);

        SetState(OrderDeliveryState.deleted, args);
    }

    /// <summary>
    /// Stops the order's clock and lets go of its listeners; the order is no longer used.
    /// </summary>
    public void Destroy()
    {
        StopCounting();
        StateChange = null;
        TimeChange = null;
    }

    private void Set(OrderData data)
    {
        _data = data;
        _receivedAt = TimeManagerCore.UtcNowTimestamp;
        requirements = new Requirements(data.Requirements);
        if (data.Accomplished)
        {
            orderDeliveryState = OrderDeliveryState.filled;
        }
        else if (remainingTime > 0)
        {
            orderDeliveryState = OrderDeliveryState.waiting;
            TimeManager.instance.SecondPulse += TimeManager_SecondPulseHandler;
            _counting = true;
        }
        else
        {
            orderDeliveryState = OrderDeliveryState.ready;
        }
    }

    private void SetState(OrderDeliveryState state, BaseConfirmPopup.BasePopupArgs args = null)
    {
        OrderDeliveryState oldState = orderDeliveryState;
        orderDeliveryState = state;
        if (StateChange != null)
        {
            StateChange(this, new OrderStateChangeArgs(state, oldState, args));
        }
    }

    private void TimeManager_SecondPulseHandler(TimeManager sender, Events.TimeChangeEventArgs args)
    {
        if (args.utcNow >= _data.FinishTime)
        {
            StopCounting();
            SetState(OrderDeliveryState.ready);
            return;
        }
        if (TimeChange != null)
        {
            TimeChange(this, new OrderTimeChangeArgs(_data.FinishTime - args.utcNow, args.utcNow - _receivedAt, _data.FinishTime - _receivedAt));
        }
    }

    private void StopCounting()
    {
        if (_counting)
        {
            TimeManager.instance.SecondPulse -= TimeManager_SecondPulseHandler;
            _counting = false;
        }
    }

    private static bool SameCounts(Dictionary<int, int> a, Dictionary<int, int> b)
    {
        if (a == null || b == null)
        {
            return a == b;
        }
        if (a.Count != b.Count)
        {
            return false;
        }
        foreach (KeyValuePair<int, int> pair in a)
        {
            int count;
            if (!b.TryGetValue(pair.Key, out count) || count != pair.Value)
            {
                return false;
            }
        }
        return true;
    }
}
