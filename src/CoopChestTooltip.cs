/*
 * Fills the co-op chest tooltip: the three title fields get fixed localization keys with the true
 * flag, and the three body fields get the gold, silver and bronze scores from a
 * CoopChestTooltipData as plain number strings.
 */
using UnityEngine;

public class CoopChestTooltip : BaseTooltip {
  
  [SerializeField] TextLocalization goldenChestTitle, silverChestTitle, bromzeChestTitle, goldenChestBody, silverChestBody, bromzeChestBody;

  public override void SetData(object data) {
    CoopChestTooltipData chestData = (CoopChestTooltipData) data;
    goldenChestTitle.SetText(true, "coop_golden_chest_tooltip_title");
    silverChestTitle.SetText(true, "coop_silver_chest_tooltip_title");
    bromzeChestTitle.SetText(true, "coop_bronze_chest_tooltip_title");
    goldenChestBody.SetText(false, chestData.goldenScore.ToString ());
    silverChestBody.SetText(false, chestData.silverScore.ToString ());
    bromzeChestBody.SetText(false, chestData.bronzeScore.ToString ());
  }

}
