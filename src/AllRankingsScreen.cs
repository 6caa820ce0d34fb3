/*
 * Runs the leaderboard screen. Its tabs are built from the script engine's "@ranks" map, plus a
 * tribe tab when a version check allows it. Picking a tab turns on the one RankingView whose
 * position matches the tab's index and passes it the tab data. A tooltip selection swaps the
 * rankings for a tribe profile view, and that view's back button brings the tribe tab back. Set
 * only records the requested tab, which is applied once the push transition completes.
 * Subscriptions made in Awake are removed in OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Thrift;

 
public class AllRankingsScreen : BaseScreen
{

    public Button allLeagues;
    public Button helpButton;
    public TextLocalization headerText;
	public OtherTribeProfileView otherTribeProfileView;
    public GameObject headerImage;

    [SerializeField] private RankingView[] rankings;
    [SerializeField] private ListUI tabButtonsList;
    [SerializeField] private TextLocalization errorText;

    private Dictionary<string, Variant> tabs;
    private List<RankingTab> tabsData;
    
    /// <summary>
    /// Holds the tab requested by Set until OnPushTransitionCompleted applies it.
    /// </summary>
    private RankingTab.Types newTabType = RankingTab.Types.none;
    /// <summary>
    /// The tab currently shown. Setting it back to none forces the next SetSelctedTab call to
    /// redraw instead of returning early.
    /// </summary>
    private RankingTab.Types selectedTabType = RankingTab.Types.none;

	void Awake () 
    {
        // Read once here. Every later UpdateTabsList call rebuilds tabsData from this same map.
        tabs = _scriptEngine.GetVariable("@ranks", new ExecutionContext("league")).AsMap;
        UpdateTabsList();
        helpButton.onClick.AddListener(delegate ()
        {
            // The help popup receives the current tab's enum name, for example "league".
            _popupManager.Add(PopupManager.PopupType.rankingHelp, selectedTabType.ToString());
        });
        allLeagues.onClick.AddListener(ShowAllRankings);
        if (_player != null && _player.tribe != null)
        {
            _player.tribe.DataChanged += Tribe_DataChangedHandler;
        }
        FriendItemButtonListTooltipTrigger.OnToolTipSelectResult += FriendItemButtonListTooltipTrigger_OnToolTipSelectResult;
        OtherTribeProfileView.OnBackButtonClicked += OtherTribeProfileView_OnBackButtonClicked;
    }

	public override void Open(ScreenArgs args = null)
	{
		base.Open(args);
        SendLeaderboardOpenedMessage();
    }


    private void SendLeaderboardOpenedMessage()
    {
        Dictionary<string, string> args = new Dictionary<string, string>();

        // Sends an event with an empty argument dictionary.
        _networkManager.AddEvent("OnLeaderboardOpened", args, false);
    }

    private void OtherTribeProfileView_OnBackButtonClicked()
    {
        DeActiveTribeProfileView();
        UpdateTabsList();
        UpdateTab(RankingTab.Types.tribe);
    }

    private void UpdateTab(RankingTab.Types type)
    {
        // Without this reset, asking for the tab that is already selected would stop at the
        // equality check in SetSelctedTab and leave the rankings hidden.
        selectedTabType = RankingTab.Types.none;
        SetSelctedTab(type);
    }

    private void FriendItemButtonListTooltipTrigger_OnToolTipSelectResult(TribeBaseView.Type type, object data)
    {
        ActiveTribeProfileView(data);
    }

	private void DeActiveTribeProfileView()
	{
		otherTribeProfileView.gameObject.SetActive(false);
	}

	private void ActiveTribeProfileView(object data)
	{

		// Hides every ranking view and the header image, so only the profile is visible.
		otherTribeProfileView.gameObject.SetActive(true);
		otherTribeProfileView.SetData(data);
        foreach (RankingView ranking in rankings)
        {
            ranking.gameObject.SetActive(false);
        }
        headerImage.SetActive(false);
    }

    private void Tribe_DataChangedHandler(Tribe sender)
    {
        UpdateTabsList();
    }

    private void UpdateTabsList()
    {
        tabsData = new List<RankingTab>();
        foreach (KeyValuePair<string, Variant> tab in tabs)
        {
            tabsData.Add(new RankingTab(tab.Value));
        }

		// Adds the tribe tab on top of the scripted tabs only when the script engine reports this
		// version condition.
		if (_scriptEngine.IsScriptVersionLowerThanTribeRankingVersion() == true)
		{
			tabsData.Add(new TribeRankingTab());
		}

		tabButtonsList.data = new ArrayList(tabsData);
        tabButtonsList.Change += TabButtonsList_ChangedHandler;
    }

    private bool IsItTribeTabe(string key)
    {
        return System.Convert.ToInt32(key) == (int)RankType.tribe;
    }

    public override void Set(ScreenArgs args = null)
    {
        base.Set(null);
        TryToSetNewTab(args);
    }

    private void TryToSetNewTab(ScreenArgs args = null)
    {
        // Starts from the current tab, so a missing key keeps it. Any exception, such as null args
        // or payload, or a value that cannot be unboxed to the enum, is swallowed with the same
        // result.
        newTabType = selectedTabType;
        try 
        {
            if (args.payload.ContainsKey("selectedTab"))
            {
                newTabType = (RankingTab.Types)args.payload["selectedTab"];
            }
        }
        catch
        {
        }
    }

    protected override void OnPushTransitionCompleted()
    {
        base.OnPushTransitionCompleted();

        // On a first open with no requested tab, the xp tab is used.
        if (newTabType == RankingTab.Types.none)
        {
            newTabType = RankingTab.Types.xp;
        }
        SetSelctedTab(newTabType);
    }

    void TabButtonsList_ChangedHandler(ListUI sender, ListEvent.ListChangeEventArgs args)
    {
        SetSelctedTab(((RankingTab)args.selectedItem).type);
    }

    void SetSelctedTab(RankingTab.Types _tabType)
    {
        // The button, texts and header image are refreshed before the early return, so reselecting
        // the same tab still restores the header hidden by the profile view.
        allLeagues.gameObject.SetActive(_tabType == RankingTab.Types.league);
        headerText.SetText(true, "ranking_header_" + _tabType.ToString());
        errorText.SetText(true, "ranking_error_" + _tabType.ToString());
        headerImage.SetActive(true);
        if (selectedTabType == _tabType)
        {
            return;
        }

        otherTribeProfileView.gameObject.SetActive(false);
        selectedTabType = _tabType;
        // If no tab has this type, selectedTabType is still updated but the ranking views are left
        // unchanged.
        RankingTab tabToShow = tabsData.Find(x => x.type == _tabType);
        if (tabToShow == null)
        {
            return;
        }

        for (int i = 0; i < rankings.Length; i++)
        {
            // For example, a tab with index 2 shows rankings[2] and hides every other view.
            bool isTabToShow = i == tabToShow.index;
            rankings[i].gameObject.SetActive(isTabToShow);
            if (isTabToShow)
            {
                rankings[i].SetData(tabToShow);
            }
        }

        // The enum's numeric value is used as the list position, so the tab buttons must be in
        // enum order.
        tabButtonsList.selectedIndex = (int)_tabType;  
    }

    public void ShowAllRankings()
    {
        _popupManager.Add(PopupManager.PopupType.leagues, new Dictionary<string, object> {{"overlayEnabled", true}});
    }

	protected override void OnPopTransitionCompleted()
	{
		if (otherTribeProfileView.gameObject.activeSelf)
		{
			DeActiveTribeProfileView();
			// Passing none hides the profile view and clears selectedTabType. The next push then
			// falls back to xp and redraws.
			SetSelctedTab(RankingTab.Types.none);
		}
		base.OnPopTransitionCompleted();
	}

	void OnDestroy()
    {
        if (_player != null && _player.tribe != null)
        {
            _player.tribe.DataChanged -= Tribe_DataChangedHandler;
        }
        FriendItemButtonListTooltipTrigger.OnToolTipSelectResult -= FriendItemButtonListTooltipTrigger_OnToolTipSelectResult;
        OtherTribeProfileView.OnBackButtonClicked -= OtherTribeProfileView_OnBackButtonClicked;
    }

	/// <summary>
	/// Numeric rank types. The key of the tribe entry is compared against tribe = 3.
	/// </summary>
	public enum RankType {like=0, main=1, league=2, tribe=3};
}
