/*
 * Wraps the Metrix SDK as a scene singleton. Initialize must run with an app id before events are
 * sent, and game milestones go out as fixed event slugs that GetSlug looks up by name.
 */
using Analytics;

public class MetrixManager : MonoSingleton<MetrixManager>
{
    public void Initialize(string appID)
    {
        MetrixSDK.Metrix.Initialize(appID);
        UnityEngine.Debug.Log(string.Format(" Metrix has initialized with session num {0}", MetrixSDK.Metrix.GetSessionNum()));
    }

    public void LogPlayerLevel(int playerLevel)
    {
        // Only levels exactly 10 and 20 send an event; other levels send nothing.
        if(playerLevel == 10)
        {
            MetrixSDK.Metrix.NewEvent(GetSlug("reach_level_10"));
        }
        if(playerLevel == 20)
        {
            MetrixSDK.Metrix.NewEvent(GetSlug("reach_level_20"));
        }
    }

    internal void LogPurchaseData(double revenue)
    {
        MetrixSDK.Metrix.NewEvent(GetSlug("purchase"));
        // A purchase sends both a plain event and a revenue entry, each under its own slug.
        MetrixSDK.Metrix.NewRevenue(GetSlug("has_purchased"), revenue);
    }

    private string GetSlug(string eventName)
    {
        string targetSlug;
        switch (eventName)
        {
            case "reach_level_10":
                targetSlug = "xwtoq";
                break;
            case "reach_level_20":
                targetSlug = "cteda";
                break;
            case "has_purchased":
                targetSlug = "srmuo";
                break;
            case "purchase":
                targetSlug = "ikshu";
                break;
            default:
                // An unknown name still returns a string, and the caller sends it as the slug.
                targetSlug = "wrong_event_name";
                break;
        }
        return targetSlug;
    }
}
