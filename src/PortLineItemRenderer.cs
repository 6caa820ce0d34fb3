using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One caravansary line: its wagons. A wagon waiting for its load opens the port popup, whose accept
/// loads it; a wagon holding a reward gives it at a tap. The wagons are shown again when the server's
/// ports update the line.
/// </summary>
public class PortLineItemRenderer : BaseItemRenderer
{
    public ListUI ordersList;

    private PortLine _line;
    private PortOrder _order;

    void Awake()
    {
        ordersList.Change += OrdersList_ChangeHandler;
    }

    public override void SetData(object data)
    {
        OnDestroy();
        _line = (PortLine)data;
        _line.OnUpdate += Line_UpdateHandler;
        ordersList.Invalidate(false);
        ordersList.data = new ArrayList(_line.orders ?? new ArrayList());
    }

    private void Line_UpdateHandler(PortLine sender)
    {
        SetData(sender);
    }

    private void OrdersList_ChangeHandler(ListUI sender, ListEvent.ListChangeEventArgs args)
    {
        _order = (PortOrder)args.selectedItem;
        if (_order.state == PortOrder.State.hasReward)
        {
            _order.CollectReward();
        }
        else if (_order.state == PortOrder.State.loading)
        {
            Dictionary<string, object> data = new Dictionary<string, object>
            {
                { "overlayEnabled", true },
                { "order", _order },
                { "payload", new Dictionary<string, object>() }
            };
            BaseConfirmPopup popup = (BaseConfirmPopup)_popupManager.Add(PopupManager.PopupType.port, data);
            popup.OnAccept += PortConfirmPopup_AcceptHandler;
        }
    }

    private void PortConfirmPopup_AcceptHandler(BaseConfirmPopup sender, BaseConfirmPopup.BasePopupArgs args)
    {
        // Detached first so a reused popup loads only the wagon it was opened for.
        sender.OnAccept -= PortConfirmPopup_AcceptHandler;
        _order.Load(args);
    }

    public override void OnDestroy()
    {
        if (_line != null)
        {
            _line.OnUpdate -= Line_UpdateHandler;
        }
    }
}
