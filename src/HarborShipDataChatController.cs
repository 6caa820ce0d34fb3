/// <summary>
/// On construction it creates a harbor chat connector, sets the sub-channel to ship data,
/// subscribes, and then attaches handlers for ships detected and ships gone. Both handlers have
/// empty bodies, so these events cause no action.
/// </summary>
public class HarborShipDataChatController : ShipDataChatController
{
	private HarborChatConnector harborChatConnector;


	public HarborShipDataChatController()
	{
		harborChatConnector = new HarborChatConnector();
		chatType = ChatWatchdogHandler.SubChannelType.ShipData;
		Subscribe();
		AddListeners();
	}

	public override void AddListeners()
	{
		harborChatConnector.NewHarborShipDetected += HarborChatConnector_newHarborShipDetectedHandler;
		harborChatConnector.HarborShipNoLongerExisted += HarborChatConnector_harborShipNoLongerExistHandler;
	}

	private void HarborChatConnector_harborShipNoLongerExistHandler(HarborChatConnector sender,
		ShipEvents.HarborShipDetectorArgs args)
	{
	}

	private void HarborChatConnector_newHarborShipDetectedHandler(HarborChatConnector sender,
		ShipEvents.HarborShipDetectorArgs args)
	{
	}
}
