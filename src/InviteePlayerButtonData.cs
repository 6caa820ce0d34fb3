/// <summary>
/// Holds one invitation reward button's index, achieved and collected flags and reward count.
/// </summary>
public class InviteePlayerButtonData
{
	public int buttonIndex;

	public bool achived;

	public bool collected;

	public int rewardCount;
}
