/*
 * Displays a product icon in a factory queue, greyed with the given material while the product is
 * locked.
 */
using UnityEngine;
using UnityEngine.UI;


public class FactoryAvailabledQueueItemRenderer : BaseItemRenderer {
	public Material greyMaterial;
	internal Product product;
	
	private Image _icon;
	
	override public void SetData(object data) {
		product = (Product)data;
		icon.enabled = true;
		icon.material = (product.locked) ? greyMaterial : null;
		// The sprite key is the type name with underscores removed, so "a_b" becomes "ab".
		icon.sprite = ResourceManager.GetSprite(product.type.ToString().Replace("_", string.Empty), ResourceManager.AtlasName.gui);
		
	}
	
	/// <summary>
	/// Uses the Image on this same object, fetched on first use and then reused.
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
