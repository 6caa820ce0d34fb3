using MQTTnet;

/// <summary>
/// Something that hears the broker through ChatWatchdogHandler: the link's state and every message
/// of the topics subscribed. Each provider picks out the messages of its own topic.
/// </summary>
public interface IChatWatchdogProvider
{
    void OnMqttConnected();

    void OnMqttDisconnected();

    void OnMqttConnectionAttemptFailed();

    void OnChatMessageReceived(ChatEvent.ChatMessageEventArgs args);

    void OnShipDataReceived(ChatEvent.ShipDataArgs args);

    void OnCoopDataReceived(ChatEvent.CoopDataArgs args);

    void OnUserGeneralNotificationReceived(MqttApplicationMessage args);
}
