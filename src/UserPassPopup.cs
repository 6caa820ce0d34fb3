using System.Collections.Generic;
using System.Net;
using System.Text;
using UnityEngine.UI;

/// <summary>
/// Restores an account by its user name and password: the server answers with that account's
/// device salt, which replaces this device's, and the game reloads into that player.
/// </summary>
public class UserPassPopup : BaseConfirmPopup
{
    public enum States
    {
        userPass
    }

    public TextLocalization messageText;
    public InputField userField;
    public InputField passField;

    public override void Open(object data = null)
    {
        base.Open(data);
        if (bundle != null && bundle.ContainsKey("message"))
            messageText.SetText(true, (string)bundle["message"]);
    }

    protected override void AcceptButton_clicked()
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>
        {
            { "user", userField.text },
            { "pass", passField.text }
        };
        SendRequestWrapper.Send(_appController.baseURL + "player/recover", Toolbox.ConvertDicToKeyValueStringWithEscape(parameters),
            Recover_Callback, Request.RequestType.POST);
    }

    private void Recover_Callback(NetworkResult result)
    {
        if (result.response != HttpStatusCode.OK)
        {
            LogManager.instance.Alert("recovery_failed", LogManager.Type.info, GUIUtils.GetColor(GUIUtils.Colors.availabledWhite), LogManager.AlertPosition.middle);
            return;
        }
        UserPrefs.SetString(UserPrefs.prefKey.salt, Encoding.UTF8.GetString(result.data));
        base.AcceptButton_clicked();
        _gameManager.ReloadToInGameLoadedPlayer();
    }
}
