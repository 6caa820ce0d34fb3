/*
 * Carries a port order's old and new state, plus data and a payload dictionary taken from optional
 * popup args; both stay null when no args are given.
 */
using System;
using System.Collections.Generic;

public class PortOrderStateChangeArgs : EventArgs
{
    public PortOrder.State newState;
    public PortOrder.State oldState;

    public object data;
    public Dictionary<string, object> payLoad;

    public PortOrderStateChangeArgs(PortOrder.State newState, PortOrder.State oldState, BaseConfirmPopup.BasePopupArgs args = null)
    {
        this.newState = newState;
        this.oldState = oldState;
        data = args != null ? args.data : null;
        payLoad = args != null ? args.payload : null;
    }
}
