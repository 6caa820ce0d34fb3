/*
 * On press, evaluates @invitationRedeemLevel in a player context whose phase argument is this
 * button's index. It sets the tooltip data to the invitation reward message, localized with that
 * level.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InviteeTooltipTrigger : BaseUIToolTipTrigger{
    public override void OnPointerDown(PointerEventData pointerEventData) {
		SetData();
		base.OnPointerDown(pointerEventData);
	}
	public void SetData () {
		InviteeButtonRenderer inviteeButtonRenderer = GetComponent<InviteeButtonRenderer>();
		ExecutionContext context = new ExecutionContext("player");
		context.Arguments["phase"] = new Variant(inviteeButtonRenderer._data.buttonIndex);
		int inviteeLevel = _scriptEngine.GetVariable("@invitationRedeemLevel", context).AsInt;
		data =  _localization.GetString("popup_notify_progression_invitation_reward_message", inviteeLevel);
	}
}
