/// <summary>
/// The chat of the players of the ship at the harbor (topic harbor/{harborShipId}). It follows the
/// harbor's ship: a new ship is a new room, no ship no room. One controller serves one map; a
/// rebuilt map gets a new one.
/// </summary>
public class HarborChatController : ChatController
{
    private static HarborChatController _instance;

    private readonly SceneManager _map;
    private HarborChatConnector _connector;

    private HarborChatController()
    {
        _map = SceneManager.instance;
        chatType = ChatWatchdogHandler.SubChannelType.HarborChat;
        Subscribe();
        AddListeners();
    }

    public static HarborChatController instance
    {
        get
        {
            if (_instance == null || _instance._map != SceneManager.instance)
            {
                if (_instance != null)
                {
                    // The old map's controller goes quiet; the topic stays subscribed for the new
                    // one, which joins the same room when the ship is the same.
                    _instance.chatId = 0;
                }
                _instance = new HarborChatController();
            }
            return _instance;
        }
    }

    /// <summary>
    /// The connector reports ships of a harbor built from now on; a harbor already on the map is
    /// followed here.
    /// </summary>
    public override void AddListeners()
    {
        _connector = new HarborChatConnector();
        _connector.NewHarborShipDetected += HarborChatConnector_NewHarborShipDetectedHandler;
        _connector.HarborShipNoLongerExisted += HarborChatConnector_HarborShipNoLongerExistedHandler;
        if (harbor != null && harbor.harborShip != null)
        {
            harbor.harborShip.Update += HarborShip_UpdateHandler;
            HarborShip_UpdateHandler(harbor.harborShip);
        }
    }

    private async void HarborChatConnector_NewHarborShipDetectedHandler(HarborChatConnector sender, ShipEvents.HarborShipDetectorArgs args)
    {
        await MoveTo(args.shipId);
    }

    private async void HarborChatConnector_HarborShipNoLongerExistedHandler(HarborChatConnector sender, ShipEvents.HarborShipDetectorArgs args)
    {
        await MoveTo(0);
    }

    private async void HarborShip_UpdateHandler(Ship sender)
    {
        await MoveTo(sender.shipData != null ? (int)sender.shipData.Id : 0);
    }

    private Harbor harbor
    {
        get
        {
            return _map.mapElements.Get<Harbor>(MapElement.Type.harbor);
        }
    }
}
