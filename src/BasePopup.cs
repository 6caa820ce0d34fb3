/*
 * Base for popups: Open reads a Dictionary<string, object> bundle, an optional nested "payload"
 * dictionary and an "overlayEnabled" flag. A click on the enabled overlay asks the popup manager
 * to remove this popup's type with animation, and Closed raises OnClosed carrying that type.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BasePopup : NorletraObject, IPopup
{
    public event PopupEvent.PopupCloseHandler OnClosed;
    public enum SortingLayerOrder
    {
        none,
        firstOrder,
        secondOrder,
        /// <summary>
        /// The values run 0, 1 and 2, then jump to 10.
        /// </summary>
        last = 10
    }
    internal PopupManager.PopupType type;
    public SortingLayerOrder sortingLayerOrder;
    public Button overlay;
    public GameObject content;
    Image overlayImage;
    protected Dictionary<string, object> bundle;
    protected Dictionary<string, object> payload;
    public virtual void Open(object data = null)
    {
        bundle = data as Dictionary<string, object>;
        payload = null;
        if (bundle != null && bundle.ContainsKey("payload"))
        {
            payload = bundle["payload"] as Dictionary<string, object>;
        }
        if (overlay != null)
        {
            overlayEnabled = bundle != null && bundle.ContainsKey("overlayEnabled") && (bool)bundle["overlayEnabled"];
            overlay.interactable = overlayEnabled;
            // Clearing the listeners first keeps repeated opens from stacking click handlers. With
            // no bundle or a false flag, the overlay stays non-interactive.
            overlay.onClick.RemoveAllListeners();
            if (overlayEnabled)
            {
                overlay.onClick.AddListener(OverlayClicked);
            }
        }
    }

    protected virtual void OverlayClicked()
    {
        _popupManager.RemoveWithAnimation(type);
    }

    public void Popup_OverlayAlpha(float value)
    {
        // The overlay Image is looked up once and then cached; only its alpha changes, and RGB is
        // kept.
        if (overlayImage == null && overlay != null)
        {
            overlayImage = overlay.GetComponent<Image>();
        }

        overlayImage.color = new Color(overlayImage.color.r, overlayImage.color.g, overlayImage.color.b, value);
    }

    protected virtual void OnAddTransitionCompleted()
    {

    }

    public virtual void Closed()
    {
        if (OnClosed != null)
        {
            OnClosed(this, new PopupEvent.BasePopupArgs(type));
        }
    }

    public bool overlayEnabled { get; protected set; }
}
