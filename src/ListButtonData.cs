/*
 * Names the action a list button performs and whether it is active, which defaults to true.
 */
using System;

public class ListButtonData
{
	public enum Type
	{
		addFriend,
		removeFriend,
		sendGift,
		visitMap,
		tribeInvitation,
		kickFromTribe,
		tribeMemberPromote,
		tribeMemberDemote,
		requestTribeMembership,
		tribeProfileView,
		playerProfileView
	}

	public ListButtonData.Type type;

	public bool active = true;

	public ListButtonData(ListButtonData.Type type, bool active = true)
	{
		this.type = type;
		this.active = active;
	}
}
