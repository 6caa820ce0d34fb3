/*
 * Fills a shop-view row for a store pack with the same steps as PurchaseItemRenderer, and also
 * resizes the icon to its sprite's pixel size. It sets the icon, title, bonus badge, outcome list,
 * price and, during a price sale, the original price beside redLine. Subscribing to the player's
 * ResourceChange in SetData keeps the exchange price colour current until OnDestroy unsubscribes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;


    public class PurchaseShopViewItemRenderer : BaseItemRenderer
    {
        public Image icon;
        public Image redLine;
        public Image costIcon;
        public ListUI outcomeList;
        public Text costText;
        public TextLocalization title;
        public TextLocalization costTextLoc;
        public TextLocalization originalCostTextLoc;
        public GameObject bonusObject;
        public TextLocalization bonusPercentageText;
        public TextLocalization bonusSaleText;
        

        private StorePack pack;

        public override void SetData(object data)
        {
            pack = data as StorePack;

            _player.ResourceChange += Player_ResourceChangeHandler;

            icon.sprite = ResourceManager.GetSprite(pack.icon, ResourceManager.AtlasName.gui);
            

            // The icon's RectTransform takes the sprite's rect size, so a 128x96 sprite gives a
            // 128x96 icon and icons of different sizes are not stretched to one box.
            icon.GetComponent<RectTransform>().sizeDelta = new Vector2(icon.sprite.rect.width, icon.sprite.rect.height);

            title.SetText(true, "shop_"+pack.key);

            bonusObject.SetActive(haveSale);

		// The percentage is discount times 100, so 0.1 shows 10. With no positive discount the
		// first outcome's bonus is shown, so outcomes must not be empty.
		if (pack.discount>0)
		{
			bonusPercentageText.SetText(true, "store_bonus_percentage", pack.discount*100f);
		}
		else
		{
			bonusPercentageText.SetText(true, "store_bonus_percentage", pack.outcomes[0].bonus*100f);
		}
		bonusSaleText.SetText(true, "store_bonus_sale_text");
            outcomeList.data = new System.Collections.ArrayList(pack.outcomes);

            // Both conditions are needed for "free": a cost count of zero or less and a
            // displayCost of exactly "0".
            if (pack.cost.count <= 0 && pack.displayCost.Equals("0"))
            {
                costTextLoc.SetText(true, "free");
            }
            else if (pack.type == StorePack.Type.iap)
            {
                SetPurchasePack(pack);
            }
            else
            {
                costText.text = "      " + _localization.GetNumbers(pack.cost.count);
            }

            costIcon.gameObject.SetActive(pack.type == StorePack.Type.exchange);
            // Red marks an exchange cost the player cannot cover according to cost.enough; IAP
            // packs are always brown.
            costText.color = GUIUtils.GetColor(pack.type == StorePack.Type.exchange && !pack.cost.enough ? GUIUtils.Colors.red : GUIUtils.Colors.brown);

            if (pack.type == StorePack.Type.exchange)
            {
                costIcon.sprite = ResourceManager.GetSprite(pack.cost.product.name, ResourceManager.AtlasName.gui);
            }

            // redLine and the former price appear only when a price sale is on and originalCost
            // exists with a count different from the current cost. Otherwise both are hidden.
            if (_purchaseManager.haveSaleOnPrice && pack.originalCost != null && pack.originalCost.count != pack.cost.count)
            {
                originalCostTextLoc.gameObject.SetActive(true);
                if (_appController.market == AppConfig.Market.AppStore ||
                _appController.market == AppConfig.Market.GooglePlay)
                {
                    // App-store markets prefer the store's localized price for originalCostKey.
                    // They fall back to the count plus currency when the key is null or empty.
                    if (!string.IsNullOrEmpty(pack.originalCostKey))
                    {
                        originalCostTextLoc.SetText(false, UnityIAPManager.instance.GetProductLocalizedPrice(pack.originalCostKey));
                    }
                    else
                    {
                        originalCostTextLoc.SetText(false, " " + pack.originalCost.count + _purchaseManager.currentCurrency);
                    }
                }
                else
                {
                    originalCostTextLoc.SetText(false, " " + pack.originalCost.count + _purchaseManager.currentCurrency);
                }

                redLine.gameObject.SetActive(true);
            }
            else
            {
                originalCostTextLoc.gameObject.SetActive(false);
                redLine.gameObject.SetActive(false);
            }
        }

        private void SetPurchasePack(StorePack pack)
        {
            if (_appController.market == AppConfig.Market.AppStore ||
                _appController.market == AppConfig.Market.GooglePlay)
            {
                costText.text = UnityIAPManager.instance.GetProductLocalizedPrice(pack.key);
            }
            else
            {

                // Unlike PurchaseItemRenderer, the currency follows the amount after a space, so
                // displayCost "4.99" with currency "USD" gives "4.99 USD".
                string currency = pack.displayCost + " " + _purchaseManager.currentCurrency;

                costTextLoc.SetText(false, currency);
            }
        }

        private bool haveSale
        {
            get
            {
            return _purchaseManager.inSpecialSelling && (pack.haveBonusOnOutcomes || pack.originalCost != null);
            }
        }

        private void Player_ResourceChangeHandler(Player sender, PlayerEvent.PlayerChangesArgs args)
        {
            costText.color = GUIUtils.GetColor(pack.type == StorePack.Type.exchange && !pack.cost.enough ? GUIUtils.Colors.red : GUIUtils.Colors.brown);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Returns early when _player is null, leaving nothing to unsubscribe.
            if (_player == null) return;
            _player.ResourceChange -= Player_ResourceChangeHandler;
        }
}
