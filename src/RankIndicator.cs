using System.Threading.Tasks;

/// <summary>
/// Shows the player's rank on the HUD; league points flying in land on it.
/// </summary>
public class RankIndicator : Indicator
{
    protected override async Task OnMapLoaded()
    {
        await base.OnMapLoaded();
        _player.RankChange += Player_RankChangeHandler;
        UpdateLabel(_player.rank.ToString());
    }

    private void Player_RankChangeHandler(Player sender, PlayerEvent.PlayerChangesArgs args)
    {
        // Read from the player: the event's args carry the old and new values swapped.
        UpdateLabel(_player.rank.ToString());
    }
}
