/*
 * Shows a title, a message and a list of button labels, and reports the picked entry through the
 * accept event. Open fills the texts and the list from the bundle and subscribes to list changes.
 * Closed unsubscribes and fires the cancel event.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConfirmListPopup : BaseConfirmPopup {
    public TextLocalization titleText;
    public TextLocalization messageText;
    public ListUI list;
    private List<string> buttons;
    protected string titleString = string.Empty;
    protected string messageString = string.Empty;
    protected object messageArgs;
    public bool closedWhenAccept = true;

    public override void Open(object data = null) {
        base.Open(data);
        if (bundle.ContainsKey("title")) {
            titleString = bundle["title"] as string;
        }
        if (bundle.ContainsKey("message")) {
            messageString = bundle["message"] as string;
        }
        if (bundle.ContainsKey("messageArgs")) {
            // Any value that is not an object array leaves messageArgs null.
            messageArgs = bundle["messageArgs"] as object[];
        }

        
        titleText.SetText(true, titleString);
        messageText.SetText(true, messageString,messageArgs);
        if (bundle.ContainsKey("buttons")) {
            buttons = (List<string>) bundle["buttons"];
            list.Invalidate();
            list.data = new System.Collections.ArrayList(buttons);
            list.Change += List_ChangedHandler;
        }
    }

    public override void Closed() {
        base.Closed();
        list.Change -= List_ChangedHandler;
        CallCancelEvent();
    }
    /// <summary>
    /// Stores the selected index and item in payload, creating it if needed, before the accept
    /// event fires with null data, so listeners read the choice from payload.
    /// </summary>
    void List_ChangedHandler(ListUI sender, ListEvent.ListChangeEventArgs args) {
        if (payload == null) {
            payload = new Dictionary<string, object>();
        }
        payload["selectedIndex"] = args.selectedIndex;
        payload["selectedItem"] = args.selectedItem;
        if (closedWhenAccept) {
            _popupManager.RemoveWithAnimation(PopupManager.PopupType.confirmList);
        }
        CallAcceptEvent(null);
    }
}
