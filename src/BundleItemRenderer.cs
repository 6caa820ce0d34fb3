/*
 * Fills a store bundle card from a StorePack: an icon sized to its sprite, a localized title, an
 * optional bonus badge, counts for eight resources and the price. The price shows either as one
 * cost or as a struck-through original beside a discounted cost. On the AppStore and GooglePlay
 * markets, prices are localized strings from UnityIAPManager. Other markets format displayCost
 * followed by the current currency.
 */
using UnityEngine;
using UnityEngine.UI;

public class BundleItemRenderer : NorletraObject
{
    public Image icon;
    public TextLocalization title;
    public TextLocalization costTextLoc;
    public TextLocalization costDiscountedTextLoc;
    public TextLocalization originalCostTextLoc;
    public Image redLine;
    public GameObject bonusObject;
    public TextLocalization bonusPercentageText;
    public TextLocalization bonusSaleText;
    public Text gemOutcomeText;
    public Text goldOutcomeText;
    public Text axeOutcomeText;
    public Text ropeOutcomeText;
    public Text brickOutcomeText;
    public Text trowelOutcomeText;
    public Text boxOutcomeText;
    public Text pinOutcomeText;

    StorePack pack;

    public void SetData(object data)
    {
        // Every count is reset to zero first, so a resource missing from this pack shows 0 and not
        // the previous pack's value.
        gemOutcomeText.text = goldOutcomeText.text = axeOutcomeText.text = ropeOutcomeText.text = brickOutcomeText.text = trowelOutcomeText.text = boxOutcomeText.text = pinOutcomeText.text = _localization.GetNumbers(0);
        // The as cast yields null for data that is not a StorePack, and the next line would then
        // throw.
        pack = data as StorePack;

        icon.sprite = ResourceManager.GetSprite(pack.icon, ResourceManager.AtlasName.gui);
        // The icon is resized to the sprite's own pixel size.
        icon.GetComponent<RectTransform>().sizeDelta = new Vector2(icon.sprite.rect.width, icon.sprite.rect.height);

        title.SetText(true, "bundle_" + pack.key);

        if (pack.discount > 0)
        {
            bonusObject.SetActive(true);
            // The discount is a fraction, so 0.25 is shown as 25.
            bonusPercentageText.SetText(true, "store_bonus_percentage", pack.discount * 100);
            bonusSaleText.SetText(true, "store_bonus_sale_text");
        }
        else
        {
            bonusObject.SetActive(false);
        }
        foreach (var o in pack.outcomes)
        {
            // Outcomes with a product name not listed here are ignored. If a name appears twice,
            // the last count wins.
            switch (o.product.name)
            {
                case "gem":
                    gemOutcomeText.text = _localization.GetNumbers(o.count);
                    break;
                case "money":
                    // Gold is grouped with N0 before localization. For example, 12500 becomes
                    // "12,500" in a culture whose group separator is a comma.
                    goldOutcomeText.text = _localization.GetNumbers(string.Format("{0:N0}", o.count));
                    break;
                case "axe":
                    axeOutcomeText.text= _localization.GetNumbers(o.count);
                    break;
                case "rope":
                    ropeOutcomeText.text = _localization.GetNumbers(o.count);
                    break;
                case "brick":
                    brickOutcomeText.text = _localization.GetNumbers(o.count);
                    break;
                case "trowel":
                    trowelOutcomeText.text = _localization.GetNumbers(o.count);
                    break;
                case "box":
                    boxOutcomeText.text = _localization.GetNumbers(o.count);
                    break;
                case "pin":
                    pinOutcomeText.text = _localization.GetNumbers(o.count);
                    break;
            }
        }

        // The struck-through layout needs a nonzero discount, an original cost, and an original
        // count that differs from the cost. Otherwise the single price is used, even when the
        // bonus badge above is showing.
        if (pack.discount != 0 && pack.originalCost != null && pack.originalCost.count != pack.cost.count)
        {
            originalCostTextLoc.gameObject.SetActive(true);
            costDiscountedTextLoc.gameObject.SetActive(true);
            costTextLoc.gameObject.SetActive(false);

            redLine.gameObject.SetActive(true);
            if (_appController.market == AppConfig.Market.AppStore || _appController.market == AppConfig.Market.GooglePlay)
            {
                // A non-empty originalCostKey shows the store price of that product as the
                // original price. Otherwise the raw original count is formatted.
                if (!string.IsNullOrEmpty(pack.originalCostKey))
                    originalCostTextLoc.SetText(false, UnityIAPManager.instance.GetProductLocalizedPrice(pack.originalCostKey) + "");
                else
                    originalCostTextLoc.SetText(false, string.Format(" {0:N0}", pack.originalCost.count));
            }
            else
            {
                originalCostTextLoc.SetText(false, string.Format(" {0:N0}", pack.originalCost.count));
            }

            // displayCost must be an integer string, because int.Parse throws on anything else.
            costDiscountedTextLoc.SetText(false,
                string.Format(" {0:N0} ", int.Parse(pack.displayCost)) + _purchaseManager.currentCurrency);
        }
        else
        {
            originalCostTextLoc.gameObject.SetActive(false);
            costDiscountedTextLoc.gameObject.SetActive(false);
            costTextLoc.gameObject.SetActive(true);

            redLine.gameObject.SetActive(false);
            // On store markets the shown price is looked up by the pack's own key.
            if (_appController.market == AppConfig.Market.AppStore || _appController.market == AppConfig.Market.GooglePlay)
                costTextLoc.SetText(false, UnityIAPManager.instance.GetProductLocalizedPrice(pack.key) + "");
            else
            {
                var cost = string.Format(" {0:N0} ", int.Parse(pack.displayCost)) +
                           _purchaseManager.currentCurrency;
                costTextLoc.SetText(false, cost);
            }
        }
    }
}
