/*
 * On press, looks up messageKey in localization and passes the resulting string as tooltip data.
 */
using UnityEngine.EventSystems;

public class SimpleTooltipTrigger : BaseUIToolTipTrigger {
	public string messageKey;
	
	public override void OnPointerDown(PointerEventData pointerEventData) {
		SetData();
		base.OnPointerDown(pointerEventData);
	}
	
	public void SetData () {
		data =  _localization.GetString(messageKey);
	}
}
