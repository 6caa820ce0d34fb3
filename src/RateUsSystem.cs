/// <summary>
/// Asks the player to rate the game: opens its page in the store.
/// </summary>
public class RateUsSystem
{
    private static RateUsSystem _instance;

    public static RateUsSystem instance
    {
        get
        {
            if (_instance == null)
                _instance = new RateUsSystem();
            return _instance;
        }
    }

    public void Rate()
    {
        UnityEngine.Application.OpenURL(AppController.instance.appConfig.GetStoreURL());
    }
}
