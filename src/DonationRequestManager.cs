/*
 * Sends donation actions to the server: asking for donations, donating one item, and collecting
 * what was donated. Request and response bodies are Thrift objects in the compact protocol, except
 * collect, which sends a key-value string. A successful collect or request stores the server's
 * DonationRequest in a static field; a collect also raises OnDonationRequestCollect, and a
 * donation fires a script event. TryToCollectDonation checks storage, collects, then adds the
 * resources and plays the reward animation.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using static Request;

public class DonationRequestManager
{
    public enum RequestEventType 
    {
        donate,
        collect
    }
    
    public delegate void DonationRequestCollectHandler();

    public static event DonationRequestCollectHandler OnDonationRequestCollect;

    /// <summary>
    /// Holds the latest DonationRequest returned by a collect or a request call; null until one of
    /// them succeeds.
    /// </summary>
    public static Thrift.DonationRequest lastDoantionRequestOfCurrentPlayer = null;

    public async static Task<bool> SendCollectRequest(long donationRequestId)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("donationRequestId", donationRequestId.ToString());

        NetworkResult webResult = await SendRequestWrapper.SendAsync(AppController.instance.baseURL + "donation/collectById", Toolbox.ConvertDicToKeyValueString(parameters),
            Request.RequestType.POST, Request.ContentType.PARAMETERS, true);

        // Only HTTP 200 counts; any other status returns false without reading the body.
        if (webResult.response == System.Net.HttpStatusCode.OK)
        {
            Thrift.DonationRequest donationRequest = new Thrift.DonationRequest();
            donationRequest.Read(new Thrift.Protocol.TCompactProtocol(new Thrift.Transport.TMemoryBuffer(webResult.data)));
            lastDoantionRequestOfCurrentPlayer = donationRequest;
            // Listeners fire after the static field is updated, so they can read the new value.
            OnDonationRequestCollect?.Invoke();
            return true;
        }
        return false;
    }

    public async static Task<bool> SendDonation(Thrift.ChatMessageData messageData)
    {
        Thrift.Transport.TMemoryBuffer buf = new Thrift.Transport.TMemoryBuffer();
        Thrift.Protocol.TCompactProtocol proto = new Thrift.Protocol.TCompactProtocol(buf);
        // The server gets a new message from the current player that carries only the original's
        // DonationRequest; the original's sender, text and id are not sent.
        Thrift.ChatMessageData donateMessageData = CreateDonateChatMessage(messageData);
        donateMessageData.Write(proto);
        byte[] data = buf.GetBuffer();
        NetworkResult webResult = await SendRequestWrapper.SendAsync(AppController.instance.baseURL + "donation/donateOneItem", data, Request.RequestType.POST, 
            Request.ContentType.PARAMETERS, true);

        if (webResult.response == System.Net.HttpStatusCode.OK)
        {
            // The script event is built from the caller's message, not from any server response.
            FireDonateEvent(messageData);
            return true;
        }
        return false;
    }


    private static Thrift.ChatMessageData CreateDonateChatMessage(Thrift.ChatMessageData messageData)
    {
        Thrift.ChatMessageData data = new Thrift.ChatMessageData();
        data.Player = new Thrift.PlayerRecord((int)Player.instance.id, Player.instance.playerName);
        data.Player.Level = Player.instance.level;
        data.Message = string.Empty;
        data.DonationRequest = messageData.DonationRequest;
        data.Timestamp = TimeManagerCore.UtcNowTimestamp;
        // Each message gets a new GUID as its id.
        data.Id = Guid.NewGuid().ToString();
        return data;
    }
    
    private static void FireDonateEvent(Thrift.ChatMessageData messageData)
    {
        // Count is fixed at 1 because each call donates one item.
        Requirement requirement = new Requirement(new Product(messageData.DonationRequest.Product), 1);
        ExecutionContext context = new ExecutionContext("tribe", null, "OnDonate");
        context.Arguments["product"] = new Variant(requirement.product.name);
        context.Arguments["count"] = new Variant(requirement.count);
        ScriptEngine.instance.FireEvent(context);
    }

    public async static Task SendDonationRequst(Requirement requested)
    {
        Thrift.ChatMessageData data = new Thrift.ChatMessageData();
        Thrift.PlayerRecord playerRecord = new Thrift.PlayerRecord((int)Player.instance.id, Player.instance.playerName);
        playerRecord.Level = Player.instance.level;
        data.Player = playerRecord;
        data.Message = string.Empty;
        // One timestamp is shared by the request and the message so the two match.
        int requestTime = TimeManagerCore.UtcNowTimestamp;
        data.DonationRequest = new Thrift.DonationRequest((int)requested.product.type, 0, requested.count, requestTime, playerRecord);
        data.Timestamp = requestTime;
        data.Id = Guid.NewGuid().ToString();
        Thrift.Transport.TMemoryBuffer buf = new Thrift.Transport.TMemoryBuffer();
        Thrift.Protocol.TCompactProtocol proto = new Thrift.Protocol.TCompactProtocol(buf);
        data.Write(proto);
        byte[] dataBuffer = buf.GetBuffer();
        NetworkResult webResult = await SendRequestWrapper.SendAsync(AppController.instance.baseURL + "donation/requestForDonation", dataBuffer, Request.RequestType.POST, Request.ContentType.PARAMETERS, true);
        
        if (webResult.response == System.Net.HttpStatusCode.OK)
        {
            Thrift.ChatMessageData result = new Thrift.ChatMessageData();
            result.Read(new Thrift.Protocol.TCompactProtocol(new Thrift.Transport.TMemoryBuffer(webResult.data)));
            // The response is decoded as a whole ChatMessageData, but only its DonationRequest is
            // kept.
            DonationRequestManager.lastDoantionRequestOfCurrentPlayer = result.DonationRequest;
        }
        else
        {
            // Failure shows an alert only; the task still completes without an exception.
            LogManager.instance.Alert("donation_request_not_successful", LogManager.Type.info, GUIUtils.GetColor(GUIUtils.Colors.unavailbledOrange));
        }
    }

    public async static Task TryToCollectDonation(Thrift.ChatMessageData messageData, Vector3 location)
    {
        // The storage check uses CurrentValue, the same amount that is added below, so nothing is
        // sent when it would overflow.
        if (GUIUtils.IsStorageOverFlow(messageData.DonationRequest.CurrentValue))
        {
            GUIUtils.ShowStorageOverFlowAlert();
            return;
        }

        bool isCollected = await SendCollectRequest(messageData.DonationRequest.Id);
        if (isCollected)
        {
            // The amount comes from the caller's messageData; for example, a CurrentValue of 5
            // adds 5 of that product and animates 5 at location.
            Requirement receivedResources = new Requirement(new Product(messageData.DonationRequest.Product), messageData.DonationRequest.CurrentValue);
            SoundManager.instance.Play("snap", ResourceManager.AudioType.mapElements, 0.8f);
            Player.instance.AddResource(receivedResources);
            GUIAnimator.Achieve(receivedResources, location);
        }
        else
        {
            LogManager.instance.Alert("donation_collect_not_successful", LogManager.Type.info, GUIUtils.GetColor(GUIUtils.Colors.unavailbledOrange));
        }
    }
}
