/*
 * Shows a requirement's product sprite, looked up by product name, and its localized count; data
 * is cast directly to Requirement.
 */
using UnityEngine;
using UnityEngine.UI;

public class StorageItemRenderer : BaseItemRenderer
{
	public Image icon;
	public Text countText;

	Requirement _data;

	public override void SetData (object data)
	{
		_data = (Requirement)data;

		this.icon.sprite = ResourceManager.GetSprite (this._data.product.name);
		this.countText.text = this._localization.GetNumbers (this._data.count);
	}
}
