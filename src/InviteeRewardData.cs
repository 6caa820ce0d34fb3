/*
 * Pairs an invited player with the inviter gem rewards for phases 1 to 3, each read from the
 * script variable @invitationGemsForInviter.
 */
using System.Collections.Generic;
using Thrift;

public class InviteeRewardData
{
	public InvitedPlayerRecord invitedPlayer;

	public List<int> rewardCountList;

	private int rewardListCount = 3;

	public InviteeRewardData(InvitedPlayerRecord invitedPlayer)
	{
		this.rewardCountList = new List<int>();
		this.invitedPlayer = invitedPlayer;
		ExecutionContext executionContext = new ExecutionContext("player");
		for (int i = 0; i < this.rewardListCount; i++)
		{
			// Phases are 1-based, so list index 0 holds phase 1 and index 2 holds phase 3.
			executionContext.Arguments["phase"] = new Variant(i + 1);
			this.rewardCountList.Add(ScriptEngine.instance.GetVariable("@invitationGemsForInviter", executionContext).AsInt);
		}
	}
}
