/*
 * On press, collects the count of every requirement whose product is named "money" across all
 * co-op reward checkpoints, in checkpoint order. It wraps that list in CoopChestTooltipData before
 * the base press handler runs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class CoopChestTooltipTrigger : BaseUIToolTipTrigger {

  public override void OnPointerDown(PointerEventData pointerEventData) {
    SetData();
    base.OnPointerDown(pointerEventData);
  }

  public void SetData () {
    List<int> goldenChestRewards = new List<int> ();
    // Example: two checkpoints whose rewards hold money 100 and 300 give the list [100, 300], and
    // other products are skipped.
    foreach (int rewardCheckpoint in CoopManager.instance.coop.GetRewardCheckpoints ()) {
      List<List<Requirement>> coopRewards = CoopManager.instance.coop.GetCoopReward (rewardCheckpoint);
      foreach (List<Requirement> coopReward in coopRewards) {
        foreach (Requirement requirement in coopReward) {
          if (requirement.product.name == "money") {
            goldenChestRewards.Add (requirement.count);
          }
        }
      }
    }
    data = new CoopChestTooltipData (goldenChestRewards);
  }

}
