// Stand-in for the Chartboost ad SDK, a host service: it never initializes and never has a rewarded
// video, so nothing is shown.
using System;

namespace ChartboostSDK
{
	public enum CBPIDataUseConsent
	{
		Unknown = -1,
		NoBehavioral = 0,
		YesBehavioral = 1
	}

	public class CBLocation
	{
		public static readonly CBLocation Default = new CBLocation();
	}

	public static class Chartboost
	{
		public static event Action<bool> didInitialize;
		public static event Action<CBLocation, int> didCompleteRewardedVideo;

		public static void setAutoCacheAds(bool autoCacheAds) { }
		public static void setPIDataUseConsent(CBPIDataUseConsent consent) { }
		public static bool isInitialized() { return false; }
		public static bool hasRewardedVideo(CBLocation location) { return false; }
		public static void cacheRewardedVideo(CBLocation location) { }
		public static void showRewardedVideo(CBLocation location) { }
	}
}
