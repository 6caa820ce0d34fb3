/*
 * Displays a product icon for a factory, using the product name plus "Req" as the sprite key and
 * the grey material while the product is locked.
 */
using UnityEngine;
using UnityEngine.UI;


public class FactoryAvailabledSingleItemRenderer : BaseItemRenderer {
	public Material greyMaterial;
	internal Product product;

	private Image _icon;

	override public void SetData(object data) {
		product = data as Product;
		icon.enabled = true;
		icon.material = (product.locked) ? greyMaterial : null;
		icon.sprite = ResourceManager.GetSprite(product.name + "Req", ResourceManager.AtlasName.gui);

	}

	/// <summary>
	/// Uses the Image on this same object, looked up once.
	/// </summary>
	Image icon {
		get {
			if (_icon == null) {
				_icon = GetComponent<Image>();
			}
			return _icon;
		}
	}

}
