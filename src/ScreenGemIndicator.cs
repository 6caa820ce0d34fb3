/// <summary>
/// The player's gems shown inside a screen (the shop): follows the gem count only while the screen
/// is open.
/// </summary>
public class ScreenGemIndicator : Indicator
{
    public void RefreshOnOpen()
    {
        // The screen may be set more than once while open; the handler is kept only once.
        _player.GemGUIUpdate -= Player_GemGUIUpdateHandler;
        _player.GemGUIUpdate += Player_GemGUIUpdateHandler;
        UpdateLabel(_player.pearl.ToString());
    }

    public void ClearOnClose()
    {
        _player.GemGUIUpdate -= Player_GemGUIUpdateHandler;
    }

    private void Player_GemGUIUpdateHandler(Player sender, PlayerEvent.PlayerGUIUpdateArgs args)
    {
        UpdateLabel(_player.pearl.ToString());
        if (args.hasAnimation)
        {
            PunchAnimation();
        }
    }
}
