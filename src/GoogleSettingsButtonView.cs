/*
 * Paints the social sign-in button on the settings screen. The outer label names the platform, and
 * the colour and inner label show whether the player is connected. The state starts from
 * SocialManager's authenticated flag. Turning it off only clears the local flag and repaints.
 * Turning it on starts authentication and reacts to the result once.
 */
using UnityEngine;
using UnityEngine.UI;
using Norletra;
using Norletra.Models;
using static Events;
using UnityEngine.SocialPlatforms;


public class GoogleSettingsButtonView : NorletraObject
{
	#region public && serializable 

    [SerializeField]
    private Image buttonImage;
    [SerializeField]
    private TextLocalization insideText;
    [SerializeField]
	private TextLocalization outsideText;
    public Color connectColor = Color.green;
    public Color diconnectColor = Color.red;
    #endregion

    #region private method
    /// <summary>
    /// This is a local copy. Disconnecting changes only this flag, and nothing on SocialManager is
    /// called.
    /// </summary>
    private bool authenticated = false;

    void Start ()
    {
        authenticated = SocialManager.instance.authenticated;
        SetButtonAppearance();
	}

    private void SetButtonAppearance()
    {
        // On platforms other than these three, the outer text keeps whatever it already had.
        if (Application.platform == RuntimePlatform.Android)
        {
            outsideText.SetText(true , "settings_button_google");
        }
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            outsideText.SetText(true, "settings_button_game_center");
        }
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            outsideText.SetText(true, "settings_button_windows");
        }

        if (authenticated)
        {
            buttonImage.color = connectColor;
            insideText.SetText(true, "settings_button_connected");
        }
        else
        {
            buttonImage.color = diconnectColor;
            insideText.SetText(true, "settings_button_disconnected");
        }
    }
    #endregion

    #region public method
    public void ToggleGPlusConnect()
    {
        if (authenticated)
        {
            authenticated = false;
            SetButtonAppearance();
        }
        else
        {
            // The handler is attached before Authenticate is called so that a result raised during
            // the call is still caught.
            SocialManager.AuthenticationFinished += SocialManager_AuthenticationFinishedHandler;
            SocialManager.instance.Authenticate(true);
        }
    }

    private void SocialManager_AuthenticationFinishedHandler(ILocalUser sender, SocialEventArgs args)
    {
        // The handler detaches first, so each connect attempt handles exactly one result.
        SocialManager.AuthenticationFinished -= SocialManager_AuthenticationFinishedHandler;
        // Only these two results are acted on. Any other result leaves the button unchanged: an
        // accepted existing account reloads the game, and a duplicated account marks the button
        // connected.
        switch (args.resultType)
        {
            case SocialEventArgs.ResultType.loadExistUserAccepted:
                _gameManager.Reload();
                break;
            case SocialEventArgs.ResultType.duplicatedAccount:
                authenticated = true;
                SetButtonAppearance();
                break;
        }
    }
    #endregion

}
