/*
 * Implements the pointer down and up handler interfaces, so the event system delivers presses and
 * releases to the base trigger logic.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BaseUIToolTipTrigger : BaseToolTipTrigger, IPointerDownHandler, IPointerUpHandler
{
    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
    }
}
