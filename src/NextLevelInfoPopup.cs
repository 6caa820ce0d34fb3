/*
 * Shows progress toward the next level and what that level unlocks. Open sets the slider to the XP
 * gained inside the current level, then fills one list with buildings and another with products
 * unlocked at the next level. The OK button closes the popup with animation.
 */
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class NextLevelInfoPopup : BasePopup
{
    public ListUI buildingList;
    public ListUI productList;
    public CustomSlider slider;
    public Button okButton;

    void Start()
    {
        okButton.onClick.AddListener(() =>
        {
            _popupManager.RemoveWithAnimation(type);
        });
    }

    public override void Open(object data = null)
    {
        slider.minValue = 0;
        int level_max_xp_current =
            _scriptEngine.EvaluateFormula("get_max_xp_by_level", new KeyValuePair<string, Variant>("l", new Variant(_player.level - 1)))
                .AsInt;
        int level_max_xp_next =
            _scriptEngine.EvaluateFormula("get_max_xp_by_level", new KeyValuePair<string, Variant>("l", new Variant(_player.level)))
                .AsInt;
        // The slider covers only the current level's XP band. For example, thresholds of 100 for
        // level-1 and 250 for level give a max of 150, and a player XP of 180 gives a value of 80.
        slider.maxValue = level_max_xp_next - level_max_xp_current;
        slider.value = Player.instance.xp - level_max_xp_current;

        ArrayList buildings = new ArrayList();
        // Only each unlock's key is used, and it is resolved to a building through the assets
        // data.
        var unlockBuilding = _scriptEngine.GetUnlockBuildingsInLevel(_player.level + 1).ToArray();
        foreach (var unlock in unlockBuilding)
        {
            buildings.Add(_appController.assetsData.GetBuilding(unlock.Key));
        }
        buildingList.Invalidate();
        buildingList.data = buildings;

        ArrayList products = new ArrayList();
        var unlockProducts = _scriptEngine.GetUnlockProductsInLevel(_player.level + 1);
        foreach (var unlock in unlockProducts)
        {
            products.Add(new Product(unlock));
        }
        productList.Invalidate();
        productList.data = products;
    }
}
