/*
 * Follows the ship docked at the harbor and tells listeners when the chat should switch. Once the
 * harbor map element is initialized, it hooks the ship's updates. Each update compares the ship's
 * Id with the stored validChatID. A new Id raises NewHarborShipDetected. A missing ship while an
 * Id is held raises HarborShipNoLongerExisted and resets the Id to 0.
 */
using MQTTnet;
using MQTTnet.Client;
using Newtonsoft.Json;
using UnityEngine;

public class HarborChatConnector
{
    /// <summary>
    /// Zero means no chat is held, and NeedToUnsubscribed relies on this.
    /// </summary>
    private int validChatID;
    public event ShipEvents.NewHaborShipDetectedHandler NewHarborShipDetected;
    public event ShipEvents.HarborShipNoLongerExistHandler HarborShipNoLongerExisted;

    public HarborChatConnector()
    {
        AddListeners();
    }

    private void AddListeners()
    {
        // The constructor needs SceneManager.instance to exist already.
        SceneManager.instance.OnMapElementInitilized += Instance_OnMapElementInitilizedHandler;
    }
    
    private void Instance_OnMapElementInitilizedHandler(MapElement.Type senderType)
    {
        if (senderType == MapElement.Type.harbor)
        {
            harbor.harborShip.Update += HarborShip_UpdateHandler;
            UpdateChatState();
        }
    }

    private void HarborShip_UpdateHandler(Ship sender)
    {
        UpdateChatState();
    }

    private void UpdateChatState()
    {
        if (HasShip())
        {
            // For example, ship 12 then ship 15 raises the event once for 15, while a repeated
            // update for 12 raises nothing.
            if (validChatID != (int)harborShip.shipData.Id)
            {
                validChatID = (int)harborShip.shipData.Id;
                DispatchNewHaborShipDetectedEvent();
            }
        }
        else if (NeedToUnsubscribed())
        {
            // The event fires before the reset, so its args carry the old Id rather than 0.
            DispatchHarborShipNoLongerExistEvent();
            validChatID = 0;
        }
    }

    private bool HasShip()
    {
        return harborShip != null && harborShip.shipData != null;
    }

    private void DispatchHarborShipNoLongerExistEvent()
    {
        if (HarborShipNoLongerExisted != null)
        {
            HarborShipNoLongerExisted(this, new ShipEvents.HarborShipDetectorArgs(validChatID));
        }
    }

    private void DispatchNewHaborShipDetectedEvent()
    {
        if (NewHarborShipDetected != null)
        {
            NewHarborShipDetected(this, new ShipEvents.HarborShipDetectorArgs(validChatID));
        }
    }
    private bool NeedToUnsubscribed()
    {
        return validChatID != 0;
    }

    private Harbor harbor
    {
        get
        {
            // The harbor is looked up on every access, not cached.
            return SceneManager.instance.mapElements.Get<Harbor>(MapElement.Type.harbor);
        }
    }

    private Ship harborShip
    {
        get
        {
            return harbor.harborShip;
        }
    }
}
