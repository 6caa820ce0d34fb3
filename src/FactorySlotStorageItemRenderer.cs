/*
 * Factory storage slot that collects its product on touch and bobs a full slot's product a few
 * times. A static index shared by all instances records the slot last dispatched. A touch that
 * stays on or re-enters that slot therefore fires only once, until the pointer leaves it. Collect
 * events go through the owner list's custom event, with the slot and the pointer position.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class FactorySlotStorageItemRenderer : FactorySlotItemRenderer, IPointerEnterHandler {

	internal static int LAST_COLLECTED_INDEX = -1;

	private int punchCount;
	private Vector3 firstProductPos;

	void Awake ()
	{
		this.firstProductPos = this.productImage.transform.localPosition;
	}

	override public void SetData (object data)
	{
		// The base may skip its redraw, but the bobbing is still stopped here and restarted for a
		// full slot.
		base.SetData (data);

		iTween.Stop (this.productImage.gameObject);
		if (this.slot.state != FactorySlot.State.full)
			return;

		punchCount = 0;
		this.PunchPosition ();
	}

	void PunchPosition ()
	{
		// The count rises before the check, so calls 1 to 3 animate and the fourth, coming from
		// the third completion, ends the chain.
		punchCount++;
		if (punchCount > 3)
			return;
		// Restoring the cached position first keeps each punch from starting where the previous
		// one ended.
		this.productImage.transform.localPosition = firstProductPos;
		iTween.PunchPosition (
			this.productImage.gameObject,
			iTween.Hash ("x", this.firstProductPos.x,
				"y", this.firstProductPos.y + 10,
				"time", 2,
				"delay", Random.Range (1f, 3f),
				"oncomplete", "PunchPosition",
				"oncompletetarget", gameObject)
		);
	}

	public void OnPointerEnter (PointerEventData eventData)
	{
		// Entering collects only while a touch is still in progress, so dragging across several
		// slots collects each of them.
		if (_inputManager.lastTouch.phase != InputEvent.TouchEventArgs.Phase.ended) {
			DispachCollectEvent("enter", eventData.position);
		}
	}


	public override void OnPointerDown (PointerEventData eventData)
	{
		base.OnPointerDown (eventData);

		DispachCollectEvent("down", eventData.position);
	}

	public override void OnPointerExit (PointerEventData eventData)
	{
		base.OnPointerExit (eventData);
		// Leaving clears the guard, so the same slot can be collected again.
		if (LAST_COLLECTED_INDEX == index)
			LAST_COLLECTED_INDEX = -1;

	}

	private void DispachCollectEvent(string type, Vector3 position){
		if (this.slot.state != FactorySlot.State.full || LAST_COLLECTED_INDEX == index)
			return;
		LAST_COLLECTED_INDEX = index;
		_owner.DispatchCustomEvent (index, slot, position);

	}

	override public void OnDestroy ()
	{
		base.OnDestroy();
		// Stops the chained punch tween on the product image so it does not run on after the row
		// is destroyed.
		iTween.Stop (this.productImage.gameObject);
	}
}
