/// <summary>
/// The player's money shown inside a screen (the shop): follows the money only while the screen
/// is open.
/// </summary>
public class ScreenMoneyIndicator : Indicator
{
    public void RefreshOnOpen()
    {
        // The screen may be set more than once while open; the handler is kept only once.
        _player.MoneyGUIUpdate -= Player_MoneyGUIUpdateHandler;
        _player.MoneyGUIUpdate += Player_MoneyGUIUpdateHandler;
        UpdateLabel(_player.money.ToString());
    }

    public void ClearOnClose()
    {
        _player.MoneyGUIUpdate -= Player_MoneyGUIUpdateHandler;
    }

    private void Player_MoneyGUIUpdateHandler(Player sender, PlayerEvent.PlayerGUIUpdateArgs args)
    {
        UpdateLabel(_player.money.ToString());
        if (args.hasAnimation)
        {
            PunchAnimation();
        }
    }
}
