/*
 * Shows a tooltip on press only when the sibling renderer's product is locked, and hides it on
 * release; the base press and release handlers are not called.
 */
using UnityEngine.EventSystems;

public class SingleFactoryTooltipTrigger : BaseUIToolTipTrigger {
  private FactoryAvailabledSingleItemRenderer itemRenderer;

  private void Awake() {
    itemRenderer = GetComponent<FactoryAvailabledSingleItemRenderer>();
  }

  public override void OnPointerDown(PointerEventData eventData) {
    if (SetData()) {
      _tooltipManager.ShowToolTip(this, data);
    }
  }

  public override void OnPointerUp(PointerEventData eventData) {
    _tooltipManager.HideToolTip();
  }

  public bool SetData () {
    Product p = itemRenderer.product;
    if (p.locked) {
      data = p;
      return true;
    }
    return false;
  }
}
