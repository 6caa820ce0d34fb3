/*
 * Wraps a persistent MQTT client for chat and game-data traffic. The constructor wires the
 * client's connection, disconnection and incoming-message callbacks to this class, which re-raises
 * them as its own events. Outgoing chat messages are serialized with Thrift's compact protocol and
 * published at the configured QoS. Subscribe and Unsubscribe reject the not-initialized
 * placeholder topic and check the client's subscribedTopics set before calling the client.
 * Incoming messages on subscribed topics are routed by substrings of the topic name to chat,
 * general, ship or coop handlers, which decode Thrift payloads and raise their events on the Unity
 * main thread through Loom.DispatchToMainThread.
 */
using System;
using System.Collections.Generic;
using Thrift;
using Thrift.Transport;
using Thrift.Protocol;
using MQTTnet;
using MQTTnet.Client;
using System.Threading.Tasks;
using UnityEngine;
using System.Linq;
using Garvavik.Threading;

public class MQTTManager : IDisposable
{
    public event ChatEvent.UnsubscribeHandler OnUnsubscribed;
    public event ChatEvent.DisconnectedHandler OnDisconnected;
    public event ChatEvent.ChatMessageEventHandler OnMessageReceived;
    public event ChatEvent.ShipDataReceivedHandler OnShipDataReceived;
    public event ChatEvent.CoopDataReceivedHandler OnCoopDataReceived;
    public event ChatEvent.SuccessfullyConnectedHandler OnSuccessfullyConnected;
    public event ChatEvent.GeneralNotificationHandler OnGeneralNotificationReceived;
    public event ChatEvent.ConnectionAttemptFailedHandler OnConnectionAttemptFailed;

    private PersistentMqttClient client;
    /// <summary>
    /// This field initializer runs before the constructor body, so these values already exist when
    /// the constructor reads mqttClientOptions. Broker host and port are read once from the app
    /// config at construction.
    /// </summary>
    private MqttConnectionOptions mqttConnectionOptions = new MqttConnectionOptions
    {
        CleanSession = true,
        QosLevels = MQTTnet.Protocol.MqttQualityOfServiceLevel.AtLeastOnce,
        KeepAliveInterval = TimeSpan.FromSeconds(10),
        ProperBrokerHostName = AppController.instance.appConfig.GetBrokerHostName(),
        ProperPort = AppController.instance.appConfig.GetBrokerPort()
    };

    public MQTTManager()
    {
        // mqttClientOptions is a property, so reading it here builds a fresh options object.
        client = new PersistentMqttClient(mqttConnectionOptions, mqttClientOptions);
        client.ConnectionAttemptFailed += Client_ConnectionAttemptFailedHandler;
        client.Connected += Client_ConnectedHandler;
        client.ApplicationMessageReceived += Client_ApplicationMessageReceivedHandler;
        client.Disconnected += Client_DisconnectedHandler;
    }

    /// <summary>
    /// Built anew from mqttConnectionOptions on each read, with Player.instance.id as the MQTT
    /// client id, so the player id must be available when the manager is constructed.
    /// </summary>
    private IMqttClientOptions mqttClientOptions
    {
        get
        {
            var id = Player.instance.id.ToString();
            return new MqttClientOptionsBuilder()
                .WithClientId(id)
                .WithTcpServer(mqttConnectionOptions.ProperBrokerHostName, mqttConnectionOptions.ProperPort)
                .WithCleanSession(mqttConnectionOptions.CleanSession)
            	.WithKeepAlivePeriod(mqttConnectionOptions.KeepAliveInterval)
                .Build();
        }
    }

    public async Task Connect()
    {
        await client.ConnectAsync();
    }

    private void Client_ConnectedHandler(object sender, MqttClientConnectedEventArgs e)
    {
        // Connection callbacks are forwarded only when a listener is attached, and listeners
        // receive this manager rather than the client's event arguments.
        if (OnSuccessfullyConnected == null) return;
        OnSuccessfullyConnected(this);
    }

    private void Client_ConnectionAttemptFailedHandler(object sender, EventArgs e)
    {
        if (OnConnectionAttemptFailed == null) return;
        OnConnectionAttemptFailed(this);
    }

    private void Client_DisconnectedHandler(object sender, MqttClientDisconnectedEventArgs e)
    {
        // This handler stops running once RequestToDisconnectAsync has detached it.
        if (OnDisconnected == null) return;
        OnDisconnected(this);
    }
    
    /// <summary>
    /// Returns false for the placeholder topic or when the broker answers UnspecifiedError. Returns
    /// true when the topic is already subscribed or the request is accepted. Any exception from the
    /// client call is wrapped in MQTTSubscriptionFailed and rethrown.
    /// </summary>
    public async Task<bool> Subscribe(string topic)
    {
        Debug.Log($"subscription request for topic {topic} received at {DateTime.Now}");
        // do not subscribe to invalid topic names
        if (topic == ChatWatchdogHandler.instance.notInitializedString)
        {
            Debug.LogWarning($"ignoring subscribe request to empty string {ChatWatchdogHandler.instance.notInitializedString} at {DateTime.Now}");
            return false;
        }
        // do not send duplicated subscription requests
        if (client.subscribedTopics.Contains(topic))
        {
            // Reported as success, since the topic is already in the subscription list.
            Debug.Log($"subscription request for topic {topic} failed: topic is already in subscription list at {DateTime.Now}");
            return true;
        }

        IList<MqttSubscribeResult> subscriptionResults;
        try
        {
            subscriptionResults = await client.SubscribeAsync(topic, mqttConnectionOptions.QosLevels);
        }
        catch (Exception e)
        {
            Debug.LogWarning($"subscription request for topic {topic} failed at {DateTime.Now}: request error {e}");
            throw new MQTTSubscriptionFailed(topic, e);
        }

        // Only the first result is inspected because a single topic was requested; every return
        // code other than UnspecifiedError counts as success.
        if(subscriptionResults[0].ReturnCode == MQTTnet.Protocol.MqttClientSubscribeResultCode.UnspecifiedError)
        {
            Debug.LogWarning($"subscription request for topic {topic} failed at {DateTime.Now}: request error {subscriptionResults[0].ReturnCode}");
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns false for the placeholder topic, for a topic not in subscribedTopics, or when
    /// UnsubscribeAsync or an OnUnsubscribed listener throws. OnUnsubscribed fires only after the
    /// client call has completed.
    /// </summary>
    public async Task<bool> Unsubscribe(string topic)
    {
        Debug.Log($"unsubscription request for topic {topic} reveived at {DateTime.Now}");
        // do not unsubscribe from invalid topic names
        if (topic == ChatWatchdogHandler.instance.notInitializedString)
        {
            Debug.LogWarning($"unsubscription request for topic {topic} ignored: topic is an empty string at {DateTime.Now}");
            return false;
        }

        // make sure that we do not try to unsubscribe from a topic that we are not subscribed to
        if (!client.subscribedTopics.Contains(topic))
        {
            Debug.LogWarning($"unsubscription request for topic {topic} ignored: topic is not in the subscription list at {DateTime.Now}");
            return false;
        }

        try
        {
            await client.UnsubscribeAsync(topic);
            if (OnUnsubscribed != null)
                OnUnsubscribed(this, new ChatEvent.ChatHistoryEventArgs(topic));
            return true;
        }
        catch
        {
            Debug.LogError(string.Format("Unsubscribe async from {0} failed", topic));
            return false;
        }
    }

    /// <summary>
    /// Returns false instead of throwing when the client or its topic set is null; otherwise it
    /// compares exact topic strings.
    /// </summary>
    public bool IsSubscribed(string topic)
    {
        if (client == null || client.subscribedTopics == null)
            return false;
        
        return client.subscribedTopics.Contains(topic);
    }

    /// <summary>
    /// Serializes the message into an in-memory Thrift buffer and publishes those bytes as one
    /// non-retained message at the configured QoS. Exceptions from PublishAsync reach the caller,
    /// and the success log is written only after the await finishes.
    /// </summary>
    public async Task Send(string topic, ChatMessageData message)
    {
        Debug.Log($"publish request for topic {topic} received at {DateTime.Now}");
        var tBuffer = new TMemoryBuffer();
        var p = new TCompactProtocol(tBuffer);

        message.Write(p);
        await client.PublishAsync(new MqttApplicationMessage[] { new MqttApplicationMessage {
                Topic = topic,
                Payload = tBuffer.GetBuffer(),
                QualityOfServiceLevel = mqttConnectionOptions.QosLevels,
                Retain = false
            }
        });
        Debug.Log($"publish request for topic {topic} succeeded at {DateTime.Now}");
	}

    /// <summary>
    /// Messages on topics missing from subscribedTopics are dropped. The topic's substrings choose
    /// the handler, and None matches no case, so those messages are ignored.
    /// </summary>
    private async void Client_ApplicationMessageReceivedHandler(object sender, MqttApplicationMessageReceivedEventArgs e)
    {
        var msg = e.ApplicationMessage;
        Debug.Log($"mqtt message received on topic {msg.Topic} at {DateTime.Now}");

        if (!client.subscribedTopics.Contains(msg.Topic))
        {
            Debug.LogWarning($"message from topic {msg.Topic} is not in user topic list");
            return;
        }

        var type = getTypeByTopic(msg.Topic);

        switch (type)
        {
            case ChatWatchdogHandler.SubChannelType.TribeChat:
            case ChatWatchdogHandler.SubChannelType.HarborChat:
                await handleChatMessage(msg);
                break;
            case ChatWatchdogHandler.SubChannelType.General:
                handleGeneralMesssage(msg);
                break;
            case ChatWatchdogHandler.SubChannelType.ShipData:
                handleShipDataMessage(msg);
                break;
            case ChatWatchdogHandler.SubChannelType.CoopData:
                handleCoopDataMessage(msg);
                break;
        }
    }

    private void handleGeneralMesssage(MqttApplicationMessage e)
    {
        if (OnGeneralNotificationReceived == null)
            return;
        OnGeneralNotificationReceived(this, e);
    }

    /// <summary>
    /// Decodes the payload on the receiving thread and drops it with a warning if Thrift reading
    /// throws. Otherwise it raises OnCoopDataReceived on the Unity main thread together with the
    /// message topic.
    /// </summary>
    private void handleCoopDataMessage(MqttApplicationMessage e)
    {
        CoopMQTTNotification coopNotification = new CoopMQTTNotification();
        try
        {
            coopNotification.Read(new TCompactProtocol(new TMemoryBuffer(e.Payload)));
        }
        catch
        {
            Debug.LogWarning("Can not read coop data from mqtt channel.");
            return;
        }
        // coopNotification was created with new and is never reassigned. Only the catch above
        // stops dispatch.
        if (coopNotification == null)
        {
            Debug.LogWarning("can not read coop data from mqtt channel.");
        }
        // The closure captures the decoded notification and the topic for the main-thread call.
        Loom.DispatchToMainThread(() => dispatchCoopDataReceivedEvent(coopNotification, e.Topic));
    }

    /// <summary>
    /// Runs on the main thread via Loom, so the listener check reflects subscribers at that moment,
    /// not when the message arrived.
    /// </summary>
    private void dispatchCoopDataReceivedEvent(CoopMQTTNotification coopNotification, string chatTopic)
    {
        if (OnCoopDataReceived == null)
            return;
        OnCoopDataReceived(this, new ChatEvent.CoopDataArgs(coopNotification, chatTopic));
    }

    /// <summary>
    /// Follows the same decode-then-dispatch steps as coop data, but only the PortData reaches
    /// OnShipDataReceived; the topic is not passed on.
    /// </summary>
    private void handleShipDataMessage(MqttApplicationMessage e)
    {
        PortData portdata = new PortData();
        try
        {
            portdata.Read(new TCompactProtocol(new TMemoryBuffer(e.Payload)));
        }
        catch
        {
            Debug.LogWarning("Can not read port data from mqtt channel.");
            return;
        }
        if (portdata == null)
        {
            Debug.LogWarning("Can not read port data from mqtt channel.");
            return;
        }
        Loom.DispatchToMainThread(() => dispatchShipDataReceived(portdata));
    }

    private void dispatchShipDataReceived(PortData portdata)
    {
        if (OnShipDataReceived == null)
            return;
        OnShipDataReceived(this, new ChatEvent.ShipDataArgs(portdata));
    }

    /// <summary>
    /// Detaches the disconnect handler first, so this requested disconnect does not raise
    /// OnDisconnected. It is not reattached here, so any later disconnect of the same client stays
    /// silent too.
    /// </summary>
    public async Task RequestToDisconnectAsync()
    {
        client.Disconnected -= Client_DisconnectedHandler;
        await client.DisconnectAsync();
    }

    /// <summary>
    /// Drops payloads that fail to decode or carry no Message text. Otherwise it logs the message,
    /// checks for the tribe-change marker, stamps the time and raises OnMessageReceived on the main
    /// thread.
    /// </summary>
    private async Task handleChatMessage(MqttApplicationMessage e)
    {
        ChatMessageData chatMessageData = new ChatMessageData();
        try
        {
            chatMessageData.Read(new TCompactProtocol(new TMemoryBuffer(e.Payload)));
        }
        catch
        {
            Debug.LogWarning("Can not read chat message data from mqtt channel.");
            return;
        }
        if (chatMessageData.Message == null)
        {
            Debug.LogWarning("Can not read chat message data from mqtt channel.");
            return;
        }
        Debug.Log($"handling chat message {chatMessageData.Message} from {chatMessageData.Player.Name}");
        // The marker message is still passed to listeners after the tribe data request is
        // scheduled.
        if (chatMessageData.Message == "[TRIBE_CHANGE_NOTIFICATION]")
        {
            Player.instance.tribe.ScheduleTribeDataRequest();
        }
        // Messages with an Id get their Timestamp replaced by the local UTC time in whole Unix
        // seconds, cast to int; messages without an Id keep the value they arrived with.
        if (!string.IsNullOrEmpty(chatMessageData.Id))
        {
            chatMessageData.Timestamp = (int)new DateTimeOffset(DateTime.UtcNow).ToUnixTimeSeconds();

        }
        // The listener check runs on the main thread when the dispatched action executes.
        Loom.DispatchToMainThread(() => {
                if (OnMessageReceived != null)
                    OnMessageReceived(this, new ChatEvent.ChatMessageEventArgs(chatMessageData, e.Topic));
            }
        );
    }

    /// <summary>
    /// Runs case-sensitive substring checks in a fixed order, and the first match wins. For
    /// example, "tribe/ship" maps to TribeChat, and "user/coop" maps to CoopData because coop is
    /// tested before user.
    /// </summary>
    private static ChatWatchdogHandler.SubChannelType getTypeByTopic(string topic)
    {
        if (topic.Contains("tribe"))
            return ChatWatchdogHandler.SubChannelType.TribeChat;
        if (topic.Contains("harbor"))
            return ChatWatchdogHandler.SubChannelType.HarborChat;
        if (topic.Contains("coop"))
            return ChatWatchdogHandler.SubChannelType.CoopData;
        if (topic.Contains("user"))
            return ChatWatchdogHandler.SubChannelType.General;
        if (topic.Contains("ship"))
            return ChatWatchdogHandler.SubChannelType.ShipData;
        // else
        return ChatWatchdogHandler.SubChannelType.None;
    }

	/// <summary>
	/// Does nothing when there is no client. Otherwise it disposes the client without detaching the
	/// handlers the constructor registered.
	/// </summary>
	public void Dispose()
	{
		if (client == null)
		{
			return;
		}
		client.Dispose();
	}
}
