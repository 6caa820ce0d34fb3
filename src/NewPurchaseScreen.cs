/*
 * Purchase screen with three tabbed views (shop, bundles and daily rewards), showing one at a time
 * under a matching title. Set reads an optional selectedTab payload. Open reports the opening to
 * the network manager and to Flurry. When the push transition completes, the stored tab is
 * selected again. Closing resets to the shop tab and hides all views. The tab list items are
 * ViewTypes values, so a selected item casts straight to the tab index.
 */
using System.Collections;
using System.Collections.Generic;
using Analytics;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class NewPurchaseScreen : BaseScreen
{
	public enum ViewTypes
	{
		Shop = 0,
		Bundles = 1,
		DailyRewards = 2
	}

	public PurchaseShopView purchaseShopView;

	public PurchaseBundlesView purchaseBundlesView;

	public PurchaseDailyRewardsView purchaseDailyrewardsView;

	[SerializeField]
	private ListUI tabsList;

	/// <summary>
	/// Position in the tab list, numbered like ViewTypes; it is kept until Closed resets it to 0.
	/// </summary>
	private int tabIndex;

	public TextLocalization title;

	public ScreenGemIndicator gemIndicator;

	public ScreenMoneyIndicator moneyIndicator;

	public Button close;

	/// <summary>
	/// Makes sure the close button listener is added only once, even though Set runs on every
	/// opening.
	/// </summary>
	private bool initialized;

	/// <summary>
	/// Looked up again from the scene's map elements on each access.
	/// </summary>
	private Shop shop
	{
		get
		{
			return SceneManager.instance.mapElements.Get<Shop>(MapElement.Type.shop);
		}
	}

	private void Start()
	{
		tabsList.data = new ArrayList
		{
			ViewTypes.Shop,
			ViewTypes.Bundles,
			ViewTypes.DailyRewards
		};
		tabsList.Change += TabsList_ChangedHandler;
	}

    private void TabsList_ChangedHandler(ListUI sender, ListEvent.ListChangeEventArgs args)
    {
        if (tabIndex != args.selectedIndex)
        {
			// When leaving the daily rewards tab, that view is notified before the switch.
			if (tabIndex == 2)
			{
				purchaseDailyrewardsView.SelectedTabChanged();
			}
            // The items are ViewTypes values, so the cast yields 0, 1 or 2.
            SelectTab((int)args.selectedItem);
        }
    }

    private void SelectTab(int tabIndex)
	{
		tabsList.selectedIndex = tabIndex;
		this.tabIndex = tabIndex;
		if (tabIndex == 0)
		{
			ShowShopView();
		}
		else if (tabIndex == 1)
		{
			ShowBundlesView();
		}
		else if (tabIndex == 2)
		{
			ShowDailyRewardsView();
		}
	}

	private void Initialize()
	{
		if (!initialized)
		{
			close.onClick.AddListener(delegate
			{
				_navigator.Pop();
			});
			initialized = true;
		}
	}

	public override void Open(ScreenArgs args = null)
	{
		base.Open(args);
		SendShopOpenedMessage();
		Analytics.MonoSingleton<Flurry>.Instance.LogEvent("OnShopOpened", new Dictionary<string, string>
		{
			{
				"SpecialOffer",
				_purchaseManager.inSpecialSelling.ToString()
			}
		});
	}

	public override void Set(ScreenArgs args)
	{
		base.Set(args);
		Initialize();
		moneyIndicator.RefreshOnOpen();
		gemIndicator.RefreshOnOpen();
		// Values not defined in ViewTypes are ignored, and the previous tabIndex is kept.
		if (args != null && payload != null && payload.ContainsKey("selectedTab") && System.Enum.IsDefined(typeof(ViewTypes), payload["selectedTab"]))
		{
			tabIndex = (int)payload["selectedTab"];
		}

		// Start fills tabsList.data. Before Start has run, the tab is only stored here, and
		// OnPushTransitionCompleted selects it later.
		if (tabsList.data != null)
		{
			SelectTab(tabIndex);
		}
	}

	public void ShowShopView()
	{
		DisableAllPurchaseViews();
		title.SetText(true, "shop");
		purchaseShopView.gameObject.SetActive(true);
		purchaseShopView.Open();
	}

	private void ShowBundlesView()
	{
		DisableAllPurchaseViews();
		title.SetText(true, "bundles");
		purchaseBundlesView.gameObject.SetActive(true);
		purchaseBundlesView.Open();
	}

	private void ShowDailyRewardsView()
	{
		DisableAllPurchaseViews();
		title.SetText(true, "daily_rewards_title");
		purchaseDailyrewardsView.gameObject.SetActive(true);
		purchaseDailyrewardsView.Open();
	}

	private void DisableAllPurchaseViews()
	{
		purchaseShopView.gameObject.SetActive(false);
		purchaseBundlesView.gameObject.SetActive(false);
		purchaseDailyrewardsView.gameObject.SetActive(false);
	}

	private void SendShopOpenedMessage()
	{
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add("buildingId", shop.id.ToString());
		_networkManager.AddEvent("OnShopOpened", dictionary, false, null, null);
	}

	protected override void OnPushTransitionCompleted()
	{
		base.OnPushTransitionCompleted();
		if (tabIndex == 0)
		{
			purchaseShopView.ScreenPushTransitionCompleted();
		}
		else if (tabIndex == 1)
		{
			purchaseBundlesView.ScreenPushTransitionCompleted();
		}
		// Selects again so that the view matching tabIndex is shown and opened.
		SelectTab(tabIndex);
	}

	internal override void StartClosing()
	{
		purchaseShopView.StartClosing();
		purchaseBundlesView.StartClosing();
	}

	public override void Closed()
	{
		base.Closed();
		moneyIndicator.ClearOnClose();
		gemIndicator.ClearOnClose();
		purchaseShopView.Closed();
		purchaseBundlesView.Closed();
		purchaseDailyrewardsView.Closed();
		// Resets so the next opening starts on the shop tab unless its payload names another.
		tabIndex = 0;
		tabsList.selectedIndex = 0;
		title.SetText(false, string.Empty);
		DisableAllPurchaseViews();
	}
}
