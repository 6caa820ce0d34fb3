using System.Collections;
using UnityEngine.UI;

/// <summary>
/// A customer's order: the products it asks for against what the warehouse holds, and the money
/// and xp it pays. Deliver hands them over and the customer, satisfied, leaves; missing products
/// are offered for gems first. Delete refuses the order, and the server sends the next one.
/// </summary>
public class OrderScreen : LinkedMapElementScreen
{
	public ListUI requirementsList;
	public TextLocalization moneyText;
	public TextLocalization xpText;
	public Button deliverButton;
	public Button deleteButton;

	public override void Awake()
	{
		base.Awake();
		deliverButton.onClick.AddListener(Deliver);
		deleteButton.onClick.AddListener(Delete);
	}

	protected override void RefershElements()
	{
		requirementsList.Invalidate(false);
		requirementsList.data = new ArrayList(order.requirements);
		moneyText.SetText(false, _localization.GetNumbers(order.money));
		xpText.SetText(false, _localization.GetNumbers(order.xp));
	}

	void Deliver()
	{
		if (order.feasible)
		{
			Deliver(null);
			return;
		}
		BaseConfirmPopup popup = _popupManager.AddBuyRequirements(order.requirements);
		popup.OnAccept += BuyRequirementsPopup_AcceptHandler;
		popup.OnCancel += BuyRequirementsPopup_CancelHandler;
	}

	/// <summary>
	/// The missing products were bought; args.data holds the gems they cost.
	/// </summary>
	void BuyRequirementsPopup_AcceptHandler(BaseConfirmPopup sender, BaseConfirmPopup.BasePopupArgs args)
	{
		BuyRequirementsPopup_CancelHandler(sender, args);
		Deliver(args);
	}

	void BuyRequirementsPopup_CancelHandler(BaseConfirmPopup sender, BaseConfirmPopup.BasePopupArgs args)
	{
		sender.OnAccept -= BuyRequirementsPopup_AcceptHandler;
		sender.OnCancel -= BuyRequirementsPopup_CancelHandler;
	}

	void Deliver(BaseConfirmPopup.BasePopupArgs args)
	{
		CustomerCharacter customer = this.customer;
		if (!customer.order.Deliver(args))
			return;

		GUIAnimator.Reduce(order.requirements, deliverButton.transform.position);
		GUIAnimator.Achieve(new Requirement(Resource.Type.money.ToString(), order.money), deliverButton.transform.position, 1.5f, 0.5f);
		GUIAnimator.Achieve(new Requirement(Resource.Type.xp.ToString(), order.xp), deliverButton.transform.position, 1.5f, 0.6f);
		customer.Satisfy();
		Close();
	}

	void Delete()
	{
		order.Delete();
		Close();
	}

	CustomerCharacter customer { get { return owner as CustomerCharacter; } }

	Order order { get { return customer.order; } }
}
