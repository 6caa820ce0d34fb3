/*
 * Shows one ship requirement as a localized count beside a GUI-atlas icon named after the product
 * type. SetData stores the requirement, then redraws it.
 */
using UnityEngine.UI;

public class ShipListResourceItemRenderer : BaseItemRenderer
{		
	public Text productCount;
	public Image productIcon;

	private Requirement requirement;

	public override void SetData(object data)
	{				
		requirement = data as Requirement;
		SetAppearance ();
	}

	private void SetAppearance ()
	{
		productCount.text = this._localization.GetNumbers (requirement.count);
		productIcon.sprite = ResourceManager.GetSprite (requirement.product.type.ToString (), ResourceManager.AtlasName.gui);
	}
}
