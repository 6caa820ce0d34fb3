/// <summary>
/// Base for ship chat controllers. It raises OnShipFullyDelivered with itself as sender when asked,
/// reports ship id 0 unless a subclass overrides it, and looks up the scene's harbor on each
/// access.
/// </summary>
public abstract class ShipDataChatController : DataChatController
{
    public delegate void ShipFullyDeliveredHandler(ShipDataChatController sender);
    public event ShipDataChatController.ShipFullyDeliveredHandler OnShipFullyDelivered;

    public void DispatchShipFullyDeliveredEvent()
    {
        if (OnShipFullyDelivered != null)
        {
            OnShipFullyDelivered(this);
        }
    }

    public virtual int GetCurrentShipId()
    {
        return 0;
    }

    protected Harbor harbor
    {
        get
        {
            return SceneManager.instance.mapElements.Get<Harbor>(MapElement.Type.harbor);
        }
    }
}
