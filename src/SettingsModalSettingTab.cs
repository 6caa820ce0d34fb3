/*
 * A settings tab that mirrors the sound manager's sfx and music flags in two toggles and changes
 * the language after confirmation. The language button opens a simple confirm popup. Accepting
 * flips the locale and reloads the game 0.8 s later through an Invoke by name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SettingsModalSettingTab : NorletraObject
{
    public Button languageButton;
    public ToggleButton sfxButton;
    public ToggleButton musicButton;

    void Start()
    {
        languageButton.onClick.AddListener(this.LanguageButton_OnClickHandler);
        // The flags are ints where 1 means on. Any other value shows the toggle as off, and
        // changing the toggle writes back 1 or 0.
        sfxButton.isOn = this._soundManager.sfxSoundsEnabled == 1;
        sfxButton.onValueChanged.AddListener(this.SfxButton_OnValueChangedHandler);
        musicButton.isOn = this._soundManager.backgroundMusicEnabled == 1;
        musicButton.onValueChanged.AddListener(this.MusicButtonn_OnValueChangedHandler);
    }

    public void LanguageButton_OnClickHandler()
    {
        Dictionary<string, object> bundle = new Dictionary<string, object>()
        {
            { "title" ,"setting_language_title"},
            { "message","setting_language_message"}
        };

        var popup = ((SimpleConfirmPopup)this._popupManager.Add(PopupManager.PopupType.simpleConfirm, bundle));

        popup.OnAccept += ChangeLanguagePopup_AcceptHandler;
    }

    void ChangeLanguagePopup_AcceptHandler(BaseConfirmPopup sender, BaseConfirmPopup.BasePopupArgs args = null)
    {
        // Unsubscribes so this handler runs only once for this popup.
        sender.OnAccept -= ChangeLanguagePopup_AcceptHandler;

        // en_US becomes fa_IR, and every other locale becomes en_US.
        _localization.locale = _localization.locale == Localization.Locales.en_US ? Localization.Locales.fa_IR : Localization.Locales.en_US;

        Invoke("ReloadTimeout", 0.8f);
    }

    void ReloadTimeout()
    {
        this._gameManager.Reload();
    }

    void SfxButton_OnValueChangedHandler(bool isOn)
    {
        this._soundManager.sfxSoundsEnabled = isOn ? 1 : 0;
    }

    void MusicButtonn_OnValueChangedHandler(bool isOn)
    {
        this._soundManager.backgroundMusicEnabled = isOn ? 1 : 0;
    }
}
