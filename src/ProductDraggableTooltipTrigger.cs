/*
 * Shows a product tooltip as soon as the draggable is enabled, unless the product is a tool. It
 * hides the tooltip once the touch moves more than 45 units upward from where the move began.
 */
using UnityEngine;

public class ProductDraggableTooltipTrigger : BaseUIToolTipTrigger {
  private BaseProductDraggable productDraggable;
  private Vector2 startingPos;

  private void Awake() {
    productDraggable = GetComponent<BaseProductDraggable>();
  }

  private void InputManager_MovedHandler(object sender, InputEvent.TouchEventArgs args) {
    // Example: a start y of 100 and a current y of 150 give 50 > 45 and hide the tooltip, while
    // moving downward never hides it.
    if (args.inputPosition.y - startingPos.y > 45f) {
      _tooltipManager.HideToolTip();
    }
  }

  private void Instance_MoveBegan(object sender, InputEvent.TouchEventArgs args) {
    // Unsubscribes itself, so only the first move after subscribing records the start position.
    InputManager.instance.MoveBegan -= Instance_MoveBegan;
    startingPos = args.inputPosition;
  }

  private void OnEnable() {
    if (SetData()) {
      _tooltipManager.ShowToolTip(this, data);
    }
  }

  public override void OnDisable() {
    base.OnDisable();
    InputManager.instance.Moved -= InputManager_MovedHandler;
  }

  public bool SetData () {
    InputManager.instance.Moved += InputManager_MovedHandler;
    InputManager.instance.MoveBegan += Instance_MoveBegan;
    Product p = productDraggable.product;
    if (!p.isTool) {
      data = p;
      return true;
    }
    return false;
  }
}
