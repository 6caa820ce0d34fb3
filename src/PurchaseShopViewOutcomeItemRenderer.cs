/*
 * Shows one shop-view outcome as its product sprite and count, with -1 showing the localized
 * "infinite" text.
 */
using UnityEngine;
using UnityEngine.UI;


    public class PurchaseShopViewOutcomeItemRenderer : BaseItemRenderer
    {
        public Image icon;
        public TextLocalization countText;

        private Outcome outcome;

        public override void SetData(object data)
        {
            outcome = (Outcome)data;
            icon.sprite = ResourceManager.GetSprite(outcome.product.name, ResourceManager.AtlasName.gui);

            if (outcome.count == -1)
            {
                countText.SetText(true, "infinite");
            }
            else
            {
                // ToString adds no group separators, so 12500 shows as "12500".
                countText.SetText(false, outcome.count.ToString());
            }
        }
}
