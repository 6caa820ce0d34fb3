/*
 * Asks the player to spend a given number of gems, or to watch a reward video instead when the ads
 * manager allows one for that amount. Open reads the amount and button text from the bundle, sets
 * the video button state, then writes the consume message. Accept charges the gems and fires the
 * accept event. A completed video fires the video accept event with the same amount and charges
 * nothing.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

public class ConsumeGemPopup : SimpleConfirmPopup {
    public TextLocalization buttonText;
    public Button tapsellButton;
    public GameObject waitingForServerOverlay;
    private int gemCount;
    private string buttonString = string.Empty;
    private float acceptButtonStartingXPos;
    private RectTransform acceptButtonRectTransform;
    private RectTransform cancelButtonRectTransform;
    private RectTransform tapsellButtonRectTransform;

    /// <summary>
    /// The accept button's starting x serves both as the layout check value and as the shift
    /// distance in ActiveTapsellButton.
    /// </summary>
    void Awake() {
        acceptButtonStartingXPos=acceptButton.GetComponent<RectTransform>().localPosition.x;
        acceptButtonRectTransform=acceptButton.GetComponent<RectTransform>();
        cancelButtonRectTransform=cancelButton.GetComponent<RectTransform>();
        tapsellButtonRectTransform=tapsellButton.GetComponent<RectTransform>();
    }

    protected override void Start() {
        base.Start();
        tapsellButton.onClick.AddListener(AdsButtonClickHandler);
        AdsManager.Instance.OnRewardVideoBecomeAvailable+=AdsManager_OnRewardVideoBecomeAvailableHandler;
    }
    void AdsManager_OnRewardVideoBecomeAvailableHandler(object sender, EventArgs e) {
        ActiveTapsellButton(_adsManager.CanShowRewardVideoAd(gemCount));
        
    }

    public override void Open(object data = null) {
        base.Open(data);
        // The texts are reset on each open so an earlier bundle does not carry over; gemCount is
        // not reset and keeps its last value when the key is absent.
        titleString = string.Empty;
        messageString = "consume_gem";
        buttonString = "consume_gem_button";
        if (bundle.ContainsKey("buttonText")) {
            buttonString = bundle["buttonText"] as string;
        }
        if (bundle.ContainsKey("gemCount")) {
            gemCount = (int) bundle["gemCount"];
        }
        ActiveTapsellButton(_adsManager.CanShowRewardVideoAd(gemCount));
       
        // Written after ActiveTapsellButton, so on open this replaces that method's message; later
        // toggles from the ads event or the video button overwrite it again.
        messageText.SetText(true,messageString,gemCount.ToString());
        buttonText.SetText(true,buttonString,gemCount.ToString());
        waitingForServerOverlay.SetActive(false);
    }
    void AdsButtonClickHandler() {
        AdsButtonClickAsynchronousHandler();
    }
    /// <summary>
    /// The overlay is hidden in finally, after both success and an exception, and an exception is
    /// only logged. When no more videos are allowed today, the video option is withdrawn.
    /// </summary>
    async Task AdsButtonClickAsynchronousHandler() {
        waitingForServerOverlay.SetActive(true);
        bool canWatchAds;
        try {
            canWatchAds = await _adsManager.CanWatchAnyMoreRewardVideosToday();
        } catch (Exception e) {
            Debug.LogException(e);
            return;
        } finally {
            waitingForServerOverlay.SetActive(false);
        }
        if (canWatchAds) {
            _adsManager.ShowRewardVideo(OnAdResultListener);
        }
        else {
            ActiveTapsellButton(false);
        }
        
    }

    protected override void AcceptButton_clicked() {
        // A failed charge leaves the popup open and fires no event.
        if (!_purchaseManager.TryToConsumeGem(gemCount)) return;
        CallAcceptEvent(gemCount);
        _popupManager.RemoveWithAnimation(PopupManager.PopupType.consumeGem);
    }
    void OnAdResultListener(bool isCompleted) {
        if (isCompleted) {
            _adsManager.RewardVideoAdDisplayComplete();
            CallTapsellAcceptEvent(gemCount);
            _popupManager.RemoveWithAnimation(PopupManager.PopupType.consumeGem);
            ActiveTapsellButton(false);
        }
    }
    /// <summary>
    /// Shifts all three buttons left by the starting x when the video button shows and back when it
    /// hides. The accept button sitting at its starting x, or at 0, guards each shift, so repeated
    /// calls with the same flag change nothing.
    /// </summary>
    void ActiveTapsellButton(bool isActive) {
        
        tapsellButton?.gameObject?.SetActive(isActive);
        
        if (isActive) {
            messageText?.SetText(true, "gem_use_or_video_watch_info");
            if (acceptButtonRectTransform.localPosition.x==acceptButtonStartingXPos) {
                acceptButtonRectTransform.localPosition = acceptButtonRectTransform.localPosition - new Vector3(acceptButtonStartingXPos,0f,0f);
                cancelButtonRectTransform.localPosition = cancelButtonRectTransform.localPosition - new Vector3(acceptButtonStartingXPos,0f,0f);
                tapsellButtonRectTransform.localPosition = tapsellButtonRectTransform.localPosition - new Vector3(acceptButtonStartingXPos,0f,0f);
            }
        }
        else {
            messageText?.SetText(true, "gem_use_info");
            if (acceptButtonRectTransform.localPosition.x==0f) {
                acceptButtonRectTransform.localPosition = acceptButtonRectTransform.localPosition + new Vector3(acceptButtonStartingXPos,0f,0f);
                cancelButtonRectTransform.localPosition = cancelButtonRectTransform.localPosition + new Vector3(acceptButtonStartingXPos,0f,0f);
                tapsellButtonRectTransform.localPosition = tapsellButtonRectTransform.localPosition + new Vector3(acceptButtonStartingXPos,0f,0f);
            }
        }
    }
}
