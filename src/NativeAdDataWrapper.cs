/*
 * Wraps a native banner ad so its title, description, call-to-action text and images can be read
 * as plain fields and Sprites, and so shows and clicks are reported back to it. Only Tapsell
 * native banner ads are recognised: the constructor fills the fields from one, and OnShown and
 * OnClicked forward to it by the recorded network.
 */
using System;
using UnityEngine;

public class NativeAdDataWrapper
{
	private enum NativeAdNetworkProviderName
	{
		Tapsell
	}

	public object NativeBannerAdObject;

	public string title;

	public string description;

	public string callToActionText;

	public Sprite portraitBannerImage;

	public Sprite landscapeBannerImage;

	public Sprite iconImage;

	private NativeAdDataWrapper.NativeAdNetworkProviderName network;

	public NativeAdDataWrapper(object nativeAd)
	{
		this.NativeBannerAdObject = nativeAd;
		// Any other ad object is stored but leaves the text and sprite fields null.
		if (this.NativeBannerAdObject is TapsellSDK.TapsellNativeBannerAd)
		{
			this.InitializeAsTapsellNativeAd(this.NativeBannerAdObject as TapsellSDK.TapsellNativeBannerAd);
		}
	}

	public void InitializeAsTapsellNativeAd(TapsellSDK.TapsellNativeBannerAd tapsellNativeAd)
	{
		try
		{
			// Fields are filled in order, so an exception part-way leaves the earlier fields set
			// and the later ones null.
			this.network = NativeAdDataWrapper.NativeAdNetworkProviderName.Tapsell;
			this.title = tapsellNativeAd.getTitle();
			this.description = tapsellNativeAd.getDescription();
			this.callToActionText = tapsellNativeAd.getCallToAction();
			// Each Sprite spans the whole texture with a centred pivot; a 128x64 icon gives
			// Rect(0, 0, 128, 64) and pivot (0.5, 0.5).
			this.iconImage = Sprite.Create(tapsellNativeAd.iconImage, new Rect(0f, 0f, (float)tapsellNativeAd.iconImage.width, (float)tapsellNativeAd.iconImage.height), new Vector2(0.5f, 0.5f));
			this.landscapeBannerImage = Sprite.Create(tapsellNativeAd.landscapeBannerImage, new Rect(0f, 0f, (float)tapsellNativeAd.landscapeBannerImage.width, (float)tapsellNativeAd.landscapeBannerImage.height), new Vector2(0.5f, 0.5f));
			this.portraitBannerImage = Sprite.Create(tapsellNativeAd.portraitBannerImage, new Rect(0f, 0f, (float)tapsellNativeAd.portraitBannerImage.width, (float)tapsellNativeAd.portraitBannerImage.height), new Vector2(0.5f, 0.5f));
		}
		catch (Exception ex)
		{
			// Failures are only logged, so the constructor still returns normally.
			Debug.Log("Error initializing Tapsell Native Ad Data in NativeAdDataWrapper: " + ex.Message);
		}
	}

	public void OnShown()
	{
		NativeAdDataWrapper.NativeAdNetworkProviderName nativeAdNetworkProviderName = this.network;
		if (nativeAdNetworkProviderName == NativeAdDataWrapper.NativeAdNetworkProviderName.Tapsell)
		{
			(this.NativeBannerAdObject as TapsellSDK.TapsellNativeBannerAd).onShown();
		}
	}

	public void OnClicked()
	{
		NativeAdDataWrapper.NativeAdNetworkProviderName nativeAdNetworkProviderName = this.network;
		if (nativeAdNetworkProviderName == NativeAdDataWrapper.NativeAdNetworkProviderName.Tapsell)
		{
			(this.NativeBannerAdObject as TapsellSDK.TapsellNativeBannerAd).onClicked();
		}
	}
}
