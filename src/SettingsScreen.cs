/*
 * Shows a tabbed settings screen and acts on its buttons, which open web pages and send bug
 * reports. Awake fills the tab list and subscribes to its change event. Open then selects the
 * settings tab, and later tab changes reach SetTab. SetTab shows the one panel whose array index
 * equals the tab's enum value and keeps the list selection in step. BugReport compresses and
 * uploads the logs, then opens the configured bug report URL with a query string that describes
 * the upload.
 */
using System.Collections.Generic;
using Renlato.LogHelpers;
using UnityEngine;
using UnityEngine.UI;

public class SettingsScreen : BaseScreen
{
	[SerializeField]
	GameObject[] screens;
	[SerializeField]
	ListUI tabsList;
	internal Tabs selectedTab;

	/// <summary>
	/// The order of these values is significant because SetTab casts a tab to int and uses it as an
	/// index: contact_us is 0, settings is 1 and profile is 2.
	/// </summary>
	internal enum Tabs { contact_us, settings, profile };

	public Button BugReportButton;
    public GameObject BugReportButtonInsideTextObj;
    public GameObject BugReportButtonIconObj;
    public GameObject BugReportButtonWaitingImageObj;

    void Awake()
	{

		tabsList.Change += TabsList_ChangedHandler;
		// The items are listed in enum order, so the list's selected item matches the panel index.
		tabsList.data = new System.Collections.ArrayList() { Tabs.contact_us, Tabs.settings, Tabs.profile };
	}

	public override void Open(ScreenArgs args = null)
	{
		base.Open(args);

		// Every open resets the screen to the settings tab, whichever tab was showing before.
		SetTab (SettingsScreen.Tabs.settings);
	}

	private void TabsList_ChangedHandler(ListUI sender, ListEvent.ListChangeEventArgs args)
	{
		SetTab((Tabs)args.selectedItem);
	}

	/// <summary>
	/// For settings (1), screens[1] is activated and every other panel is deactivated.
	/// </summary>
	void SetTab(Tabs contactus)
	{
		for (int i = 0; i < screens.Length; i++)
		{
			screens[i].SetActive(i == (int)contactus);

		}

		tabsList.selectedIndex = ((int)contactus);
	}

	public void NavigateToURL(string url)
	{
		Application.OpenURL(url);
	}

	public void NavigateToConfigURLs(string url)
	{
		Application.OpenURL(_appController.appConfig.GetURL(url));
	}

	public void NavigateToConfigURLsWithLanguagePart(string url)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();

		// Only en_US gives "en"; every other locale gives "fa".
		data.Add("l", _localization.locale == Localization.Locales.en_US ? "en" : "fa");

		var queryString = "?" + Toolbox.ConvertDicToKeyValueString(data);

		Application.OpenURL(_appController.appConfig.GetURL(url) + queryString);
	}

	public void OnSpecificItemClicked(string url)
	{
		Application.OpenURL(_appController.appConfig.GetSpecificURL(url));
	}


    public async void BugReport()
    {
        // The button is disabled during the upload so it can't start a second one, and the spinner
        // replaces the text and icon.
        BugReportButton.interactable = false;
        SetAlpha(BugReportButtonInsideTextObj.GetComponent<Text>(), 0);
        SetAlpha(BugReportButtonIconObj.GetComponent<Image>(), 0);
        SetAlpha(BugReportButtonWaitingImageObj.GetComponent<Image>(), 1);

        var logContent = LogCompressor.Compress();

        var result = await LogUploader.UploadAsync(logContent, new LogUploadMetadataModel() { PlayerId = _player.id });

        var data = new Dictionary<string, string>();
        // logKey is sent only after a successful upload, while pid, l and logUploadStatus are
        // always sent.
        if (result.Status == UploadStatus.Success)
        {
            data.Add("logKey", result.Key);
        }

        data.Add("pid", Player.instance.id.ToString());
        data.Add("l", _localization.locale == Localization.Locales.en_US ? "en" : "fa");
        data.Add("logUploadStatus", result.Status.ToString());
        var parametersString = "?" + Toolbox.ConvertDicToKeyValueString(data);        

        Debug.Log($"Log upload result key: {result.Key}, parametersString: {parametersString}");
        Application.OpenURL(_appController.appConfig.GetBugReportURL() + parametersString);

        BugReportButton.interactable = true;
        SetAlpha(BugReportButtonInsideTextObj.GetComponent<Text>(), 1);
        SetAlpha(BugReportButtonIconObj.GetComponent<Image>(), 1);
        SetAlpha(BugReportButtonWaitingImageObj.GetComponent<Image>(), 0);
    }

    /// <summary>
    /// Keeps the RGB channels and replaces only the alpha.
    /// </summary>
    private void SetAlpha(Image image, float a)
    {
        image.color = new Color(image.color.r, image.color.g, image.color.b, a);
    }

    private void SetAlpha(Text text, float a)
    {
        text.color = new Color(text.color.r, text.color.g, text.color.b, a);
    }

	public void OnRateClicked()
	{
		RateUsSystem.instance.Rate();
	}

    
}
