/*
 * Shows the data as one message; data that isn't a string becomes null.
 */
using UnityEngine;

public class SimpleTooltip : BaseTooltip {
	public TextLocalization messageTextLocalization;
	
	public override void SetData(object data) {
		messageTextLocalization.SetText(true, data as string);
	}
}
