using System.Threading.Tasks;
using Thrift;

/// <summary>
/// The chat of the player's tribe (topic tribe/{tribeId}): text lines and the donation cards the
/// server posts. It follows the player's Tribe, joining the room when the tribe data names one.
/// </summary>
public class TribeChatController : ChatController
{
    /// <summary>
    /// The message the server sends when the tribe changed; MQTTManager reloads the tribe on it.
    /// </summary>
    public const string TribeChangeNotification = "[TRIBE_CHANGE_NOTIFICATION]";

    private static TribeChatController _instance;

    private Tribe _tribe;

    public event TribeEvents.ShipChooseToastClickedHandler ShipChooseToastClicked;

    private TribeChatController()
    {
        chatType = ChatWatchdogHandler.SubChannelType.TribeChat;
        Subscribe();
    }

    public static TribeChatController instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new TribeChatController();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Follows this tribe from now on (a new Tribe is made on each load) and its current data.
    /// </summary>
    public void Follow(Tribe tribe)
    {
        if (_tribe != null)
        {
            _tribe.DataChanged -= Tribe_DataChangedHandler;
        }
        _tribe = tribe;
        _tribe.DataChanged += Tribe_DataChangedHandler;
        UpdateChatState();
    }

    private async void Tribe_DataChangedHandler(Tribe sender)
    {
        await UpdateChatState();
    }

    /// <summary>
    /// In the room of the tribe's id, or in none without a tribe. A tribe still loading keeps the
    /// room it is in.
    /// </summary>
    public override async Task UpdateChatState()
    {
        if (_tribe == null || _tribe.tribeDataState != Tribe.DataState.Initialized)
        {
            return;
        }
        await MoveTo(_tribe.tribeData != null ? (int)_tribe.tribeData.Id : 0);
    }

    protected override bool IsChatLine(ChatMessageData message)
    {
        return message.Message != TribeChangeNotification;
    }

    /// <summary>
    /// A card of the player's own last request also updates the request the tribe chat view
    /// shows (its donations and whether it was collected).
    /// </summary>
    protected override void AddMessage(ChatMessageData message)
    {
        DonationRequest ownRequest = DonationRequestManager.lastDoantionRequestOfCurrentPlayer;
        if (message.DonationRequest != null && ownRequest != null && message.DonationRequest.Id == ownRequest.Id)
        {
            DonationRequestManager.lastDoantionRequestOfCurrentPlayer = message.DonationRequest;
        }
        base.AddMessage(message);
    }

    /// <summary>
    /// Called by the toast that says the tribe chose a coop ship, when the player taps it.
    /// </summary>
    public void DispatchShipChooseToastClicked()
    {
        if (ShipChooseToastClicked != null)
        {
            ShipChooseToastClicked(this);
        }
    }
}
