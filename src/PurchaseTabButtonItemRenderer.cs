/*
 * Draws a purchase-screen tab button whose background and tab image sprites are chosen from the
 * tab's index and its selected or normal state.
 */
using UnityEngine;
using UnityEngine.UI;


    public class PurchaseTabButtonItemRenderer : BaseTabButtonItemRenderer
    {
        public Image tabImage;

        private int tabIndex;

        private void Awake()
        {
		// Caches the button's own Image as the inherited background before any state change uses
		// it.
		background = GetComponent<Image>();
	}

	public override void SetData(object data)
        {
            tabIndex = (int)(NewPurchaseScreen.ViewTypes)data;
            // Repaints at once for the current state, passing disabled as the old state.
            StateChanged(currentState, BaseItemRenderer.States.disabled);
        }

        public override void StateChanged (BaseItemRenderer.States newState, BaseItemRenderer.States oldState)
        {
            base.StateChanged (newState, oldState);

            // Disabled and down states keep whatever sprites were drawn last.
            if (newState == BaseItemRenderer.States.disabled || newState == BaseItemRenderer.States.down)
            {
                return;
            }else{
                string background = newState == BaseItemRenderer.States.selected ? "purchasescreen-tab-selected-background" : "purchasescreen-tab-normal-background";
                this.background.sprite = ResourceManager.GetSprite(background, ResourceManager.AtlasName.gui);

                // For tabIndex 2 this loads "purchasescreen-tab2-selected" when selected and
                // "purchasescreen-tab2-normal" otherwise.
                string tabImageName = newState == BaseItemRenderer.States.selected ? string.Format("purchasescreen-tab{0}-selected",tabIndex) : string.Format("purchasescreen-tab{0}-normal",tabIndex);

                tabImage.sprite = ResourceManager.GetSprite(tabImageName , ResourceManager.AtlasName.gui);

                tabImage.rectTransform.sizeDelta = new Vector2(tabImage.sprite.rect.width, tabImage.sprite.rect.height);
            }
        }
}
