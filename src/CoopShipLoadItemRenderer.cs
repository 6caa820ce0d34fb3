/*
 * Ship-load slot for the cooperative ship. It listens to that ship's updates from Start until
 * OnDestroy and refreshes itself from the matching order line while the ship is loading. After the
 * base load action, it raises the OnCoopShipLoadSlot script event on the harbor.
 */
using Thrift;
using UnityEngine;

public class CoopShipLoadItemRenderer : ShipLoadItemRenderer
{
    public override void Start()
    {
        base.Start();

        _sceneManager.mapElements.Get<Harbor>(MapElement.Type.harbor).coopShip.Update += CoopItemRenderer_UpdateHandler;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        _sceneManager.mapElements.Get<Harbor>(MapElement.Type.harbor).coopShip.Update -= CoopItemRenderer_UpdateHandler;
    }

    void CoopItemRenderer_UpdateHandler(Ship sender)
    {
        if(sender.state == Ship.State.haveShipLoading){
            // Ship data may be missing in the loading state, and nothing is refreshed then.
            if(sender.shipData == null) return;

            foreach(ShipOrderLine line in sender.shipData.ShipOrderLines){
                // Only the line whose Id equals this slot's product id is taken. It is stamped
                // with the coop ship type before SetData.
                if(productID == line.Id){
                    line.ShipType = coopShipType;
                    SetData(line);
                }
            }
        }
    }

    public override void FireShipLoadSlotEvent(){
        base.FireShipLoadSlotEvent();

        Harbor harbor = _sceneManager.mapElements.Get<Harbor>(MapElement.Type.harbor);
        ExecutionContext context = new ExecutionContext("harbor", harbor, "OnCoopShipLoadSlot");
        // The product type and count come from the line this slot currently shows.
        context.Arguments["product"] = new Variant(shipLine.ProductType);
        context.Arguments["count"] = new Variant(shipLine.ProductCount);
        _scriptEngine.FireEvent(context);
    }
}
