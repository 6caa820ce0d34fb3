using System.Threading.Tasks;

/// <summary>
/// Shows the city's population on the HUD; citizens flying in from a residency land on its icon.
/// </summary>
public class PopulationIndicator : Indicator
{
    protected override async Task OnMapLoaded()
    {
        await base.OnMapLoaded();
        _player.PopulationGUIUpdate += Player_PopulationGUIUpdateHandler;
        UpdateLabel(_player.population.ToString());
    }

    private void Player_PopulationGUIUpdateHandler(Player sender, PlayerEvent.PlayerGUIUpdateArgs args)
    {
        UpdateLabel(_player.population.ToString());
        if (args.hasAnimation)
        {
            PunchAnimation();
        }
    }
}
