/*
 * Fills a resource tooltip with the resource's name, its production time formatted by Toolbox, and
 * a body text built from the localized name of its factory.
 */
using UnityEngine;

public class ResourceTooltip : BaseTooltip {

  [SerializeField] TextLocalization nameTextLocalization;
  [SerializeField] TextLocalization bodyTextLocalization;
  [SerializeField] TextLocalization timeTextLocalization;  

  public override void SetData(object data) {
    Resource resource = (Resource)data;
    nameTextLocalization.SetText(true, resource.name);
    timeTextLocalization.SetText(false, Toolbox.ConvertToTimeFormat(resource.productionTime));
    bodyTextLocalization.SetText(true, "resource_tooltip_body_text", _localization.GetString(resource.factory.ToString()));
  }
}
