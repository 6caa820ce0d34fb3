/*
 * Shows the player's total likes received, set once on map load and then replaced by each
 * like-change event's new value.
 */
using System.Threading.Tasks;
using UnityEngine;

public class LikeIndicator : Indicator
{
    protected override Task OnMapLoaded()
    {
        UpdateLabel(_player.likesReceivedTotal.ToString());

        _player.OnLikeChanged += _player_OnLikeChangedHandler;
        return Task.CompletedTask;
    }

    private void _player_OnLikeChangedHandler(Player sender, PlayerEvent.PlayerChangesArgs args)
    {
        UpdateLabel(args.newValue.ToString());
    }
}
