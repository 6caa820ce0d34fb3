/*
 * Shows a message sent by the server as a popup, but only when nothing else is on screen. Once
 * loading ends, it listens for network events. An event carrying a ServerMessage is stored and
 * passed to TryToShowPopup. If the screen is busy, it listens for screen pops, popup removals,
 * edit-mode changes and draggable removal. When one of these fires and the screen is clear, it
 * removes those listeners and retries after delayTime.
 */
using UnityEngine;
using LinqTools;
using System;
using System.Collections.Generic;
using Thrift;

public class ServerMessageManager : LoadingStateHandler
{
    public enum MessageType
    {
        MESSAGE_ERROR = 0,
        MESSAGE_ANNOUNCEMENT = 1,
        MESSAGE_EVENT_HUNTER = 2,
        MESSAGE_EVENT_ORDER = 3,
        MESSAGE_EVENT_OFFER = 4,
        MESSAGE_EVENT_OFFERCOMPLETED = 5,
        MESSAGE_EVENT_TASK = 6,
        MESSAGE_EVENT_REWARD = 7,
        MESSAGE_EVENT_INVITE_TO_TRIBE = 8,
        MESSAGE_EVENT_JOIN_REQUEST = 9,
        MESSAGE_EVENT_GIFT = 10,
        MESSAGE_EVENT_FRIEND_REQUEST = 11,
        MESSAGE_EVENT_FRIEND_ACCEPTED = 12,
        MESSAGE_EVENT_BROADCAST_GIFT = 13,
        MESSAGE_EVENT_JOIN_RESULT = 14,
        MESSAGE_EVENT_INVITE_RESULT = 15,
        MESSAGE_EVENT_MAP_VISIT = 16,
        MESSAGE_ENTER_YOUR_EMAIL = 17
    }

    InboxMessage message;
    float delayTime = 1;

    public ServerMessageManager()
    {
    }

    protected override System.Threading.Tasks.Task OnLoaderKilled()
    {
        // Subscription happens only here, after the loader is killed, so this class never sees
        // server messages in events that arrived earlier.
        _networkManager.EventsReceived += new NetEvent.NetworkReceivedEventHandler(NetworkManager_EventsReceivedHandler);
        return System.Threading.Tasks.Task.CompletedTask;
    }

    void NetworkManager_EventsReceivedHandler(NetworkManager sender, NetEvent.NetworkReceivedEventArgs args)
    {
        if (args.data.ServerMessage == null) return;

        // Only one message is held, so a second arrival replaces a message that is still waiting
        // for a clear screen, and the first is never shown.
        message = args.data.ServerMessage;

        TryToShowPopup();
    }

    void TryToShowPopup()
    {
        if (screenIsClear)
        {
            Dictionary<string, System.Object> _data = new Dictionary<string, System.Object>();
            _data["inboxMessage"] = message;

            _popupManager.Add(PopupManager.PopupType.serverMessage, _data);
        }
        else
        {
            WaitForScreenClear();
        }
    }

    void WaitForScreenClear()
    {
        // Existing listeners are detached first, so several busy arrivals before a clear screen
        // leave only one set of handlers attached.
        RemoveScreenListeners();
        _navigator.OnPop += _navigator_OnPopHandler;
        _popupManager.Removed += _popupManager_RemovedAllHandler;
		Building.OnEditModeChange += Building_OnEditModeChangeHandler;
		GUIUtils._singleDraggable.Removed += Draggable_RemovedHandler;
	}

	void Draggable_RemovedHandler(BaseProductDraggable sender)
	{
        ShowPopupAfterDelay();
    }

    void Building_OnEditModeChangeHandler(BuildingEvent.EditModeEventArgs args)
    {
        ShowPopupAfterDelay();
    }

    void _navigator_OnPopHandler(Navigator sender, ScreenEvent.Args args)
    {
        ShowPopupAfterDelay();
    }

    void _popupManager_RemovedAllHandler(PopupManager sender, PopupEvent.Args args)
    {
        ShowPopupAfterDelay();
    }

    void ShowPopupAfterDelay()
    {
        // Every screen listener ends up here. If the event still leaves something open, the
        // listeners stay attached so that a later event can try again.
        if (!screenIsClear) return;

        RemoveScreenListeners();

        // Invoke runs TryToShowPopup by name after delayTime seconds. It checks screenIsClear
        // again and re-attaches the listeners if the screen became busy during the delay.
        Invoke("TryToShowPopup", delayTime);
    }

    void RemoveScreenListeners()
    {
        _navigator.OnPop -= _navigator_OnPopHandler;
        _popupManager.Removed -= _popupManager_RemovedAllHandler;
        Building.OnEditModeChange -= Building_OnEditModeChangeHandler;
        GUIUtils._singleDraggable.Removed -= Draggable_RemovedHandler;
    }

    bool screenIsClear
    {
        get
        {
            // Any one open popup, navigator screen, active edit mode or product-drag camera lock
            // counts as busy.
            return (_popupManager.openPopups.Count < 1
                && _navigator.screens.Count < 1
                && !Building.EDIT_MODE
                && !_cameraPan.lockForProductDrag);
        }
    }
}
