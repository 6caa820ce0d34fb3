/*
 * Sets a rankings tab's title and icon after the base setup. The title key is "rankings_" plus the
 * board, such as "rankings_xp", with the player's league as the argument, or an empty string at
 * league 0.
 */
using UnityEngine;
using UnityEngine.UI;


    public class RankingsTabButtonItemRenderer : BaseTabButtonItemRenderer
    {
        public override void SetData(object data)
        {
            base.SetData(data);
            RankingTab tab = data as RankingTab;

            if (_player.currentLeague == 0)
            {
                title.SetText(true, "rankings_" + tab.board,string.Empty);
            }
            else
            {
                title.SetText(true, "rankings_" + tab.board, _player.currentLeague);
            }

		icon.sprite = ResourceManager.GetSprite(tab.icon, ResourceManager.AtlasName.gui);
        }
}
