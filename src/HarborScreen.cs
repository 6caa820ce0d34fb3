using System.Collections;
using Thrift;

/// <summary>
/// The ship screen of the harbor: the order lines of the ship that is coming or docked, each loaded
/// slot by slot, the products the ship still wants, and the time left to its arrival or deadline.
/// Pushed as harbor it shows the harbor's trade ship, pushed as coopship the tribe's coop ship.
/// While open it pulls the ports again every @modalOpenRefereshTimer seconds, unless loads are on
/// their way; it closes when the ship is gone.
/// </summary>
public class HarborScreen : ShipScreen
{
    public TextLocalization timeText;

    /// <summary>
    /// The chat of the harbor's ship; the coop ship's screen has none.
    /// </summary>
    public HarborChatBox chatBox;

    private long _shownShipId;

    public override void Open(ScreenArgs args = null)
    {
        base.Open(args);
        inProgressData = 0;
        SetListeners(true);
        SetAppearance(ship.state);
        CancelInvoke("SendRefereshRequestEvent");
        InvokeRepeating("SendRefereshRequestEvent", refereshTimer, refereshTimer);
        if (chatBox != null)
        {
            chatBox.gameObject.SetActive(true);
            chatBox.Open();
        }
    }

    public override void Closed()
    {
        FinishCargoLoad();
        if (chatBox != null)
        {
            chatBox.Close();
        }
        base.Closed();
    }

    /// <summary>
    /// Lines and products for a ship that is coming or docked; any other state leaves nothing to load,
    /// so the screen closes.
    /// </summary>
    protected override void SetAppearance(Ship.State state)
    {
        if (state != Ship.State.haveShipLoading && state != Ship.State.enrolledShipComing)
        {
            FinishCargoLoad();
            if (_navigator.GetLastScreenType() == type)
            {
                _navigator.Pop();
            }
            return;
        }

        HarborShipData shipData = ship.shipData;
        _shownShipId = shipData.Id;
        linesListUI.Invalidate(false);
        linesListUI.data = new ArrayList(shipData.ShipOrderLines);
        SetProducts();
        timeText.SetText(false, Toolbox.ConvertToTimeFormat(state == Ship.State.enrolledShipComing ? ship.remainingTimeToArrival : ship.remainingTimeToDeadLine));
    }

    /// <summary>
    /// What each line still wants: its product, times the slots left to load.
    /// </summary>
    private void SetProducts()
    {
        ArrayList products = new ArrayList();
        foreach (ShipOrderLine line in ship.shipData.ShipOrderLines)
        {
            if (line.AvailableSlots > 0)
            {
                products.Add(new Requirement(line.ProductType, line.ProductCount * line.AvailableSlots));
            }
        }
        productList.Invalidate(false);
        productList.data = products;
    }

    protected override void SetListeners(bool add)
    {
        if (add == listenersSet)
        {
            return;
        }
        listenersSet = add;
        if (add)
        {
            ship.Update += Ship_UpdateHandler;
            ship.TimeChange += Ship_TimeChangeHandler;
            ship.ShipStateChange += Ship_StateChangeHandler;
        }
        else
        {
            ship.Update -= Ship_UpdateHandler;
            ship.TimeChange -= Ship_TimeChangeHandler;
            ship.ShipStateChange -= Ship_StateChangeHandler;
        }
    }

    /// <summary>
    /// The load slots refresh themselves; the screen shows a new ship's lines, or else the products
    /// left.
    /// </summary>
    protected override void Ship_UpdateHandler(Ship sender)
    {
        if (sender.shipData == null || sender.shipData.Id != _shownShipId)
        {
            SetAppearance(sender.state);
        }
        else
        {
            SetProducts();
        }
    }

    private void Ship_StateChangeHandler(Ship sender, ShipEvents.ShipStateChangeArgs args)
    {
        SetAppearance(args.newState);
    }

    /// <summary>
    /// The zero tick comes after the first tick of the next countdown, so it is not shown.
    /// </summary>
    protected override void Ship_TimeChangeHandler(Ship sender, ShipEvents.ShipTimeChangeArgs args)
    {
        if (args.countdownRemaining > 0)
        {
            timeText.SetText(false, Toolbox.ConvertToTimeFormat(args.countdownRemaining));
        }
    }

    /// <summary>
    /// A pull while loads are on their way could bring slots the server has not counted yet.
    /// </summary>
    protected override void SendRefereshRequestEvent()
    {
        if (inProgressData > 0)
        {
            return;
        }
        inProgressData += 1;
        Harbor.Pull(DefaultRefereshCallback);
    }

    private Ship ship
    {
        get { return type == Navigator.ScreenType.coopship ? (Ship)harbor.coopShip : harbor.harborShip; }
    }
}
