/*
 * Abstract base for one chat channel, identified by chatType plus chatId, where chatId 0 means no
 * channel. The topic string comes from ChatWatchdogHandler, which also subscribes and
 * unsubscribes. The connection and incoming-data callbacks do nothing here, so subclasses override
 * only the ones they need.
 */
using BuildingEvents;
using Cooperation;
using System.Threading.Tasks;
using UnityEngine;

public abstract class DataChatController : IChatWatchdogProvider
{
	public int chatId;
	public ChatWatchdogHandler.SubChannelType chatType;

	public virtual string GetChatTopic()
	{
		if(!IsChatIdValid())
		{
			// With no valid id, the handler's placeholder string is returned instead of a topic.
			return ChatWatchdogHandler.instance.notInitializedString;
		}
		return ChatWatchdogHandler.instance.GetChannelTopic(chatType, chatId.ToString());
	}

	public virtual async Task UnsubscribeFromChatTopic()
	{
		if (IsChatIdValid())
		{
			await ChatWatchdogHandler.instance.RequestToUnsubscribe(GetChatTopic());
			// Clearing the id after the awaited unsubscribe makes later calls skip, and
			// GetChatTopic then returns the placeholder.
			chatId = 0;
		}
	}

	public virtual async Task RequestToSubscribe()
	{
		bool result = await ChatWatchdogHandler.instance.RequestToSubscribe(GetChatTopic());
		if (!result)
		{
			// A failed subscription is only logged: no retry and no exception.
			Debug.LogWarning(string.Format("Request to subscribe to chat topic {0} failed!!!", GetChatTopic()));
			return;
		}
	}

	public virtual void AddListeners()
	{

	}


	public virtual Task UpdateChatState()
	{
		return Task.CompletedTask;
	}

	public virtual Task Subscribe()
	{
		// Registers this object as a provider of callbacks; this is separate from the topic
		// subscription in RequestToSubscribe.
		ChatWatchdogHandler.instance.Subscribe(this);
		return Task.CompletedTask;
	}

	public virtual bool IsChatIdValid()
	{
		return (chatId != 0);
	}

	public virtual void OnCoopDataReceived(ChatEvent.CoopDataArgs args)
	{
	}


	public virtual void OnMqttConnectionAttemptFailed()
	{
	}

	public virtual void OnChatMessageReceived(ChatEvent.ChatMessageEventArgs args)
	{
	}

	public virtual void OnMqttConnected()
	{
	}

	public virtual void OnMqttDisconnected()
	{
	}

	public virtual void OnShipDataReceived(ChatEvent.ShipDataArgs args)
	{
	}


	public virtual void OnUserGeneralNotificationReceived(MQTTnet.MqttApplicationMessage args)
	{

	}
}
