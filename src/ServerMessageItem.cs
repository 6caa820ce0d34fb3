using System.Collections.Generic;
using Thrift;
using UnityEngine.UI;

/// <summary>
/// Shows one server message, its sender, text and icon, and gives the parameters its buttons act on.
/// </summary>
public class ServerMessageItem : NorletraObject
{
    public TextLocalization senderText;
    public TextLocalization bodyText;
    public Image icon;

    private InboxMessage _message;

    public ServerMessageManager.MessageType messageType
    {
        get { return (ServerMessageManager.MessageType)_message.Type; }
    }

    public void SetData(InboxMessage message)
    {
        _message = message;
        senderText.SetText(false, message.SenderName);
        bodyText.SetText(false, message.Body);
        if (!string.IsNullOrEmpty(message.Icon))
            icon.sprite = ResourceManager.GetSprite(message.Icon, ResourceManager.AtlasName.gui);
    }

    /// <summary>
    /// The message's id and link, and the decision taken when its buttons offer one.
    /// </summary>
    public Dictionary<string, string> GenerateButtonAction(string decision)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>
        {
            { "messageId", _message.Id.ToString() },
            { "url", _message.Url ?? string.Empty }
        };
        if (decision != null)
            parameters.Add("decision", decision);
        return parameters;
    }
}
