/*
 * Renders an outcome as its product sprite plus a count. A count of -1 shows the localized
 * "infinite" text instead of a number.
 */
using UnityEngine;
using UnityEngine.UI;

public class OutcomeItemRenderer : BaseItemRenderer {
	public Image icon;
	public TextLocalization countText;
	public Text bonusText;

	private Outcome outcome;

	#region implemented abstract members of BaseItemRenderer
	public override void SetData (object data){
		outcome = (Outcome) data;
		icon.sprite = ResourceManager.GetSprite (outcome.product.name);
        if (outcome.count == -1) countText.SetText(true, "infinite");
        else
        {
            countText.SetText(false, outcome.count.ToString());
            // The bonus text is optional in the prefab and is visible only when the bonus is above
            // zero.
            if (bonusText != null)
            {
                bonusText.gameObject.SetActive(outcome.bonus > 0f);
                // The bonus is floored from count times bonus, so 10 times 0.25 gives 2.5, which
                // becomes "+2".
                bonusText.text = "+" + _localization.GetNumbers( (Mathf.Floor(outcome.count * outcome.bonus)));
            }
        }
            
	}
	#endregion
}
