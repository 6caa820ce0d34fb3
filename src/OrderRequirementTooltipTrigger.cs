/*
 * Refreshes tooltip data from the sibling RequirementItemRenderer's product on both press and
 * release, before the base handlers run; subclasses override SetData to read other renderers.
 */
using UnityEngine.EventSystems;

public class OrderRequirementTooltipTrigger : BaseUIToolTipTrigger {
  public override void OnPointerDown(PointerEventData pointerEventData) {
    SetData();
    base.OnPointerDown(pointerEventData);
  }
  public override void OnPointerUp(PointerEventData eventData) {
    SetData();
    base.OnPointerUp(eventData);
  }
  public virtual void SetData () {
    data = GetComponent<RequirementItemRenderer> ().requirement.product;
  }
}
