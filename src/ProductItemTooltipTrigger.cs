/// <summary>
/// Uses the sibling FactoryAvailabledQueueItemRenderer's product as tooltip data on press and
/// release.
/// </summary>
public class ProductItemTooltipTrigger : OrderRequirementTooltipTrigger {
  public override void SetData () {
    FactoryAvailabledQueueItemRenderer itemRenderer = GetComponent<FactoryAvailabledQueueItemRenderer>();
    data = itemRenderer.product;
  }
}
