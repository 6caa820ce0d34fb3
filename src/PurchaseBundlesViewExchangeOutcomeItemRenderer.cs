/*
 * Shows one bundle outcome as its product's sprite and a count.
 */
using UnityEngine;
using UnityEngine.UI;

public class PurchaseBundlesViewExchangeOutcomeItemRenderer : BaseItemRenderer
{
    public Image icon;
    public TextLocalization countText;

    private Outcome outcome;

    public override void SetData(object data)
    {
        outcome = (Outcome)data;
        icon.sprite = ResourceManager.GetSprite(outcome.product.name, ResourceManager.AtlasName.gui);

        // A count of -1 shows the localized "infinite" text rather than a number.
        if (outcome.count == -1)
        {
            countText.SetText(true, "infinite");
        }
        else
        {
            // N0 adds group separators and drops decimals, so 12500 shows as "12,500" under an
            // en-US culture.
            countText.SetText(false, string.Format("{0:N0}", outcome.count));
        }
    }
}
