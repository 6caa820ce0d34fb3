/*
 * Shows a building's name and its localized info text, using the name plus "_info_tooltip" as the
 * key. Data of any type other than BuildingsRules makes the cast throw.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuildingTooltip : BaseTooltip
{
    [SerializeField]
    private TextLocalization nameTextLocalization;
    [SerializeField]
    private TextLocalization bodyTextLocalization;

    public override void SetData(object data)
    {
        BuildingsRules buildingsRules = (BuildingsRules)data;
        nameTextLocalization.SetText(true, buildingsRules.name);
        bodyTextLocalization.SetText(true, this._localization.GetString(buildingsRules.name + "_info_tooltip"));
    }
}
