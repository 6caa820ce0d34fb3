using Thrift;
using UnityEngine;

/// <summary>
/// The tribe's chat box (owner: TribeChatController). On a donation card a member donates one item
/// of the product asked for, and the card's owner collects what came; each is then announced
/// through OnDonationEvent.
/// </summary>
public class TribeChatBox : ChatBox
{
    public static event ChatEvent.DonationEventHandler OnDonationEvent;

    public override ChatController owner
    {
        get
        {
            return TribeChatController.instance;
        }
        set
        {
        }
    }

    /// <summary>
    /// Whether the card of the player's last request is among the messages of the list.
    /// </summary>
    public bool ChatListContainsADonationRequest()
    {
        return IndexOfOwnDonationRequest() >= 0;
    }

    /// <summary>
    /// Scrolls the list to the card of the player's last request.
    /// </summary>
    public void GoToDonationRequest()
    {
        int index = IndexOfOwnDonationRequest();
        if (index >= 0)
        {
            recyclerViewVertical.ScrollToCell(index, getScrollSpeed());
        }
    }

    private int IndexOfOwnDonationRequest()
    {
        DonationRequest request = DonationRequestManager.lastDoantionRequestOfCurrentPlayer;
        if (request == null)
        {
            return -1;
        }
        object[] messages = recyclerViewVertical.dataSource.dataset;
        for (int i = 0; i < messages.Length; i++)
        {
            ChatMessageData message = (ChatMessageData)messages[i];
            if (message.DonationRequest != null && message.DonationRequest.Id == request.Id)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Gives one item of the card's product, when the player has one (the script's tribe check
    /// OnDonate); the item leaves the storage when the server took the donation.
    /// </summary>
    internal override async void OnDonateClicked(ChatMessageData message)
    {
        ExecutionContext check = new ExecutionContext("tribe", null, "OnDonate");
        check.Arguments["product"] = new Variant(new Product(message.DonationRequest.Product).name);
        check.Arguments["count"] = new Variant(1);
        if (!_scriptEngine.FireCheck(check))
        {
            LogManager.instance.Alert("donation_not_enough_product", LogManager.Type.info, GUIUtils.GetColor(GUIUtils.Colors.unavailbledOrange));
            return;
        }
        if (await DonationRequestManager.SendDonation(message))
        {
            _player.UpdateResourceGUI();
            DispatchDonationEvent(message, DonationRequestManager.RequestEventType.donate);
        }
        else
        {
            LogManager.instance.Alert("donation_not_successful", LogManager.Type.info, GUIUtils.GetColor(GUIUtils.Colors.unavailbledOrange));
        }
    }

    /// <summary>
    /// Collects the card's items into storage; DonationRequestManager tells of a failure.
    /// </summary>
    internal override async void OnCollectClicked(ChatMessageData message, Vector3 position)
    {
        await DonationRequestManager.TryToCollectDonation(message, position);
        // Only a collect the server took replaces the last request with the collected one.
        DonationRequest collected = DonationRequestManager.lastDoantionRequestOfCurrentPlayer;
        if (collected != null && collected.Id == message.DonationRequest.Id && collected.IsCollected)
        {
            DispatchDonationEvent(message, DonationRequestManager.RequestEventType.collect);
        }
    }

    private static void DispatchDonationEvent(ChatMessageData message, DonationRequestManager.RequestEventType type)
    {
        if (OnDonationEvent != null)
        {
            OnDonationEvent(new ChatEvent.DonationEventArgs(message, type));
        }
    }
}
