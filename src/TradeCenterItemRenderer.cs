/*
 * Renders one trade-center store pack. The key "collected" marks a taken offer: the button, user
 * image and cost icon are hidden, the product icon and count turn grey and the title becomes
 * collected_offer_label. Type purchase shows only the unavailable label. Type none hides the
 * button and stops after the visibility settings. The cost colour follows affordability and is
 * refreshed on each player resource change until OnDestroy unsubscribes.
 */
using UnityEngine;
using UnityEngine.UI;

public class TradeCenterItemRenderer: BaseItemRenderer {

	public Image costIcon;
	public Image productIcon;
    public Image user;
	public Material greyMaterial;

	public TextLocalization titleTextLoc;
	public TextLocalization unavilabledTextLoc;
	public Text count;
	public Text costText;

	public GameObject button;
	private StorePack _data;

	public override void SetData (object data)
	{
		this._data = data as StorePack;

		this.button.SetActive (this._data.key != "collected" && this._data.type != StorePack.Type.none);
		this.productIcon.gameObject.SetActive (this._data.type != StorePack.Type.purchase);
		this.titleTextLoc.gameObject.SetActive (this._data.type != StorePack.Type.purchase);
        this.user.gameObject.SetActive(this._data.key != "collected" && this._data.type != StorePack.Type.none);
		this.unavilabledTextLoc.gameObject.SetActive (this._data.type == StorePack.Type.purchase);
		this.count.gameObject.SetActive (this._data.type != StorePack.Type.purchase);

		if (this._data.type == StorePack.Type.none)
		{
			return;
		}

		this.productIcon.material = this._data.key == "collected"? greyMaterial: null;
		// Subscribed so the cost colour tracks resource changes while the item lives.
		this._player.ResourceChange += Player_ResourceChangeHandler;

		if(this._data.key != "collected") this.titleTextLoc.SetText (true, this._data.key);
		else this.titleTextLoc.SetText (true, "collected_offer_label");

		// Only the first outcome is shown.
		this.productIcon.sprite = ResourceManager.GetSprite (this._data.outcomes [0].product.name);
		this.count.text = "x " + this._localization.GetNumbers (this._data.outcomes [0].count.ToString ());

		if(this._data.key == "collected") this.count.color = Color.grey;
		else this.count.color = Color.white;

		// A cost count of zero or less shows the localized "free" text instead of a number.
		this.costText.text = (this._data.cost.count <= 0)? this._localization.GetString ("free"): this._localization.GetNumbers (this._data.cost.count);
		this.costText.color = GUIUtils.GetColor (this._data.cost.enough ? GUIUtils.Colors.availabledGreen : GUIUtils.Colors.expensiveRed);
		this.costIcon.gameObject.SetActive(this._data.key != "collected");

		if (this._data.key != "collected") {

			this.costIcon.sprite = ResourceManager.GetSprite (this._data.cost.product.name);
		}
	}

	void Player_ResourceChangeHandler (Player sender, PlayerEvent.PlayerChangesArgs args)
	{		
		this.costText.color = GUIUtils.GetColor (this._data.cost.enough ? GUIUtils.Colors.availabledGreen : GUIUtils.Colors.expensiveRed);
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		// With no player there is no subscription to remove.
		if (this._player == null)
		{
            return;
		}

		this._player.ResourceChange -= Player_ResourceChangeHandler;
	}
}
