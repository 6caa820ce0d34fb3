using System.Threading.Tasks;

/// <summary>
/// Shows how full the warehouse is, as goods stored over capacity; products flying to the storage
/// land on its icon.
/// </summary>
public class StorageIndicator : Indicator
{
    protected override async Task OnMapLoaded()
    {
        await base.OnMapLoaded();
        _player.ResourceGUIUpdate += Player_ResourceGUIUpdateHandler;
        UpdateStorageLabel();
    }

    private void Player_ResourceGUIUpdateHandler(Player sender, PlayerEvent.PlayerGUIUpdateArgs args)
    {
        UpdateStorageLabel();
        if (args.hasAnimation)
        {
            PunchAnimation();
        }
    }

    private void UpdateStorageLabel()
    {
        UpdateLabel(_player.storage.sum + "/" + _player.storageMaxCapacity);
    }
}
