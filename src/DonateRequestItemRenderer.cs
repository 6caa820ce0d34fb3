/*
 * Displays one donation request product: its icon, its count, and a selection icon that follows
 * the renderer's selected state.
 */
using UnityEngine;
using UnityEngine.UI;


public class DonateRequestItemRenderer : BaseItemRenderer {

	public Image icon;
	public Image selectedIcon;
	public Text countText;


	private Requirement _data;


	public override  void SetData(object data) {
		StateChange += DonateRequestItemRenderer_StateChange;

		this._data = (Requirement)data;
		this.icon.sprite = ResourceManager.GetSprite (this._data.product.name, ResourceManager.AtlasName.gui);
		// Starts hidden; the state change handler below shows it once the row becomes selected.
		this.selectedIcon.gameObject.SetActive (false);
		this.countText.text = _localization.GetNumbers (this._data.count, false);
	}


	void DonateRequestItemRenderer_StateChange (BaseItemRenderer sender, ListEvent.ListItemStateChangeArgs args)
	{
		// Any state other than selected hides the icon.
		this.selectedIcon.gameObject.SetActive (currentState == States.selected);
	}

}
