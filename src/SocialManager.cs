using System;
using UnityEngine.SocialPlatforms;

/// <summary>
/// Sign-in with the platform's game service. A plain stand-in here: no such service is reachable,
/// so the player is never signed in and each attempt reports that authentication failed.
/// </summary>
public class SocialManager
{
    private static SocialManager _instance;

    public static SocialManager instance
    {
        get
        {
            if (_instance == null)
                _instance = new SocialManager();
            return _instance;
        }
    }

    public static event Action<ILocalUser, Events.SocialEventArgs> AuthenticationFinished;

    public bool authenticated { get; private set; }

    public void Authenticate(bool userInitiated)
    {
        if (AuthenticationFinished != null)
            AuthenticationFinished(null, new Events.SocialEventArgs(Events.SocialEventArgs.ResultType.authenticationFailed, "No game service is available."));
    }
}
