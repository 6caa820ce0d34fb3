/*
 * Puts the data, taken as a string, into the name label.
 */
using UnityEngine;
using UnityEngine.UI;

public class SuggestionItemRenderer : BaseItemRenderer
{
	public TextLocalization nameText;

	public override void SetData (object data)
	{
		this.nameText.SetText (false, data as string);
	}
}
