/*
 * Declares two top-level args classes for order events: delivery-state changes, with an optional
 * data payload taken from popup args, and order timer updates.
 */
using System;

public class OrderStateChangeArgs : EventArgs
{
    public Order.OrderDeliveryState newState;
    public Order.OrderDeliveryState oldState;

    public object data;

    public OrderStateChangeArgs(Order.OrderDeliveryState newState, Order.OrderDeliveryState oldState, BaseConfirmPopup.BasePopupArgs args = null)
    {
        this.newState = newState;
        this.oldState = oldState;
        // Null popup args leave data null; only the popup's data field is kept, not the args
        // object.
        data = args != null ? args.data : null;
    }
}

public class OrderTimeChangeArgs : EventArgs
{
    public int elapsed, remaining, totalTime;

    /// <summary>
    /// The parameters run remaining, elapsed, totalTime, unlike the order of the field declaration.
    /// </summary>
    public OrderTimeChangeArgs(int remaining, int elapsed, int totalTime)
    {
        this.remaining = remaining;
        this.elapsed = elapsed;
        this.totalTime = totalTime;
    }
}
