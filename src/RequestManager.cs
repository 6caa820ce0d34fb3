/*
 * Turns tribe chat donation events into server calls. A collect event posts to donation/collect. A
 * donate event posts a serialized chat message to donation/update, then fires a script event and
 * removes one unit of the product from the player. GetCurrentRequest fetches the current donation
 * request and raises the static OnCurrentRequestReceived with it, or with null when the server
 * does not answer 200. StartListeningToDonationEvents must run before chat events reach this
 * instance.
 */
using System.Collections.Generic;
using Thrift;
using Thrift.Protocol;
using Thrift.Transport;
using UberSignalR;

public class RequestManager
{
	public delegate void DonationRequestCollectHandler();

	public delegate void CurrentRequestReceivedHandler(DonationRequest currentRequest);

	public static event CurrentRequestReceivedHandler OnCurrentRequestReceived;

	public event DonationRequestCollectHandler OnDonationRequestCollect;

	public void StartListeningToDonationEvents()
	{
		// Nothing here unsubscribes, so calling this twice makes each event get handled twice.
		TribeChatBox.OnDonationEvent += TribeChatBox_OnDonationEvent;
	}
	
	void TribeChatBox_OnDonationEvent(ChatEvent.DonationEventArgs args)
	{
		if (args.eventType == DonationRequestManager.RequestEventType.collect)
		{
			SendCollectRequest();
		}
		if (args.eventType == DonationRequestManager.RequestEventType.donate)
		{
			Donate(args.messageData);
		}
	}

	void SendCollectRequest()
	{
		Dictionary<string, string> content = new Dictionary<string, string>();

		SendRequestWrapper.Send(AppController.instance.baseURL + "donation/collect",
			Toolbox.ConvertDicToKeyValueString(content), null, Request.RequestType.POST , Request.ContentType.PARAMETERS);
		
		// Fires as soon as the request is queued, without waiting for a reply, since no callback
		// is passed.
		OnDonationRequestCollect?.Invoke();
	}

	void Donate(ChatMessageData messageData)
	{
		TMemoryBuffer trans = new TMemoryBuffer();
		TProtocol protocol = new TCompactProtocol(trans);
		// The message carries the local player, empty text and the original DonationRequest, not
		// the requester's player data.
		ChatMessageData chatMessageData = GetDonateChatMessage(messageData);
		chatMessageData.Write(protocol);
		byte[] data = trans.GetBuffer();
		
		SendRequestWrapper.Send(AppController.instance.baseURL + "donation/update",
			data, null, Request.RequestType.POST , Request.ContentType.PARAMETERS);

		FireDonateEvent(messageData);
	}

	ChatMessageData GetDonateChatMessage(ChatMessageData messageData)
	{
		ChatMessageData chatMessage = new ChatMessageData();
		chatMessage.Player = new PlayerRecord((int)Player.instance.id, Player.instance.playerName);
		chatMessage.Player.Level = Player.instance.level;
		chatMessage.Message = string.Empty;
		chatMessage.DonationRequest = messageData.DonationRequest;
		chatMessage.Timestamp = TimeManagerCore.UtcNowTimestamp;
		return chatMessage;
	}

	void FireDonateEvent(ChatMessageData messageData)
	{
		// A donation always moves exactly one unit: count 1 is both reported to the script engine
		// and removed from the player's resources.
		Requirement requirement = new Requirement(new Product(messageData.DonationRequest.Product), 1);
        ExecutionContext donateContext = new ExecutionContext("tribe", null, "OnDonate");
        
        donateContext.Arguments["product"] = new Variant(requirement.product.name);
        donateContext.Arguments["count"] = new Variant(requirement.count);
        ScriptEngine.instance.FireEvent(donateContext);
        
        Player.instance.RemoveResource(requirement);
	}

	public void GetCurrentRequest()
	{
		Dictionary<string, string> content = new Dictionary<string, string>();

		SendRequestWrapper.Send(AppController.instance.baseURL + "donation/getCurrent",
			Toolbox.ConvertDicToKeyValueString(content), GetCurrentRequest_CallBack, Request.RequestType.POST);
	}
	
	void GetCurrentRequest_CallBack(NetworkResult result)
	{
		DonationRequest currentRequest = null;
		// Any other status, including handled errors such as 404, gives listeners null.
		if ((int) result.response == 200)
		{
			currentRequest = new DonationRequest();
			currentRequest.Read(new TCompactProtocol(new TMemoryBuffer((byte[])result.data)));
		}
		OnCurrentRequestReceived?.Invoke(currentRequest);
	}
}
