/*
 * Presents one store pack in the exchange view: icon, title, outcome list, bonus badge and cost.
 * SetData subscribes to player resource changes, so the cost colour is re-evaluated whenever
 * resources change. OnDestroy removes that subscription. The bonus badge appears only during a
 * special sale, and only for packs with outcome bonuses or an original cost.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ExchangeItemRenderer : NorletraObject
{
	public Image icon;
	public Image costIcon;
	public ListUI outcomeList;
	public Text costText;
	public TextLocalization title;
	public TextLocalization costTextLoc;
	public GameObject bonusObject;
	public TextLocalization bonusPercentageText;
	public TextLocalization bonusSaleText;


	private StorePack pack;


	public void SetData (object data)
	{
		pack = data as StorePack;
		_player.ResourceChange += Player_ResourceChangeHandler;
		icon.sprite = ResourceManager.GetSprite (pack.icon, ResourceManager.AtlasName.gui);
		// Sizes the icon to the sprite's own pixel rect.
		icon.GetComponent<RectTransform> ().sizeDelta = new Vector2 (icon.sprite.rect.width, icon.sprite.rect.height);
		title.SetText (true, "shop_" + pack.key);
		bonusObject.SetActive(haveSale);
		// A positive discount wins; otherwise the first outcome's bonus is shown, so outcomes must
		// not be empty in that case. Either value is multiplied by 100, so 0.25 becomes 25.
		if(pack.discount > 0){
			bonusPercentageText.SetText (true, "store_bonus_percentage", pack.discount * 100);
		}else{
			bonusPercentageText.SetText (true, "store_bonus_percentage", pack.outcomes[0].bonus * 100);
		}
		bonusSaleText.SetText (true, "store_bonus_sale_text");
		outcomeList.data = new ArrayList (pack.outcomes);
		// The free label is used only when the cost count is zero or less and the display cost is
		// the string "0".
		if(pack.cost.count <= 0 && pack.displayCost.Equals("0"))
		costTextLoc.SetText(true, "free");
		costText.text = _localization.GetNumbers (pack.cost.count, false);
		SetCostTextColor ();
		costIcon.sprite = ResourceManager.GetSprite (pack.cost.product.name, ResourceManager.AtlasName.gui);
	}


	bool haveSale{
		get{ return _purchaseManager.inSpecialSelling && (pack.haveBonusOnOutcomes || pack.originalCost != null); }
	}

	void Player_ResourceChangeHandler (Player sender, PlayerEvent.PlayerChangesArgs args)
	{
		SetCostTextColor ();
	}

	public void OnDestroy ()
	{
		if (_player == null)
			return;
		_player.ResourceChange -= Player_ResourceChangeHandler;
	}


	void SetCostTextColor ()
	{
		// White when the player can pay, otherwise orange.
		if (pack.cost.enough) {
			costText.color = Color.white;
		} else {
			costText.color = GUIUtils.GetColor (GUIUtils.Colors.unavailbledOrange);
		}
	}
}
