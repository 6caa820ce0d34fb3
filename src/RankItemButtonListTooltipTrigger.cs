/*
 * Takes the player record from a sibling RankingItemRenderer. If the renderer or its record is
 * missing, it logs an error and leaves playerRecord unchanged.
 */
using UnityEngine;

public class RankItemButtonListTooltipTrigger : FriendItemButtonListTooltipTrigger {
  protected override void GetPlayerRecord() {
    itemRenderer = GetComponent<RankingItemRenderer>();
    if (itemRenderer == null || (itemRenderer as RankingItemRenderer).GetPlayerRecord() == null) {
      Debug.LogError("Could not get friend's player data.");
      return;
    }
    playerRecord = (itemRenderer as RankingItemRenderer).GetPlayerRecord();
  }
}
