/*
 * Fills a native-ad message item from a NativeAdDataWrapper, with the title, description,
 * call-to-action text and icon. It then reports the ad as shown. Show and Hide toggle the
 * container, and clicks are forwarded to the stored ad.
 */
using UnityEngine;
using UnityEngine.UI;

public class NativeAdMessageItem : NorletraObject {

  public GameObject nativeAdContainer;
  public TextLocalization title;
  public TextLocalization description;
  public TextLocalization callToAction;
  public Image landscapeBanner;
  public Image icon;

  private NativeAdDataWrapper nativeAd;

  public void SetData(object data) {
    // Any exception is only logged. For example, when data is not a NativeAdDataWrapper, the cast
    // gives null, and the resulting exception stops the method before OnShown is called.
    try {
      nativeAd = data as NativeAdDataWrapper;

      title.SetText(false, nativeAd.title);
      description.SetText(false, nativeAd.description);
      callToAction.SetText(false, nativeAd.callToActionText);
      icon.sprite = nativeAd.iconImage;
      
      nativeAd.OnShown();
  
    } catch(System.Exception err) {
      Debug.Log("Error setting native ad item: " + err.Message);
    }
  }

  public void Hide() {
    nativeAdContainer.SetActive(false);
  }

  public void Show() {
    nativeAdContainer.SetActive(true);
  }

  /// <summary>
  /// Relies on SetData having stored an ad first.
  /// </summary>
  public void HandleNativeAdClick() {
    nativeAd.OnClicked();
  }
}
