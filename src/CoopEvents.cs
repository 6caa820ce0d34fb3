/// <summary>
/// Groups the delegate types for co-op event notifications; all are parameterless except the
/// state-change and element-animation handlers, which carry a CoopManager.CoopState or a
/// ShipElement.AnimationState.
/// </summary>
public class CoopEvents
{
	public delegate void CoopDataUpdateHandler();

	public delegate void CoopStateChangeHandler (CoopManager.CoopState newState);

	public delegate void CoopTribeScoresUpdateHandler ();

	public delegate void CoopScoreChangeHandler();

	public delegate void CoopNewShipChoosedHandler ();

	public delegate void CoopEventFinishHandler();

	public delegate void CoopShipFullyDelivered ();

	public delegate void CoopElementAnimationStateHandler(ShipElement.AnimationState state);

	public delegate void CoopShoutHandler ();
}
