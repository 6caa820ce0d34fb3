/// <summary>
/// The trade center building. Its level is what the celebration for its opening looks at; selected
/// when in use, it opens the trade center screen with its offers.
/// </summary>
public class TradeCenter : Building
{
    public override bool Select(bool holdSelect = false)
    {
        if (!base.Select(holdSelect))
            return false;
        // A trade center not yet unlocked (level 0) shows the obstacle screen instead.
        if (!isStationary && state == State.normal && level > 0)
            _navigator.Push(Navigator.ScreenType.tradeCenter, new ScreenArgs(this));
        return true;
    }
}
