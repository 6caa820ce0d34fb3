/*
 * Shows a sign-in option labeled and iconed for Google Play on Android and Game Center on other
 * platforms. Open keeps the bundle and its optional payload. LoadByUsername opens the
 * username/password popup.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;

public class RestorePopup : BasePopup
{
    [SerializeField]
    private Sprite gpImage, gcImage;

    [SerializeField]
    private Text oauthText;
    
    [SerializeField]
    private Image oauthImage;

    void Start()
    {
        oauthText.text = (Application.platform == RuntimePlatform.Android) ? "Google Play" : "Game Center";
        oauthImage.sprite = (Application.platform == RuntimePlatform.Android) ? gpImage : gcImage;
    }

    public override void Open(object data = null)
    {
        base.Open(data);

        // The bundle is reassigned directly from data. Data that is not a dictionary leaves it
        // null and skips the payload lookup.
        bundle = data as Dictionary<string, object>;
        if (bundle != null)
        {
            if (bundle.ContainsKey("payload"))
            {
                payload = bundle["payload"] as Dictionary<string, object>;
            }
        }
    }

    void GPlusConnectFailed(string obj)
    {
    }

    public void LoadByUsername()
    {
        _popupManager.Add(PopupManager.PopupType.userPass);
    }
}
