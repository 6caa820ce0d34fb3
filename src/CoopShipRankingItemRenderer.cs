/*
 * Renders one ranking row from a CoopShipRankingItemData, which is a plain name and point pair.
 * The point is formatted through the localization number formatter.
 */
using UnityEngine.UI;


public class CoopShipRankingItemRenderer : BaseItemRenderer {
    public TextLocalization playerName;
    public Text point;


    public override void SetData(object data) {
        // The as cast yields null for any other type, so this renderer needs
        // CoopShipRankingItemData.
        CoopShipRankingItemData _data = data as CoopShipRankingItemData;
        playerName.SetText(false, _data.playerName);
        point.text = _localization.GetNumbers(_data.point, false);
    }
}


public class CoopShipRankingItemData{
    public string playerName;
    public int point;


    public CoopShipRankingItemData(string playerName, int point){
        this.playerName = playerName;
        this.point = point;
    }
}
