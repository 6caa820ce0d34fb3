using Thrift;

/// <summary>
/// What one entry of the coop ship list shows: a ship proposal, and whether the list is waiting for
/// the event to start (then the entry shows its waiting sign instead of the owner tribe's tag).
/// </summary>
public class ShipItemRendererData
{
    public CoopShipProposal shipProposal;
    public bool waitingMode;

    public ShipItemRendererData(CoopShipProposal shipProposal, bool waitingMode)
    {
        this.shipProposal = shipProposal;
        this.waitingMode = waitingMode;
    }
}
