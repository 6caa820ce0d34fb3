/*
 * Presents a product unlocked at level-up and scales it in from zero over 0.75 s, after a 0.25 s
 * delay.
 */
using UnityEngine;
using UnityEngine.UI;


public class LevelupProductItemRenderer : BaseItemRenderer {
	public Image _icon;
	internal Product product;
	
	
	override public void SetData(object data) {
		product = (Product)data;
		icon.enabled = true;
		// The sprite key is the type name with underscores removed.
		icon.sprite = ResourceManager.GetSprite(product.type.ToString().Replace("_", string.Empty), ResourceManager.AtlasName.gui);

		iTween.ScaleFrom (gameObject, iTween.Hash (
			"x", 0f,
			"y", 0f,
			"time", 0.75,
			"easeType", iTween.EaseType.easeOutExpo,
			"delay", 0.25
		));
	}
	
	/// <summary>
	/// Falls back to this object's Image when no icon is assigned.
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
