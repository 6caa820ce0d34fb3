// Stand-in for the Unity engine: UnityEngine.Advertisements (Unity Ads), a plain stand-in for the ad
// network whose rewarded video "plays" at once and reports it finished, and
// UnityEngine.SocialPlatforms, the signed-in user's interface.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        private static bool _initialized;

        public static void Initialize(string gameId)
        {
            _initialized = true;
        }

        public static bool IsReady(string placementId)
        {
            return _initialized;
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            showOptions?.resultCallback?.Invoke(_initialized ? ShowResult.Finished : ShowResult.Failed);
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
    }

    public interface ILocalUser : IUserProfile
    {
    }
}
