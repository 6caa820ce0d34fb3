/*
 * Residency upgrade screen. Its button starts the upgrade with localization keys, and each refresh
 * either hides the button and shows max-level text or shows the next-level change.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResidencyScreen : LinkedMapElementScreen
{
	public Button upgradeButton;

	public TextLocalization titleText;
	public TextLocalization messageText;

	void Start()
	{
		// Registered once in Start, so the listener is not added again when the screen refreshes.
		upgradeButton.onClick.AddListener( () => Upgrade ( "residency_upgrade_requirements_header", "residency_upgrade_requirements_info", "residency_upgrade_confirm_button" ) );
	}

	protected override void RefershElements()
	{
		upgradeButton.gameObject.SetActive( !building.isMaxedLevel );

		int citizens = residency.population;

		if(building.isMaxedLevel)
		{
			titleText.SetText(true, "residency_upgrade_title_max_level");
			messageText.SetText(true, "residency_upgrade_message_max_level", _localization.GetString(residency.typeString), citizens);
		}
		else
		{
			titleText.SetText(true, "residency_upgrade_title", _localization.GetString(residency.typeString), residency.level, residency.level+1);
			// Population 40 with a populationRatio of 10 gives the values 40 and 50 for the
			// message.
			messageText.SetText(true, "residency_upgrade_message", citizens, citizens + residency.populationRatio);
		}

	}

	/// <summary>
	/// Cast with as, so this is null when the building is not a Residency.
	/// </summary>
	Residency residency { get{ return building as Residency;} }
}
