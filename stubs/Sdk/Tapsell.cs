// Stand-in for the Tapsell ad SDK, a host service: no ad network is reachable here, so every request
// reports that no ad is available and a shown ad finishes unrewarded.
using System;
using UnityEngine;

namespace TapsellSDK
{
	public class TapsellAd
	{
		public string adId;
		public string zoneId;
	}

	public class TapsellError
	{
		public string error;
	}

	public class TapsellAdFinishedResult
	{
		public bool completed;
		public bool rewarded;
	}

	public class TapsellShowOptions
	{
		public const int ROTATION_LOCKED_LANDSCAPE = 2;
		public bool backDisabled;
		public bool immersiveMode;
		public bool showDialog;
		public int rotationMode;
	}

	public class TapsellNativeBannerAd
	{
		public Texture2D iconImage;
		public Texture2D landscapeBannerImage;
		public Texture2D portraitBannerImage;
		public string getTitle() { return ""; }
		public string getDescription() { return ""; }
		public string getCallToAction() { return ""; }
		public void onShown() { }
		public void onClicked() { }
	}

	public static class Tapsell
	{
		private static Action<TapsellAdFinishedResult> rewardListener;

		public static void initialize(string key) { }

		public static void requestAd(string zoneId, bool cached, Action<TapsellAd> onAdAvailable, Action<string> onNoAdAvailable,
			Action<TapsellError> onError, Action<string> onNoNetwork, Action<TapsellAd> onExpiring)
		{
			onNoAdAvailable?.Invoke(zoneId);
		}

		public static void requestNativeBannerAd(MonoBehaviour host, string zoneId, Action<TapsellNativeBannerAd> onRequestFilled,
			Action<string> onNoAdAvailable, Action<TapsellError> onError, Action<string> onNoNetwork)
		{
			onNoAdAvailable?.Invoke(zoneId);
		}

		public static void setRewardListener(Action<TapsellAdFinishedResult> listener)
		{
			rewardListener = listener;
		}

		public static void showAd(TapsellAd ad, TapsellShowOptions options)
		{
			// The result arrives synchronously, inside showAd, with completed and rewarded both
			// false, and goes nowhere if no listener is set; the real SDK reports only after the
			// ad closes.
			rewardListener?.Invoke(new TapsellAdFinishedResult());
		}
	}
}
