/*
 * Ship-load slot for the harbor ship, built like the cooperative variant. It follows harbor ship
 * updates from Start until OnDestroy and refreshes from its order line while the ship is loading.
 * After the base load action, it raises OnHarborLoadSlot on the harbor with the product and count.
 */
using Thrift;
using UnityEngine;

public class HarborShipLoadItemRenderer : ShipLoadItemRenderer
{
    public override void Start()
    {
        base.Start();

        _sceneManager.mapElements.Get<Harbor>(MapElement.Type.harbor).harborShip.Update += HarborItemRenderer_UpdateHandler;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        _sceneManager.mapElements.Get<Harbor>(MapElement.Type.harbor).harborShip.Update -= HarborItemRenderer_UpdateHandler;
    }

    void HarborItemRenderer_UpdateHandler(Ship sender)
    {
        if(sender.state == Ship.State.haveShipLoading){
            foreach(ShipOrderLine line in sender.shipData.ShipOrderLines){
                // Only the line whose Id equals this slot's product id is stamped with the harbor
                // ship type and shown.
                if(productID == line.Id){
                    line.ShipType = harborShipType;
                    SetData(line);
                }
            }
        }
    }

    public override void FireShipLoadSlotEvent(){
        base.FireShipLoadSlotEvent();

        Harbor harbor = _sceneManager.mapElements.Get<Harbor>(MapElement.Type.harbor);
        ExecutionContext context = new ExecutionContext("harbor", harbor, "OnHarborLoadSlot");
        // The values come from the line this slot currently shows.
        context.Arguments["product"] = new Variant(shipLine.ProductType);
        context.Arguments["count"] = new Variant(shipLine.ProductCount);
        _scriptEngine.FireEvent(context);
    }
}
