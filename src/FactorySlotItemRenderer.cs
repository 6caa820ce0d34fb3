/*
 * Draws one factory slot: a product picture when full, an increase marker when locked, and neither
 * when free.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class FactorySlotItemRenderer : BaseItemRenderer {

	[SerializeField]
	protected Image slotImage;
	
	[SerializeField]
	protected Image productImage;

	[SerializeField]
	protected Image increaseImage;

	protected FactorySlot slot;
	
	override public void SetData(object data) {
		FactorySlot slot = data as FactorySlot;
		// Skips the redraw when nothing visible changed: the state is the same and, for full
		// slots, so is the product type. The first call always draws, because no slot is stored
		// yet.
		if(this.slot != null
		   && this.slot.state == slot.state
		   && (slot.state != FactorySlot.State.full || this.slot.product.type == slot.product.type))
			return;

		this.slot = slot;

		productImage.gameObject.SetActive (this.slot.state == FactorySlot.State.full);
		increaseImage.gameObject.SetActive (this.slot.state == FactorySlot.State.locked);

		if (this.slot.state != FactorySlot.State.free) {
			// Full shows the product sprite and locked shows "plus". A free slot keeps its old
			// sprite, which is hidden anyway.
			productImage.sprite = ResourceManager.GetSprite((this.slot.state == FactorySlot.State.full) ? slot.product.name : "plus", ResourceManager.AtlasName.gui);
		}

	}
}
