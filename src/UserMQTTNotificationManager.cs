/*
 * Decodes a user's general notifications, which arrive as Thrift payloads in MQTT messages, and
 * raises each one as the static GeneralNotificationReceived event. When the loader is killed, the
 * manager registers itself with ChatWatchdogHandler and then asks to subscribe to the general
 * sub-channel topic built from the player's id. Messages enter through
 * OnUserGeneralNotificationReceived.
 */
using UnityEngine;
using mqtt;
using Thrift.Protocol;
using Thrift.Transport;
using Thrift;
using System;
using MQTTnet;
using System.Threading.Tasks;
/// <summary>
/// this class is responsible for receiving users general notifications over mqtt
/// and raising them as events
/// </summary>
public class UserMQTTNotificationManager : LoadingStateHandler, IChatWatchdogProvider {
	
	public static event ChatEvent.UsreGeneralNotificationReceived GeneralNotificationReceived;

    protected override async Task OnLoaderKilled() {
        await Subscribe();
		await ChatWatchdogHandler.instance.RequestToSubscribe (chatTopic);
	}

    private string chatTopic
    {
        get
        {
            // Built again on each read from the player's id, so the topic matches the player set
            // at the time OnLoaderKilled runs.
            return ChatWatchdogHandler.instance.GetChannelTopic(ChatWatchdogHandler.SubChannelType.General, _player.id.ToString());
        }
    }

    public enum UserMQTTNotifType
    {
        inboxChange = 1,
        mapLike = 2
    }

    public void OnUserGeneralNotificationReceived(MqttApplicationMessage args)
    {
        HandleUserGeneralNotification(args);
    }

    /// <summary>
    /// handler for user general broacast, reads the notification related to user
    /// and raises the general notification event
    /// </summary>
    /// <param name="e">E.</param>
    private void HandleUserGeneralNotification(MqttApplicationMessage e)
    {
        Thrift.UserMQTTNotification gen = new Thrift.UserMQTTNotification();
        // -1 marks the message as unusable: if the payload has no Type field, Read leaves the
        // value unchanged and the message is dropped below.
        gen.Type = -1;
        try
        {
            gen.Read(new Thrift.Protocol.TCompactProtocol(new Thrift.Transport.TMemoryBuffer(e.Payload)));
        }
        catch
        {
            // If the payload fails to decode, it is dropped and no event is raised.
            return;
        }
        if (gen.Type == -1)
        {
            return;
        }

        if (GeneralNotificationReceived != null)
        {
            GeneralNotificationReceived(this, new ChatEvent.UserMQTTNotificationArgs(gen));
        }
    }

	public Task Subscribe()
	{
		ChatWatchdogHandler.instance.Subscribe (this);
        // Registration runs synchronously, and the completed Task lets OnLoaderKilled await this
        // call.
        return Task.CompletedTask;
	}

	public void OnMqttDisconnected ()
	{
        
	}

	public void OnChatMessageReceived (ChatEvent.ChatMessageEventArgs args)
	{
        
	}
		

	public void OnMqttConnected ()
	{
        
	}

	public void OnShipDataReceived (ChatEvent.ShipDataArgs args)
	{
        
	}

	public void OnCoopDataReceived (ChatEvent.CoopDataArgs args)
	{
        
	}

	public void OnMqttConnectionAttemptFailed ()
	{
        
	}

}
