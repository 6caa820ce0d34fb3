/// <summary>
/// Uses the sibling LevelupProductItemRenderer's product as tooltip data on press and release.
/// </summary>
public class LevelupProductItemTooltipTrigger : OrderRequirementTooltipTrigger {
    public override void SetData () {
		LevelupProductItemRenderer itemRenderer = GetComponent<LevelupProductItemRenderer>();
		data = itemRenderer.product;
	}
}
