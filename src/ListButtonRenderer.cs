/*
 * Item renderer for a list button. It shows a localized label whose key is built from the data's
 * type, and dims the label when the button is inactive.
 */
using UnityEngine;
using UnityEngine.UI;

public class ListButtonRenderer : BaseItemRenderer {

	public Button button;
	public TextLocalization textLocalization;
	public Text text;

	private ListButtonData _data;

	#region implemented abstract members of BaseItemRenderer
	public override void SetData(object data){
		_data = (ListButtonData) data;
		textLocalization.SetText(true, "button_text_" + _data.type.ToString());
		// Only the alpha changes: active buttons get full opacity and inactive ones get 0.5, while
		// the text's RGB is kept.
		if (_data.active) {
			text.color = new Color (text.color.r, text.color.g,	text.color.b, 1);
		}else{
			text.color = new Color (text.color.r, text.color.g,	text.color.b, 0.5f);
		}
	}
	#endregion
}
