/*
 * Popup that follows a harbor's passenger ship. Open subscribes to the ship's state and countdown
 * events, and every state change shows only the controls that fit that state. While the ship is
 * waiting, each tick updates the remaining time and the gem price to skip it, which a script
 * formula computes. Accept enrolls, skip finishes free or first asks for gem confirmation, and
 * cancel-confirm sends a network event. Each action disables the buttons until the next refresh,
 * and Closed unsubscribes from the ship.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class HarborPopup : BaseConfirmPopup
{
    public Image reachGemIcon;
    public Button finishReachButton;
    public TextLocalization reachGemText;
    public TextLocalization reachTimeText;
    public TextLocalization enrollmentText;
    public TextLocalization arrivalTimeText;
    [SerializeField]
    private GameObject canceledTxtGobj;
    [SerializeField]
    private Button cancelConfirmBtn;

    private Harbor harbor;
    private RectTransform contentRect;
    /// <summary>
    /// Gem price of skipping the current countdown, recomputed on every tick; zero or less means
    /// skipping is free.
    /// </summary>
    private int skipTimeGems;

    /// <summary>
    /// Listeners are attached here rather than in Open, because Unity runs Start only once, so
    /// reopening the popup adds no duplicate handlers.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        finishReachButton.onClick.AddListener(GoingFinishReachButton_ClickHandler);
        cancelConfirmBtn.onClick.AddListener(cancelConfirmButton_Clicked);
    }

    public override void Open(object data = null)
    {
        base.Open(data);
        contentRect = content.GetComponent<RectTransform>();
        harbor = payload["harbor"] as Harbor;
        // Open subscribes on every call and only Closed unsubscribes, so each Open needs a
        // matching Closed or the handlers pile up.
        harbor.harborShip.ShipStateChange += Harbor_ShipStateChangeHandler;
        harbor.harborShip.TimeChange += Harbor_TimeChangeHandler;
        RefreshElements();

    }
    private void Harbor_TimeChangeHandler(Ship sender, ShipEvents.ShipTimeChangeArgs args)
    {
        // Ticks in other states are ignored, since only the waiting state shows the countdown.
        if (args.state == Ship.State.noShipWaiting)
        {
            GoingTimeChanged(args.countdownRemaining);
        }
    }
    private void Harbor_ShipStateChangeHandler(Ship sender, ShipEvents.ShipStateChangeArgs args)
    {
        RefreshElements();
    }
    void RefreshElements()
    {
        // Buttons disabled by an earlier action come back on with every refresh.
        EnableButtons(true);

        if (reachTimeText == null) { Debug.LogError("reachTimeText is null!"); }
        if (enrollmentText == null) { Debug.LogError("enrollmentText is null!"); }
        if (arrivalTimeText == null) { Debug.LogError("arrivalTimeText is null!"); }
        
        // Visibility depends only on the ship state. Waiting shows the reach time and skip button.
        // Can-enroll shows enrollment and accept. Deadline-passed shows arrival time and accept.
        // Canceled shows only the canceled text and its confirm button. Cancel appears in the
        // first three states.
        reachTimeText?.gameObject.SetActive(harbor.harborShip.state == Ship.State.noShipWaiting);
        finishReachButton.gameObject.SetActive(harbor.harborShip.state == Ship.State.noShipWaiting);

        enrollmentText?.gameObject.SetActive(harbor.harborShip.state == Ship.State.noShipCanEnroll);
        acceptButton.gameObject.SetActive(harbor.harborShip.state == Ship.State.noShipCanEnroll || harbor.harborShip.state == Ship.State.shipDeadlinePassed);
        cancelButton.gameObject.SetActive(
            harbor.harborShip.state == Ship.State.noShipCanEnroll || 
            harbor.harborShip.state == Ship.State.noShipWaiting || 
            harbor.harborShip.state == Ship.State.shipDeadlinePassed);
        
        arrivalTimeText?.gameObject.SetActive(harbor.harborShip.state == Ship.State.shipDeadlinePassed);
        canceledTxtGobj.SetActive(harbor.harborShip.state == Ship.State.shipIsCanceled);
        cancelConfirmBtn.gameObject.SetActive(harbor.harborShip.state == Ship.State.shipIsCanceled);

        // Content is 380 high in the deadline-passed state, while the arrival time text is
        // visible, and 300 otherwise.
        contentRect.sizeDelta = new Vector2(contentRect.sizeDelta.x, harbor.harborShip.state == Ship.State.shipDeadlinePassed ? 380 : 300);

        if (harbor.harborShip.state == Ship.State.noShipWaiting)
        {
            // Fills the countdown and price at once instead of waiting for the first tick.
            GoingTimeChanged(harbor.harborShip.countdown_remaining);
        }
    }
    void GoingTimeChanged(int remaining)
    {        
        reachTimeText.SetText(true, "harbor_reach_time", new object[] { Toolbox.ConvertToTimeFormat(remaining) });

        // The formula gets the remaining seconds as variable t. If it returns 0, the gem icon is
        // hidden and the text shows the "free" key.
        skipTimeGems = _scriptEngine.EvaluateFormula("time_to_gems", new KeyValuePair<string, Variant>("t", new Variant(remaining))).AsInt;
        this.reachGemIcon.gameObject.SetActive(skipTimeGems > 0);
        if (skipTimeGems <= 0)
        {
            this.reachGemText.SetText(true, "free");
        }
        else
        {
            // Writes straight to the Text component, bypassing localization keys; only the number
            // goes through the localization number formatter.
            this.reachGemText.GetComponent<Text>().text = "        x" + _localization.GetNumbers(skipTimeGems);
        }         
    }
    private void GoingFinishReachButton_ClickHandler()
    {
        // A free skip calls the accept handler directly. A paid skip opens a consumeGem popup
        // whose accept reuses that same handler.
        if (skipTimeGems <= 0)
        {
            FinishPopup_AcceptHandler(null, new BasePopupArgs(null, null));
            return;
        }

        var payload = new Dictionary<string, object>();
        payload["gemCount"] = skipTimeGems;        
        payload["overlayEnabled"] = true;

        var popup = (SimpleConfirmPopup)_popupManager.Add(PopupManager.PopupType.consumeGem, payload);
        popup.OnAccept += FinishPopup_AcceptHandler;
    }
    
    void cancelConfirmButton_Clicked()
    {
        EnableButtons(false);
        // The building id is sent as a string; the buttons stay disabled until a later state
        // change refreshes them.
        _networkManager.AddEvent("OnHarborCancelConfirmed", new Dictionary<string, string>() { { "buildingId", harbor.id.ToString() } });
    }

    private void FinishPopup_AcceptHandler(BaseConfirmPopup sender, BasePopupArgs args)
    {
        EnableButtons(false);
        // Uses the price computed at the last tick together with the player's pearl value.
        Harbor.SkipDelayAndEnroll(harbor.id, skipTimeGems, _player.pearl);        
    }
    /// <summary>
    /// enroll the harbor passenger ship
    /// </summary>
    protected override void AcceptButton_clicked()
    {
        // A ship past its deadline has left, so the next one may enroll. Buttons stay off until the
        // next state change.
        EnableButtons(false);
        // Checks the state again so that a click in any other state only disables the buttons.
        if (harbor.harborShip.state == Ship.State.noShipCanEnroll || harbor.harborShip.state == Ship.State.shipDeadlinePassed)
        {
            Harbor.Enroll(harbor.id);
        }
    }
    void EnableButtons(bool value)
    {
        acceptButton.interactable = value;
        cancelButton.interactable = value;
        finishReachButton.interactable = value;
        cancelConfirmBtn.interactable = value;

        // The overlay is toggled only when this popup uses one.
        if (overlayEnabled)
            overlay.interactable = value;
    }
    protected override void CancelButton_clicked()
    {
        base.CancelButton_clicked();
        // Closing by cancel or by the overlay also deselects the harbor.
        harbor.DeSelect();
    }
    public override void Closed()
    {
        // Skips unsubscribing if the popup closes before Open has assigned a harbor.
        if (harbor != null)
        {
            // Delegates built from the same method and target compare equal, so these new
            // instances remove the handlers added in Open.
            harbor.harborShip.ShipStateChange -= new ShipEvents.StateChangeHandler(Harbor_ShipStateChangeHandler);
            harbor.harborShip.TimeChange -= new ShipEvents.TimeChangeHandler(Harbor_TimeChangeHandler);
        }
        base.Closed();
    }
    protected override void OverlayClicked()
    {
        base.OverlayClicked();
        harbor.DeSelect();
    }
}
