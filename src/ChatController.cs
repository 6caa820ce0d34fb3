using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Thrift;

/// <summary>
/// A chat room on one broker topic: keeps the messages heard since it subscribed (oldest first),
/// counts those not seen yet and sends the player's own. A message that comes again with the same
/// Id (a donation card the server updates) is updated in place.
/// </summary>
public abstract class ChatController : DataChatController
{
    /// <summary>
    /// The most messages kept; older ones are dropped.
    /// </summary>
    public const int MaxMessages = 100;

    /// <summary>
    /// Raised when a message arrived or changed, or the unseen count changed.
    /// </summary>
    public event Action NotificationChanged;

    public List<ChatMessageData> chatList { get; private set; } = new List<ChatMessageData>();

    public int unseenCount { get; private set; }

    public override void OnChatMessageReceived(ChatEvent.ChatMessageEventArgs args)
    {
        if (!IsChatIdValid() || args.chatTopic != GetChatTopic() || !IsChatLine(args.chatMessage))
        {
            return;
        }
        AddMessage(args.chatMessage);
    }

    /// <summary>
    /// Whether the message is shown in the chat; control messages are not.
    /// </summary>
    protected virtual bool IsChatLine(ChatMessageData message)
    {
        return true;
    }

    protected virtual void AddMessage(ChatMessageData message)
    {
        ChatMessageData known = string.IsNullOrEmpty(message.Id) ? null : chatList.Find(x => x.Id == message.Id);
        if (known != null)
        {
            known.Player = message.Player;
            known.Message = message.Message;
            known.DonationRequest = message.DonationRequest;
        }
        else
        {
            chatList.Add(message);
            if (chatList.Count > MaxMessages)
            {
                chatList.RemoveAt(0);
            }
            unseenCount++;
        }
        DispatchNotificationChanged();
    }

    /// <summary>
    /// All messages count as seen; raises NotificationChanged only when some were unseen.
    /// </summary>
    public void MarkAllSeen()
    {
        if (unseenCount == 0)
        {
            return;
        }
        unseenCount = 0;
        DispatchNotificationChanged();
    }

    /// <summary>
    /// Sends a text line as the player; it shows when the broker brings it back. False when no
    /// room is joined.
    /// </summary>
    public async Task<bool> Send(string text)
    {
        if (!IsChatIdValid())
        {
            return false;
        }
        ChatMessageData message = new ChatMessageData();
        message.Player = new PlayerRecord((int)Player.instance.id, Player.instance.playerName);
        message.Player.Level = Player.instance.level;
        message.Message = text;
        message.Timestamp = TimeManagerCore.UtcNowTimestamp;
        message.Id = Guid.NewGuid().ToString();
        await ChatWatchdogHandler.instance.Send(GetChatTopic(), message);
        return true;
    }

    /// <summary>
    /// Leaves the room (if any) and joins the one of newChatId (0: none); the old room's messages go.
    /// </summary>
    protected async Task MoveTo(int newChatId)
    {
        if (newChatId == chatId)
        {
            return;
        }
        string oldTopic = IsChatIdValid() ? GetChatTopic() : null;
        chatId = newChatId;
        chatList.Clear();
        unseenCount = 0;
        DispatchNotificationChanged();
        if (oldTopic != null)
        {
            await ChatWatchdogHandler.instance.RequestToUnsubscribe(oldTopic);
        }
        if (IsChatIdValid())
        {
            await RequestToSubscribe();
        }
    }

    protected void DispatchNotificationChanged()
    {
        if (NotificationChanged != null)
        {
            NotificationChanged();
        }
    }
}
