/*
 * Shows a decoration's screen. The delete button destroys the building and pops the screen, and
 * RefershElements sets the title text.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine;

public class DecorationScreen : MapElementScreen {

	public Button deleteButton;
	public TextLocalization titleText;
	
	public override void Open(ScreenArgs args = null)
	{
        // Listeners are cleared before re-adding, so repeated opens leave one delete handler.
        // Deleting also clears them first, which prevents a second destroy.
        deleteButton.onClick.RemoveAllListeners();
        base.Open(args);
        deleteButton.onClick.AddListener(OnDeleteButtonClicked);
	}

    private void OnDeleteButtonClicked()
    {
        deleteButton.onClick.RemoveAllListeners();
        building.DestroyBuilding();
        _navigator.Pop();
	}

    protected override void RefershElements()
    {
		titleText.SetText(true, "confirmButton_removableObjectView");
    }
}
