using System.Collections.Generic;
using System.Threading.Tasks;
using Garvavik.Threading;
using MQTTnet;
using Thrift;
using UnityEngine;

/// <summary>
/// Owns the game's one broker connection (MQTTManager), made on the first subscribe or send once
/// the player is loaded. It names the topics of each channel, subscribes and unsubscribes them, and
/// hands what the broker says to every registered provider on the main thread.
/// </summary>
public class ChatWatchdogHandler
{
    /// <summary>
    /// The kinds of topic; MQTTManager tells them apart by the words in the topic.
    /// </summary>
    public enum SubChannelType
    {
        None,
        TribeChat,
        HarborChat,
        CoopData,
        General,
        ShipData
    }

    private static ChatWatchdogHandler _instance;

    private readonly List<IChatWatchdogProvider> _providers = new List<IChatWatchdogProvider>();
    private MQTTManager _mqttManager;

    public static ChatWatchdogHandler instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ChatWatchdogHandler();
            }
            return _instance;
        }
    }

    /// <summary>
    /// The topic of a channel whose id is not known yet; it is never subscribed.
    /// </summary>
    public string notInitializedString
    {
        get { return string.Empty; }
    }

    /// <summary>
    /// tribe/{tribeId}, harbor/{harborShipId}, coop/{coopId}, user/{playerId}, ship/{coopShipId}.
    /// </summary>
    public string GetChannelTopic(SubChannelType type, string id)
    {
        switch (type)
        {
            case SubChannelType.TribeChat:
                return "tribe/" + id;
            case SubChannelType.HarborChat:
                return "harbor/" + id;
            case SubChannelType.CoopData:
                return "coop/" + id;
            case SubChannelType.General:
                return "user/" + id;
            case SubChannelType.ShipData:
                return "ship/" + id;
            default:
                return notInitializedString;
        }
    }

    /// <summary>
    /// Registers a provider once; a provider that is a destroyed component is dropped.
    /// </summary>
    public void Subscribe(IChatWatchdogProvider provider)
    {
        _providers.RemoveAll(IsDestroyed);
        if (!_providers.Contains(provider))
        {
            _providers.Add(provider);
        }
    }

    /// <summary>
    /// Subscribes the topic, connecting first when there is no connection yet; waits for the link.
    /// False for the not-initialized topic or when the broker refuses.
    /// </summary>
    public async Task<bool> RequestToSubscribe(string topic)
    {
        if (topic == notInitializedString)
        {
            return false;
        }
        EnsureConnection();
        try
        {
            return await _mqttManager.Subscribe(topic);
        }
        catch (MQTTSubscriptionFailed e)
        {
            Debug.LogWarning(e.InnerException);
            return false;
        }
    }

    public async Task RequestToUnsubscribe(string topic)
    {
        if (_mqttManager == null)
        {
            return;
        }
        await _mqttManager.Unsubscribe(topic);
    }

    /// <summary>
    /// Publishes a chat message to the topic; the broker sends it back to every subscriber, the
    /// sender included.
    /// </summary>
    public async Task Send(string topic, ChatMessageData message)
    {
        EnsureConnection();
        await _mqttManager.Send(topic, message);
    }

    /// <summary>
    /// Makes the connection once. Connecting is not awaited: it retries until the broker answers,
    /// and subscribe and publish wait for the link themselves.
    /// </summary>
    private void EnsureConnection()
    {
        if (_mqttManager != null)
        {
            return;
        }
        _mqttManager = new MQTTManager();
        _mqttManager.OnSuccessfullyConnected += MqttManager_OnSuccessfullyConnectedHandler;
        _mqttManager.OnDisconnected += MqttManager_OnDisconnectedHandler;
        _mqttManager.OnConnectionAttemptFailed += MqttManager_OnConnectionAttemptFailedHandler;
        _mqttManager.OnMessageReceived += MqttManager_OnMessageReceivedHandler;
        _mqttManager.OnShipDataReceived += MqttManager_OnShipDataReceivedHandler;
        _mqttManager.OnCoopDataReceived += MqttManager_OnCoopDataReceivedHandler;
        _mqttManager.OnGeneralNotificationReceived += MqttManager_OnGeneralNotificationReceivedHandler;
        // The connection is the running game's: it ends with it, and the game that follows (another
        // player, a visited city) connects with its own player and settings.
        AppController.instance.OnDestroyEnd += AppController_OnDestroyEndHandler;
        _ = _mqttManager.Connect();
    }

    private void AppController_OnDestroyEndHandler(GameObject sender)
    {
        MQTTManager mqttManager = _mqttManager;
        _mqttManager = null;
        _ = mqttManager.RequestToDisconnectAsync();
    }

    // The connection events and general notifications come on the client's threads; chat, ship and
    // coop messages are already on the main thread.
    private void MqttManager_OnSuccessfullyConnectedHandler(MQTTManager sender)
    {
        Loom.DispatchToMainThread(() => ForEachProvider(p => p.OnMqttConnected()));
    }

    private void MqttManager_OnDisconnectedHandler(MQTTManager sender)
    {
        Loom.DispatchToMainThread(() => ForEachProvider(p => p.OnMqttDisconnected()));
    }

    private void MqttManager_OnConnectionAttemptFailedHandler(MQTTManager sender)
    {
        Loom.DispatchToMainThread(() => ForEachProvider(p => p.OnMqttConnectionAttemptFailed()));
    }

    private void MqttManager_OnGeneralNotificationReceivedHandler(MQTTManager sender, MqttApplicationMessage args)
    {
        Loom.DispatchToMainThread(() => ForEachProvider(p => p.OnUserGeneralNotificationReceived(args)));
    }

    private void MqttManager_OnMessageReceivedHandler(MQTTManager sender, ChatEvent.ChatMessageEventArgs args)
    {
        ForEachProvider(p => p.OnChatMessageReceived(args));
    }

    private void MqttManager_OnShipDataReceivedHandler(MQTTManager sender, ChatEvent.ShipDataArgs args)
    {
        ForEachProvider(p => p.OnShipDataReceived(args));
    }

    private void MqttManager_OnCoopDataReceivedHandler(MQTTManager sender, ChatEvent.CoopDataArgs args)
    {
        ForEachProvider(p => p.OnCoopDataReceived(args));
    }

    /// <summary>
    /// Runs the call on a copy of the providers, so a provider may register another meanwhile.
    /// </summary>
    private void ForEachProvider(System.Action<IChatWatchdogProvider> call)
    {
        _providers.RemoveAll(IsDestroyed);
        foreach (IChatWatchdogProvider provider in _providers.ToArray())
        {
            call(provider);
        }
    }

    private static bool IsDestroyed(IChatWatchdogProvider provider)
    {
        UnityEngine.Object component = provider as UnityEngine.Object;
        return !ReferenceEquals(component, null) && component == null;
    }
}
