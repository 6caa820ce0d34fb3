/*
 * Takes the player record from a sibling LikersListItemRenderer and gives the record RelationType
 * 3. If the renderer or its record is missing, it logs an error and leaves playerRecord unchanged.
 */
using UnityEngine;

public class LikersItemButtonListTooltipTrigger : FriendItemButtonListTooltipTrigger {

  protected override void GetPlayerRecord() {
    itemRenderer = GetComponent<LikersListItemRenderer>();
    if (itemRenderer == (BaseListItemRenderer)null || (itemRenderer as LikersListItemRenderer).GetPlayerRecord() == null) {
      Debug.LogError("Could not get friend's player data.");
      return;
    }
    playerRecord = (itemRenderer as LikersListItemRenderer).GetPlayerRecord();
    playerRecord.RelationType = 3;
  }
}
