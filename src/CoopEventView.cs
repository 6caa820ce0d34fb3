using System.Collections;
using UnityEngine.UI;

/// <summary>
/// The coop event view, opened from the lighthouse: the stage and its time left, the tribe's points
/// against the reward chests, the rewards those points give, and the ship proposals to choose from.
/// A free proposal is chosen by tapping it while the event runs; the go-to-ship button takes the
/// camera to the tribe's coop ship.
/// </summary>
public class CoopEventView : CoopBaseView
{
    public delegate void GoToShipButtonClickedHandler(CoopEventView sender);
    public static event GoToShipButtonClickedHandler GoToShipButtonClicked;

    public TextLocalization titleText;
    public CoopRewardProgressbar rewardProgressbar;
    public ListUI rewardsList;
    public ListUI shipsList;
    public Button goToShipButton;
    public Button closeButton;

    private void Awake()
    {
        goToShipButton.onClick.AddListener(GoToShipButton_ClickHandler);
        closeButton.onClick.AddListener(CloseButton_ClickHandler);
        shipsList.Change += ShipsList_ChangeHandler;
        _coopManager.OnCoopStateChange += CoopManager_OnCoopStateChangeHandler;
        _coopManager.OnCoopDataUpdated += CoopManager_OnCoopDataUpdatedHandler;
    }

    public override void SetData()
    {
        base.SetData();

        CoopManager.CoopState state = _coopManager.GetCoopState();
        titleText.SetText(true, "coop_state_" + state);

        Coop coop = _coopManager.coop;
        int coopPoint = coop.coopPoint;
        rewardProgressbar.InvalidData();
        rewardProgressbar.SetData(new CoopRewardProgressbarData(coopPoint, coop.maxScore(), coop.GetRewardCheckpoints()));

        rewardsList.Invalidate(false);
        rewardsList.data = new ArrayList(coop.GetCoopReward(coopPoint));

        // Before the start the proposals are only shown; the owner tags wait for the event.
        ArrayList ships = new ArrayList();
        if (coop.data.ShipProposals != null)
        {
            foreach (Thrift.CoopShipProposal proposal in coop.data.ShipProposals)
            {
                ships.Add(new ShipItemRendererData(proposal, state == CoopManager.CoopState.WaitingForStart));
            }
        }
        shipsList.Invalidate(false);
        shipsList.data = ships;

        goToShipButton.gameObject.SetActive(harbor.coopShip.shipData != null);
    }

    /// <summary>
    /// A tribe has one ship at a time: a free proposal is asked for only while the tribe has none.
    /// </summary>
    private void ShipsList_ChangeHandler(ListUI sender, ListEvent.ListChangeEventArgs args)
    {
        ShipItemRendererData item = args.selectedItem as ShipItemRendererData;
        if (item.shipProposal.AssignedToTribeId != 0 || !_coopManager.AllowedToCooperate() || harbor.coopShip.shipData != null)
        {
            return;
        }
        CoopShipChooseController.SendShipChooseRequest(item.shipProposal.Id.ToString());
    }

    private void GoToShipButton_ClickHandler()
    {
        if (GoToShipButtonClicked != null)
        {
            GoToShipButtonClicked(this);
        }
        gameObject.SetActive(false);
    }

    private void CloseButton_ClickHandler()
    {
        gameObject.SetActive(false);
    }

    private void CoopManager_OnCoopStateChangeHandler(CoopManager.CoopState newState)
    {
        if (gameObject.activeInHierarchy)
        {
            SetData();
        }
    }

    private void CoopManager_OnCoopDataUpdatedHandler()
    {
        if (gameObject.activeInHierarchy)
        {
            SetData();
        }
    }

    private void OnDestroy()
    {
        if (_coopManager != null)
        {
            _coopManager.OnCoopStateChange -= CoopManager_OnCoopStateChangeHandler;
            _coopManager.OnCoopDataUpdated -= CoopManager_OnCoopDataUpdatedHandler;
        }
    }

    private Harbor harbor
    {
        get { return _sceneManager.mapElements.Get<Harbor>(MapElement.Type.harbor); }
    }
}
