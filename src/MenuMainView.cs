/*
 * Main build menu view that wires each category button to a caller-supplied callback carrying that
 * category's index, and optionally wires a shop button through the navigator. It also sets a
 * new-item badge on four category buttons. A badge is hidden when its category has nothing
 * available. Otherwise a pref value of 1 shows the plain badge alone, and any other value shows
 * the ellipse badge with the localized count.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class MenuMainView : NorletraObject 
{
    public Button residentials, agriculturals, foods, industrials, decorations, shop;
	public Image residentialsNewBadgeImage, agriculturalsNewBadgeImage, foodsNewBadgeImage, industrialsNewBadgeImage;
	public Text residentialsNewBadgeText, agriculturalsNewBadgeText, foodsNewBadgeText, industrialsNewBadgeText;
	public Sprite newBadge, newBadgeEllipse;

	public void Open()
    {
		SetNewBadgesForEachButton();
    }

	public void SetButtonClickHandlers(Action<int> ShowSubBuildingsScreenByType)
	{
		// Listeners are added, not replaced, so calling this twice fires each callback twice per
		// click.
		residentials.onClick.AddListener( () => { ShowSubBuildingsScreenByType( (int)MenuData.Category.residential); });
		agriculturals.onClick.AddListener( () => { ShowSubBuildingsScreenByType( (int)MenuData.Category.agricultural); });
		foods.onClick.AddListener( () => { ShowSubBuildingsScreenByType( (int)MenuData.Category.food); });
		industrials.onClick.AddListener( () => { ShowSubBuildingsScreenByType( (int)MenuData.Category.industrial); });
		decorations.onClick.AddListener( () => { ShowSubBuildingsScreenByType( (int)MenuData.Category.decoration); });

		// The formula is checked once, at wiring time; a shop click pops the current screen before
		// pushing the purchase screen.
		if (_scriptEngine.EvaluateFormula("is_shop_button_active_in_menu_test").AsBool && shop != null)
			shop.onClick.AddListener( () => { _navigator.Pop(); _navigator.Push(Navigator.ScreenType.purchase); } );
	}

	public void SetNewBadgesForEachButton()
	{
		// Decorations get no badge; pref keys new_badge_0 to new_badge_3 pair with the four
		// categories in this order.
		ConfigureBadgeForBuildingType((int)MenuData.Category.residential, residentialsNewBadgeImage, residentialsNewBadgeText, UserPrefs.prefKey.new_badge_0);
		ConfigureBadgeForBuildingType((int)MenuData.Category.agricultural, agriculturalsNewBadgeImage, agriculturalsNewBadgeText, UserPrefs.prefKey.new_badge_1);
		ConfigureBadgeForBuildingType((int)MenuData.Category.food, foodsNewBadgeImage, foodsNewBadgeText, UserPrefs.prefKey.new_badge_2);
		ConfigureBadgeForBuildingType((int)MenuData.Category.industrial, industrialsNewBadgeImage, industrialsNewBadgeText, UserPrefs.prefKey.new_badge_3);
	}

	private void ConfigureBadgeForBuildingType(int type, Image newBadgeImage, Text newBadgeText, UserPrefs.prefKey badgeKey)
	{
		if(MenuData.instance[type].numAvailables <= 0)
		{
			newBadgeImage.gameObject.SetActive(false);
			newBadgeText.gameObject.SetActive(false);
		}
		else
		{
			// Example: with 3 available and the pref at 0, the ellipse badge shows the localized
			// text for 3.
			if(UserPrefs.GetInt(badgeKey) == 1)
			{
				newBadgeImage.sprite = newBadge;
				newBadgeImage.gameObject.SetActive(true);
				newBadgeText.gameObject.SetActive(false);
			}
			else
			{
				newBadgeImage.sprite = newBadgeEllipse;
				newBadgeImage.gameObject.SetActive(true);
				newBadgeText.gameObject.SetActive(true);
				newBadgeText.text = _localization.GetNumbers(MenuData.instance[type].numAvailables);
			}
		}
	}
}
