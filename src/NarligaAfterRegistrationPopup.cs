/*
 * Shows a localized congratulation after narliga registration, and on accept pushes the
 * all-rankings screen with the tab that matches the player's current event name.
 */
using System.Collections.Generic;

public class NarligaAfterRegistrationPopup : BaseConfirmPopup
{
    public TextLocalization congrats, info;

    public override void Open(object data = null)
    {
        // The incoming data is not forwarded; the base popup is always opened with null.
        base.Open(null);

        congrats.SetText(true, "narliga_congratulation_message");
        info.SetText(true, "narliga_register_message");
    }

    protected override void AcceptButton_clicked()
    {
        base.AcceptButton_clicked();
        var extra = new Dictionary<string, object>();

        var selectedTab = RankingTab.Types.none;
        var current_event_name = _player.loadedData.CurrentEventName;
        // Any other event name leaves the tab as none, which is still passed on in the screen
        // args.
        switch (current_event_name)
        {
            case "narliga_free":
                selectedTab = RankingTab.Types.narliga_free;
                break;
            case "narliga_paid":
                selectedTab = RankingTab.Types.narliga_paid;
                break;
        }
        extra.Add("selectedTab", selectedTab);
        
        _navigator.Push(Navigator.ScreenType.allrankings, new ScreenArgs(null, extra));
    }
}
