/*
 * Shows one inbox message from the bundle's "inboxMessage" entry. A button action asks the
 * renderer for the parameters of a decision, opens their url for map-visit and announcement
 * messages, and then always closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;

public class ServerMessagePopup : BasePopup
{
    public ServerMessageItem messageRenderer;

    public Button closeButton;

    void Awake()
    {
        closeButton.onClick.AddListener(Close);
    }

    public override void Open(object data = null)
    {
        base.Open(data);

        if (bundle.ContainsKey ("inboxMessage"))
        {
            messageRenderer.SetData(bundle["inboxMessage"] as Thrift.InboxMessage);
        }
    }

    public void ButtonAction(string decision = null)
    {
        Dictionary<string, string> parameters = messageRenderer.GenerateButtonAction(decision);

        switch (messageRenderer.messageType)
        {
            case ServerMessageManager.MessageType.MESSAGE_EVENT_MAP_VISIT:
            case ServerMessageManager.MessageType.MESSAGE_ANNOUNCEMENT:
                // The url is opened only when it is non-empty. Other message types ignore the
                // parameters but still close.
                string url = parameters["url"];
                if (!string.IsNullOrEmpty(url))
                {
                    GUIUtils.OpenURL(parameters["url"]);
                }
                break;
        }

        Close();
    }

    #region Private Methods

    void Close()
    {
        _popupManager.RemoveWithAnimation(type);
    }

    #endregion
}
