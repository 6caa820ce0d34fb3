/// <summary>
/// Uses the sibling LevelupBuildingItemRenderer's _dataInfo as tooltip data on press and release.
/// </summary>
public class LevelupBuildingItemTooltipTrigger : OrderRequirementTooltipTrigger {
    public override void SetData () {
		LevelupBuildingItemRenderer itemRenderer = GetComponent<LevelupBuildingItemRenderer>();
		data = itemRenderer._dataInfo;
	}
}
