/// <summary>
/// Training listener of a caravansary cargo slot; PortOrderItemRenderer gives the slots of the first
/// line the keys "point_order_caravansary_first" to "_fourth".
/// </summary>
public class PortOrderItemRendererTrainingListener : ButtonTrainingListener
{
}
