/*
 * Ship variant driven by the coop ship section of a port. Init installs a coop-specific data
 * reader, then forwards harbor cargo updates, port data received through chat, and line loads to
 * that reader. The three static event handlers are removed again in OnDestroy.
 */
using System.Linq;
using Thrift;

public class CoopShip : Ship
{
    public override void Init(PortData data)
    {
        dataReader = new CoopShipPortDataReader(data);
        base.Init(data);
        ShipLineLoadController.OnShipLineLoad += ShipLineLoadController_OnShipLineLoad;
        CoopShipDataChatController.OnShipPortDataReceived += ShipDataChatController_OnShipPortDataReceivedHandler;        
        Harbor.CargoUpdated += Harbor_CargoUpdated;
    }
        
    private void Harbor_CargoUpdated(object sender, CargoData e)
    {
        if (!e.Success)
        {
            return;
        }
        try
        {
            // SingleOrDefault throws InvalidOperationException when more than one port carries
            // coop data. That case is logged and the update is skipped, while finding no such port
            // leaves the reader unchanged.
            PortData coopData = e.Ports.SingleOrDefault(x => x.CoopShipData != null);
            if(coopData != null) dataReader.PortsUpdate(coopData);
        }
        catch (System.InvalidOperationException)
        {
            UnityEngine.Debug.LogError("More than one coop ship received on HarborPullData. Will ignore.");
        }
    }

    private void ShipDataChatController_OnShipPortDataReceivedHandler(ShipDataChatController sender, ChatEvent.ShipDataArgs args)
    {
        dataReader.PortsUpdate(args.portdata);
    }
    private void ShipLineLoadController_OnShipLineLoad(ShipOrderLine sender)
    {
        if (dataReader.data.CoopShipData == null) { return; }
        // Loads are forwarded only for lines that belong to this coop ship's own order lines.
        var currentLine = dataReader.data.CoopShipData.ShipOrderLines.Find(x => x.Id == sender.Id);
        if (currentLine == null)
        {
            return;
        }
        dataReader.ShipLineLoad(sender);
    }

    public override HarborShipData shipData
    {
        get
        {
            return data.CoopShipData;
        }
        set
        {
            data.CoopShipData = value;
        }
    }

    void OnDestroy()
    {
        ShipLineLoadController.OnShipLineLoad -= ShipLineLoadController_OnShipLineLoad;
        CoopShipDataChatController.OnShipPortDataReceived -= ShipDataChatController_OnShipPortDataReceivedHandler;
        Harbor.CargoUpdated -= Harbor_CargoUpdated;
    }
}
