/*
 * Editing toolbar for a building on the map. On Set it shows only the floor, rotation and delete
 * buttons that the building's asset rules and state allow, and each button forwards its action to
 * the building. Building.EDIT_MODE is raised on every Set and lowered when the screen starts
 * closing.
 */
using UnityEngine;
using UnityEngine.UI;

public class EditModeScreen : MapElementScreen {
	public Button acceptButton;
	public Button rotationButton;
	public Button floorButton;
	public Button deleteButton;
	public TextLocalization titleText;

	void Awake() {
		acceptButton.onClick.AddListener(AcceptButton_clickListener);
		floorButton.onClick.AddListener(FloorButton_clickListener);
		rotationButton.onClick.AddListener(RotationButton_clickListener);
		deleteButton.onClick.AddListener(DeleteButton_clickListener);
	}
	public override void Set(ScreenArgs args = null) {
		base.Set(args);
		if(args != null && args.owner != null) {
			floorButton.gameObject.SetActive(building.assetRules.floorTypes.Length > 1);
			rotationButton.gameObject.SetActive(building.assetRules.rotatable);
			// Delete is offered only for decorative buildings in the normal state.
			deleteButton.gameObject.SetActive(building.GetComponent<Decorative>() != null && building.state == Building.State.normal);
			
			titleText.SetText(true, "edit_modal_title", _localization.GetString(building.typeString));
		} else {
			// With no owner, all optional buttons are hidden and the title gets an empty name.
			Decative();
		}
		Building.EDIT_MODE = true;
	}
	private void Decative() {
		floorButton.gameObject.SetActive(false);
		rotationButton.gameObject.SetActive(false);
		deleteButton.gameObject.SetActive(false);

		titleText.SetText(true, "edit_modal_title", string.Empty);
	}
	private void RotationButton_clickListener() {
		building.DispatchRotateEvent();
	}
	private void FloorButton_clickListener() {
		// The current floor is the tens digit of variation: a variation of 23 gives floor 2, which
		// NextFloor turns into the floor to switch to.
		int prevFloor = (int)System.Math.Floor(building.variation / 10.0);
		int nextFloor = building.assetRules.NextFloor(prevFloor);
		building.DispatchFloorChange(nextFloor);
	}
	private void AcceptButton_clickListener() {
		_navigator.Pop();
	}
	private void DeleteButton_clickListener() {
		// A building whose first construction requirement is gems must be confirmed in a popup
		// before it is destroyed, while others are destroyed at once. In both paths the buttons
		// are hidden afterwards, since the building is gone.
		if(building.constructionRequirements.Count > 0 && building.constructionRequirements[0].product.name.Equals("gem")) {
			CreateConfirmPopUp();
		} else {
			building.DestroyBuilding();
			Decative();
		}
	}
	private void CreateConfirmPopUp() {
		var args = new System.Collections.Generic.Dictionary<string, object>();
		args["overlayEnabled"] = true;
		args["message"] = "confirmButton_removeGemDecoration";

		BaseConfirmPopup popup = (BaseConfirmPopup)_popupManager.Add(PopupManager.PopupType.simpleConfirm, args);
		popup.OnAccept += new BaseConfirmPopup.AcceptHandler(ConfirmRequirementsPopup_AcceptHandler);
	}
	private void ConfirmRequirementsPopup_AcceptHandler(BaseConfirmPopup sender, BaseConfirmPopup.BasePopupArgs args) {
		building.DestroyBuilding();
		Decative();
	}
	internal override void StartClosing() {
		Building.EDIT_MODE = false;
	}
}
