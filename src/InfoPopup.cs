/*
 * Popup whose title and message come from localization keys built from the value passed to Open,
 * with an OK button that removes it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class InfoPopup : BasePopup
{
    public TextLocalization title;
    public TextLocalization message;
    public Button okButton;

    void Start()
    {
        this.okButton.onClick.AddListener(delegate () {
            _popupManager.RemoveWithAnimation(this.type);
        });
    }
    public override void Open(object data = null)
    {
        // The base gets null; the data only builds keys. For example, "harbor" gives
        // "harbor_info_popup_title", and null data would throw.
        base.Open(null);

        this.title.SetText(true, data.ToString() + "_info_popup_title");
        this.message.SetText(true, data.ToString() + "_info_popup_message");
    }
}
