/*
 * Shows a requirement's product sprite with its amount texts and colours the current amount by
 * whether the requirement is met.
 */
using UnityEngine;
using UnityEngine.UI;


public class RequirementItemRenderer : BaseItemRenderer
{
    public Image icon;
    public Text currentText;
    public Text maxText;
    public Color availableColor;

    /// <summary>
    /// NonSerialized keeps Unity from serializing this public field.
    /// </summary>
    [System.NonSerialized]
    public Requirement requirement;

    public override void SetData(object data)
    {
        requirement = (Requirement)data;

        icon.sprite = ResourceManager.GetSprite(requirement.product.name, ResourceManager.AtlasName.gui);

        // Products and random items show held against needed, so 3 held of 5 gives "3" and "/ 5".
        // Other requirements show only the needed count.
        if (requirement.product.isProduct || requirement.product.isRandomItem)
        {
            maxText.text = "/ " + _localization.GetNumbers(requirement.count);
            currentText.text = _localization.GetNumbers(requirement.product.numAvailables);
        }
        else
        {
            maxText.text = string.Empty;
            currentText.text = _localization.GetNumbers(requirement.count);
        }

        // An availableColor left at its default keeps the brown/red pair. Any other colour is used
        // when the requirement is met, and orange otherwise.
        if (availableColor == default(Color))
        {
            currentText.color = GUIUtils.GetColor(requirement.enough ? GUIUtils.Colors.brown : GUIUtils.Colors.red);
        }
        else
        {
            currentText.color = requirement.enough ? availableColor : GUIUtils.GetColor(GUIUtils.Colors.unavailbledOrange);
        }
    }

}
