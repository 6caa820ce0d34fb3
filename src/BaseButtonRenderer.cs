/*
 * Shows a button whose label is localized from the text key in the BaseButtonData passed to
 * SetData.
 */
using UnityEngine;
using UnityEngine.UI;

public class BaseButtonRenderer : BaseItemRenderer
{
   public Button button;
   public TextLocalization text;
   private BaseButtonData _data;
   public override void SetData(object data)
   {
      this._data = (BaseButtonData)data;
      text.SetText(true, this._data.text);
   }
}
