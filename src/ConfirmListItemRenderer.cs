/// <summary>
/// Shows the data object's ToString text through the localized label.
/// </summary>
public class ConfirmListItemRenderer : BaseItemRenderer {
    public TextLocalization labelText;

    public override void SetData(object data) {
		labelText.SetText(true, data.ToString());
	}
}
