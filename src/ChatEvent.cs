/*
 * Declares payload classes and delegate types for chat, co-op, ship, donation and user
 * notification events, raised by MQTTManager, CoopDataChatController and
 * UserMQTTNotificationManager. The payload classes only store their constructor arguments.
 * ChatNotificationHandler and DonationEventHandler carry no sender, so their payload is all a
 * listener receives.
 */
using System;
using System.Collections.Generic;
using Thrift;

public class ChatEvent
{
	
	public class ChatMessageEventArgs : EventArgs
	{
		public ChatMessageData chatMessage;
		public string chatTopic;
		
		public ChatMessageEventArgs (ChatMessageData chatMessageData, string chatTopic)
		{
			chatMessage = chatMessageData;
			this.chatTopic = chatTopic;
		}
	}

	public class ShipDataArgs : EventArgs
	{
		public PortData portdata;
		
		public ShipDataArgs (PortData portdata)
		{
			this.portdata = portdata;
		}
	}

	public class CoopDataArgs : EventArgs
	{
		public string chatTopic;
		public CoopMQTTNotification coopNotification;

		/// <summary>
		/// chatTopic defaults to null, so handlers must allow for a co-op notification that arrives
		/// without a topic.
		/// </summary>
		public CoopDataArgs (CoopMQTTNotification coopNotification, string chatTopic = null)
		{
			this.chatTopic = chatTopic;
			this.coopNotification = coopNotification;
		}
	}

	public class UserMQTTNotificationArgs : EventArgs
	{
		public UserMQTTNotification data;
		
		public UserMQTTNotificationArgs (UserMQTTNotification data)
		{
			this.data = data;
		}
	}

	public class ChatNotificationArgs : EventArgs
	{
		public List<ChatMessageData> chatList;
		
		/// <summary>
		/// The list is stored by reference, not copied.
		/// </summary>
		public ChatNotificationArgs (List<ChatMessageData> chatLsit)
		{
			chatList = chatLsit;
		}
	}

	public class ChatHistoryEventArgs : EventArgs
	{
		public string chatTopic;
		
		public ChatHistoryEventArgs (string chatTopic)
		{
			this.chatTopic = chatTopic;
		}
	}
	
	public delegate void ChatMessageEventHandler (MQTTManager sender, ChatMessageEventArgs args);
	
	public delegate void ChatNotificationHandler (ChatNotificationArgs args);

	public delegate void ShipDataReceivedHandler (MQTTManager sender, ShipDataArgs args);

	public delegate void CoopDataReceivedHandler (MQTTManager sender, CoopDataArgs args);

	public delegate void SuccessfullyConnectedHandler (MQTTManager sender);

	public delegate void DisconnectedHandler (MQTTManager sender);

	public delegate void UnsubscribeHandler (MQTTManager sender, ChatHistoryEventArgs args);

	public delegate void ConnectionAttemptFailedHandler (MQTTManager sender);
	
	/// <summary>
	/// These three controller delegates share one signature and payload, so one handler method fits
	/// any of them, and only the event it is attached to tells them apart.
	/// </summary>
	public delegate void CoopRewardDataReceivedHandler (CoopDataChatController sender, CoopDataArgs args);
	
	public delegate void NewChosenShipProposalDataReceivedHandler (CoopDataChatController sender, CoopDataArgs args);
	
	public delegate void AccomplishedShipProposalDataReceivedHandler (CoopDataChatController sender, CoopDataArgs args);

	/// <summary>
	/// Unlike the other delegates, this one passes the raw MQTTnet application message instead of a
	/// wrapper payload, so handlers read the topic and payload from the message themselves.
	/// </summary>
	public delegate void GeneralNotificationHandler (MQTTManager sender, MQTTnet.MqttApplicationMessage args);

	public delegate void UsreGeneralNotificationReceived (UserMQTTNotificationManager sender, UserMQTTNotificationArgs args);

	public delegate void DonationEventHandler (DonationEventArgs args);

	public class DonationEventArgs : EventArgs
	{
		public ChatMessageData messageData;
		public DonationRequestManager.RequestEventType eventType;

		/// <summary>
		/// Pairs one chat message with the donation request event type it belongs to, so a single
		/// handler type covers every event type.
		/// </summary>
		public DonationEventArgs (ChatMessageData messageData, DonationRequestManager.RequestEventType eventType)
		{
			this.messageData = messageData;
			this.eventType = eventType;
		}
	}
}
