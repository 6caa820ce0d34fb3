/*
 * Renders a PlayerProfileExtensionItem. The label goes through TextLocalization with the flag set
 * to true, and the value is passed as a string to the localization number formatter.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerProfileExtensionItemRenderer : BaseItemRenderer {
    public TextLocalization Label;
    public Text Value;

    private PlayerProfileExtensionItem item;

    #region implemented abstract members of BaseItemRenderer

    public override void SetData(object data)
    {
        item = data as PlayerProfileExtensionItem;

        Label.SetText(true, item.Label);
        Value.text = _localization.GetNumbers(item.Value.ToString());
    }
    #endregion
}
