/// <summary>
/// Groups the delegate types for TribeChatController notices of a co-op event starting, ending and
/// closing, and for ship-choose toast clicks; each passes only the sender.
/// </summary>
public class TribeEvents
{
	#region --- TribeControllers ---
	public delegate void OnCoopEventStartedNotificationReceivedHandler(TribeChatController sender);

	public delegate void OnCoopEventEndedNotificationReceivedHandler(TribeChatController sender);

	public delegate void OnCoopEventClosingNotificationReceivedHandler(TribeChatController sender);
    
    public delegate void ShipChooseToastClickedHandler (TribeChatController sender);

    #endregion
}
