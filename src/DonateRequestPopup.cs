/*
 * Builds a pick list of the products the player has unlocked and reports the one the player
 * selects when the accept button is pressed. Each product is wrapped as a Requirement whose
 * quantity comes from its production level. The list is filled once the open transition finishes,
 * and again whenever a level-up ends, since a new level can unlock more products. Selection
 * arrives through the list's Change event and is held in requestedProduct until accept.
 */
using System;
using System.Collections;
using Thrift;

public class DonateRequestPopup : BaseConfirmPopup {
	public ListUI list;
	ArrayList products;
	ChatMessageData _data;

	private const string LevelOneProductionCount = "1";
	private const string LevelTwoProductionCount = "1.2";
	private const string LevelThreeProductionCount = "1.5";
	private const string LevelFourProductionCount = "1.8";
	private const string LevelFiveProductionCount = "2";
	Requirement requestedProduct;

	void Awake() {
		products = new ArrayList();
	}
	public override void Open(object data = null) {
		base.Open(data);

		list.Change += new ListEvent.ListEventHandler(List_ChangedHandler);
		_trainingManager.OnLevelupEnds += new TrainingManager.LevelupEndsHandler(Player_LevelupUpdateHandler);
	}
	protected override void OnAddTransitionCompleted() {
		base.OnAddTransitionCompleted();
		list.SetVisibilityForScrollableItems(0);

		RefershElements();
	}
	protected void RefershElements() {
		products.Clear();

		// Cleared so that a selection made before a refill cannot be accepted after the list is
		// rebuilt.
		requestedProduct = null;
		// A product is offered only when its unlockLevel is at or below the player's level and its
		// isProduct flag is set.
		foreach(string varName in _scriptEngine.GetAllInstancesOfModel("product")) {
			int unlockLevel = (int)_scriptEngine.GetVariable("@unlockLevel", new ExecutionContext(varName)).AsInt;
			string productionLevel = (string)_scriptEngine.GetVariable("@productionLevel", new ExecutionContext(varName)).AsString;
			Requirement requirement = new Requirement(varName, CalculateCount(productionLevel));

			if(unlockLevel <= _player.level && requirement.product.isProduct == true) {
				products.Add(requirement);
			}
		}
		products.Sort(new ProductSorter());
		list.data = products;
	}
	/// <summary>
	/// Maps the production level text to a quantity, with fewer units for higher levels: "1.5"
	/// gives 3, "2" gives 1, and any unmatched text also gives 1.
	/// </summary>
	private int CalculateCount(string productionLevel) {
		switch(productionLevel) {
			case LevelOneProductionCount: return 10;
			case LevelTwoProductionCount: return 5;
			case LevelThreeProductionCount: return 3;
			case LevelFourProductionCount: return 2;
			case LevelFiveProductionCount: return 1;
			default: return 1;
		}
	}
	private void Player_LevelupUpdateHandler() {
		RefershElements();
	}
	private void List_ChangedHandler(ListUI sender, ListEvent.ListChangeEventArgs args) {
		requestedProduct = (Requirement)args.selectedItem;
	}
	protected override void AcceptButton_clicked() {
		// Without a selection the popup stays open and only shows an alert.
		if(requestedProduct != null) {
			CallAcceptEvent(requestedProduct);
			_popupManager.RemoveWithAnimation(PopupManager.PopupType.donateRequest);
		} else {
			LogManager.instance.Alert("product_not_selected", LogManager.Type.info, GUIUtils.GetColor(GUIUtils.Colors.availabledWhite), LogManager.AlertPosition.middle);
		}
	}
	public override void Closed() {
		list.Change -= new ListEvent.ListEventHandler(List_ChangedHandler);
		list.Invalidate(true);
		base.Closed();
	}

	/// <summary>
	/// Orders by productionLevel from highest to lowest, and for equal levels by unlockLevel from
	/// highest to lowest, because each comparison puts b before a.
	/// </summary>
	public class ProductSorter : IComparer {
		public ProductSorter() {

		}
		public int Compare(object x, object y) {
			Requirement a = (Requirement)x;
			Requirement b = (Requirement)y;
			if(a.product.productionLevel == b.product.productionLevel) {
				return Comparer.Default.Compare(b.product.unlockLevel, a.product.unlockLevel);
			} else {
				return Comparer.Default.Compare(b.product.productionLevel, a.product.productionLevel);
			}
		}
	}
}
