/*
 * Keeps the ship-data chat subscription matched to the player's coop ship and forwards port data
 * for that ship. The constructor hooks the ship's Update event and starts a state update, and each
 * ship update repeats it. The update subscribes to the ship's topic when a ship with a nonzero Id
 * exists and unsubscribes otherwise.
 */
using System;
using UnityEngine;
using System.Threading.Tasks;

public class CoopShipDataChatController: ShipDataChatController
{
    public delegate void ShipPortDataReceivedHandler(ShipDataChatController sender, ChatEvent.ShipDataArgs args);
    public static event ShipPortDataReceivedHandler OnShipPortDataReceived;

    public CoopShipDataChatController()
    {
        chatType = ChatWatchdogHandler.SubChannelType.ShipData;

        Subscribe();
        AddListeners();

        // This call is not awaited, so the constructor returns before the tribe-data wait below
        // completes.
        UpdateChatState();
    }

    public async override Task UpdateChatState()
    {
        // Polls every 50 ms until tribe data is Initialized, because HaveCoopShip reads tribe
        // membership.
        while (Player.instance.tribe.tribeDataState != Tribe.DataState.Initialized)
            await Task.Delay(50);

        if (HaveCoopShip())
        {
            chatId = (int)harbor.coopShip.shipData.Id;
            await ChatWatchdogHandler.instance.RequestToSubscribe(GetChatTopic());
        }
        else
            await UnsubscribeFromChatTopic();
    }

    private bool HaveCoopShip()
    {
        return Player.instance.hasTribe() && harbor.coopShip != null && harbor.coopShip.shipData != null && harbor.coopShip.shipData.Id != 0;
    }

    public override void AddListeners()
    {
        // Requires harbor.coopShip to be non-null when this runs.
        harbor.coopShip.Update += CoopShip_UpdateHandler;
    }

    private async void CoopShip_UpdateHandler(Ship sender)
    {
        await UpdateChatState();
    }

    public override string GetChatTopic()
    {
        if (HaveCoopShip())
        {
            return ChatWatchdogHandler.instance.GetChannelTopic(ChatWatchdogHandler.SubChannelType.ShipData, harbor.coopShip.shipData.Id.ToString());
        }
        else
        {
            return ChatWatchdogHandler.instance.notInitializedString;
        }
    }

    public override void OnShipDataReceived(ChatEvent.ShipDataArgs args)
    {
        if (!HaveCoopShip())
            return;
        if (!IsCurrentTopic(args))
            return;

        DispatchShipDataReceivedEvent(args);
    }

    public void DispatchShipDataReceivedEvent(ChatEvent.ShipDataArgs args)
    {
        if (OnShipPortDataReceived != null)
        {
            OnShipPortDataReceived(this, args);
        }
    }

    private bool IsCurrentTopic(ChatEvent.ShipDataArgs args)
    {
        // OnShipDataReceived has already checked that a coop ship exists, so
        // harbor.coopShip.shipData is non-null here.
        return args.portdata != null && args.portdata.CoopShipData != null && args.portdata.CoopShipData.Id == harbor.coopShip.shipData.Id;
    }
}
