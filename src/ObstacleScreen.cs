/*
 * Map element screen for removing an obstacle or unlocking another building. It chooses the button
 * art, title and popup texts by whether the building is an Obstacle. RefershElements fills the
 * prefix and popup strings, which the button's click handler later passes to Upgrade. When the
 * upgrade appearance shows, it fires the OnUpgradeCompleted script event for the building and pops
 * all screens.
 */
using UnityEngine;
using UnityEngine.UI;

public class ObstacleScreen : MapElementScreen
{
	public Button upgradeButton;

	public Image upgradeButtonImage;

	public Image upgradeButtonIconImage;

	public TextLocalization titleText;

	/// <summary>
	/// Holds "remove" for obstacles and "unlock" otherwise; it begins every localisation key built
	/// here.
	/// </summary>
	private string prefix;

	private string popupMessage;

	private string popupTitle;

	private void Start()
	{
		upgradeButton.onClick.AddListener(delegate
		{
			// Reads the fields at click time, so it uses the texts stored by the latest refresh.
			Upgrade(popupTitle, popupMessage, prefix + "_popup_button_label");
		});
	}

	protected override void RefershElements()
	{
		prefix = ((building is Obstacle) ? "remove" : "unlock");
		if (building is Obstacle)
		{
			upgradeButtonImage.sprite = ResourceManager.GetSprite("ellipse-red", ResourceManager.AtlasName.gui);
			upgradeButtonIconImage.sprite = ResourceManager.GetSprite("icon-axe", ResourceManager.AtlasName.gui);
			titleText.SetText(true, prefix + "_modal_title");
		}
		else
		{
			upgradeButtonImage.sprite = ResourceManager.GetSprite("ellipse-green", ResourceManager.AtlasName.gui);
			upgradeButtonIconImage.sprite = ResourceManager.GetSprite("icon-upgrade", ResourceManager.AtlasName.gui);
			// Character-type notifications use the _characterized title variant; the localised
			// building type name fills the title.
			titleText.SetText(true, prefix + ((building.assetRules.notifType == "character") ? "_modal_title_characterized" : "_modal_title"), _localization.GetString(building.typeString));
		}
		// Only non-obstacle texts get the localised building type name as an argument.
		popupTitle = ((building is Obstacle) ? _localization.GetString(prefix + "_popup_title") : _localization.GetString(prefix + "_popup_title", _localization.GetString(building.typeString)));
		popupMessage = ((building is Obstacle) ? _localization.GetString(prefix + "_popup_message") : _localization.GetString(prefix + "_popup_message", _localization.GetString(building.typeString)));
	}

	protected override void ShowUpgradeAppearance()
	{
		base.ShowUpgradeAppearance();
		_scriptEngine.FireEvent(new ExecutionContext(building.typeString, building, "OnUpgradeCompleted"));
		_navigator.PopAll();
	}
}
