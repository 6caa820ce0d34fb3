/*
 * Row for one invited player, with a set of reward buttons. SetData derives each button's reached
 * and collected flags from the player's two phase counters. The collect handler pays out every
 * uncollected reward up to the clicked button and reports each payout to the network manager. It
 * then advances the collect phase and redraws the row.
 */
using Fabric.Answers;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class InviteeListItemRenderer : BaseItemRenderer
{
	public TextLocalization playerName;

	[SerializeField] private List<InviteeButtonRenderer> buttonList;

	private InviteeRewardData _data;
	private InviteePlayerButtonData buttonData;

	public override void SetData(object data)
	{
		_data = data as InviteeRewardData;
		playerName.SetText(false, _data.invitedPlayer.Name);
		// rewardCountList needs at least as many entries as buttonList. Button i counts as reached
		// when i < InvitedPlayerPhase and as collected when i < InvitationRewardCollectPhase. For
		// example, phases 2 and 1 give button 1 collected, button 2 ready, and the rest locked.
		for (var i = 0; i < buttonList.Count; i++) {
			buttonData = new InviteePlayerButtonData ();
			buttonData.rewardCount = _data.rewardCountList [i];
			buttonData.buttonIndex = i + 1;
			buttonData.achived = (i < _data.invitedPlayer.InvitedPlayerPhase);
			buttonData.collected = (i < _data.invitedPlayer.InvitationRewardCollectPhase);
			buttonList [i].SetData (buttonData);
			// Removing before adding keeps repeated SetData calls from attaching the handler
			// twice.
			buttonList [i].Collect -= InviteeButton_CollectHandler;
			buttonList [i].Collect += InviteeButton_CollectHandler;
		}
	}

	private void InviteeButton_CollectHandler(InviteeButtonRenderer sender, InviteePlayerButtonData args)
	{
		if(!args.achived)
			return;

        // Detached here; the SetData call below attaches it again.
        sender.Collect -= InviteeButton_CollectHandler;

        if(args.buttonIndex > _data.invitedPlayer.InvitedPlayerPhase)
            return;

        // Earlier uncollected rewards are paid too. With collect phase 1, clicking button 3 pays
        // buttons 2 and 3 and sends two events.
        for(int i = 0; i < args.buttonIndex; i ++)
            if (i >= _data.invitedPlayer.InvitationRewardCollectPhase){
                _player.pearl += buttonList[i]._data.rewardCount;

                GUIAnimator.Achieve(Resource.Type.gem, buttonList[i]._data.rewardCount, buttonList[i].transform.position, 1.5f, 0f, false);
                Dictionary<string, string> args1 = new Dictionary<string, string>();
                args1["relationId"] = _data.invitedPlayer.Id.ToString();
                _networkManager.AddEvent("OnInviteRewardCollect", args1);
            }
        

		_data.invitedPlayer.InvitationRewardCollectPhase = args.buttonIndex;

        SetData(_data);

        // Only a collect on the first button is logged.
        if(args.buttonIndex == 1)
            Answers.LogInvite();
	}

    public InviteeRewardData GetData(){
        return _data;
    }
}
