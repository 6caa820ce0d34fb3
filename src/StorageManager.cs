/// <summary>
/// Keeps the player's warehouse capacity (Player.storageMaxCapacity) at the capacity of the storage
/// buildings on the map, and reads it again whenever one of them changes state, as an upgrade
/// does.
/// </summary>
public class StorageManager
{
    public StorageManager()
    {
        foreach (Storage storage in SceneManager.instance.mapElements.GetAll<Storage>(MapElement.Type.storage))
        {
            storage.StateChanged += Storage_StateChangedHandler;
        }
        UpdateCapacity();
    }

    private void Storage_StateChangedHandler(Building sender, BuildingEvent.StateArgs args)
    {
        UpdateCapacity();
    }

    private void UpdateCapacity()
    {
        int capacity = 0;
        foreach (Storage storage in SceneManager.instance.mapElements.GetAll<Storage>(MapElement.Type.storage))
        {
            capacity += storage.capacity;
        }
        Player.instance.storageMaxCapacity = capacity;
        // The storage indicator shows the capacity.
        Player.instance.UpdateResourceGUI(false);
    }
}
