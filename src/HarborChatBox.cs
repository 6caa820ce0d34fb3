/*
 * Harbor-specific chat box. Its owner is the harbor chat controller singleton whatever is
 * assigned. Open subscribes to notifications, fills the recycler view from ChatList and scrolls to
 * the bottom. Close undoes the subscriptions, clears the view and hides the object.
 */
using Norletra;
using UnityEngine.UI;
using UnityEngine.Events;
using MQTTnet;

public class HarborChatBox : ChatBox
{        
    public override ChatController owner
    {
        get
        {
            return HarborChatController.instance;
        }
        // Assignments are ignored, so owner stays HarborChatController.instance.
        set
        {
            
        }
    }


    #region public methods
    public override void Open(object data = null)
    {
        owner.NotificationChanged += Owner_NotificationChangedHandler;
        RefreshChatMessageList();
        if(goDownButton != null)
        {
            goDownButton.onClick.AddListener(GoDownButtonHarbor_OnClick);
        }
    }

    private void GoDownButtonHarbor_OnClick()
    {
        ScrollDown();
        recyclerViewVertical.ShowNewMessageBadge(false);
    }



    public override void Close()
    {
        owner.NotificationChanged -= Owner_NotificationChangedHandler;
        // Clearing the data makes the next Open refill from ChatList instead of appending to stale
        // cells.
        recyclerViewVertical.ClearData();
        gameObject.SetActive(false);
        if (goDownButton != null)
        {
            goDownButton.onClick.RemoveListener(GoDownButtonHarbor_OnClick);
        }
    }

    protected override void RefreshChatMessageList()
    {
        // With no list, the view is left as it is.
        if (ChatList == null)
        {
            return;
        }

        recyclerViewVertical.AddDataToSource(ChatList);
        recyclerViewVertical.RefillCellsFromEnd();
        recyclerViewVertical.ScrollPaddingBottom(chatBottomPadding);
        recyclerViewVertical.ShowNewMessageBadge(false);
    }

    public override void ScrollDown()
    {
        if (recyclerViewVertical != null && recyclerViewVertical.dataSource.dataset != null && recyclerViewVertical.dataSource.dataset.Length > 0)
        {
            // The view scrolls to the last index. For example, five messages scroll to cell 4.
            recyclerViewVertical.ScrollToCell(recyclerViewVertical.dataSource.dataset.Length - 1, getScrollSpeed());
        }
    }

    public override void UpdateLastMessageSeen()
    {

    }

    private void OnDestroy()
    {
        dataloadFlag = false;
        // This repeats Close's unsubscription in case the object is destroyed without being
        // closed. Removing a handler that isn't attached is harmless.
        owner.NotificationChanged -= Owner_NotificationChangedHandler;
    }

    public void OnUserGeneralNotificationReceived(MqttApplicationMessage args)
    {

    }
    #endregion
}
