/*
 * Shows what the player still lacks for each requirement and lets them cover it by spending gems
 * or by watching a reward video. The popup closes itself when either path succeeds. Open builds
 * this shortfall list, prices it with GetRequieredGems, and offers the video button only if the
 * ads manager allows a video for that price. Both the gem path (AcceptButton_clicked) and the
 * video path (AdsButtonClickAsynchronousHandler, then OnAdResultListener) grant every shortfall
 * entry to the player before firing their accept event. ActiveTapsellButton keeps the button row
 * and message in step with whether the video option is offered.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

public class BuyRequirementsPopup : ConfirmRequirementsPopup {
    public Button tapsellButton;
    public GameObject waitingForServerOverlay;
    /// <summary>
    /// Gem price of the current shortfall, set in Open and reused by the ads availability checks
    /// and both accept paths.
    /// </summary>
    int requiredGems;
    /// <summary>
    /// The accept button's x at load time; it is also the distance the whole button row shifts when
    /// the video button appears or hides.
    /// </summary>
    private float acceptButtonStartingXPos;
    private RectTransform acceptButtonRectTransform;
    private RectTransform cancelButtonRectTransform;
    private RectTransform tapsellButtonRectTransform;

    /// <summary>
    /// Caches the button transforms and the accept button's starting x, which ActiveTapsellButton
    /// compares against to tell which layout is in place.
    /// </summary>
    void Awake() {
        acceptButtonRectTransform=acceptButton.GetComponent<RectTransform>();
        cancelButtonRectTransform=cancelButton.GetComponent<RectTransform>();
        tapsellButtonRectTransform=tapsellButton.GetComponent<RectTransform>();
        
        acceptButtonStartingXPos=acceptButtonRectTransform.localPosition.x;
        
    }

    protected override void Start() {
        base.Start();
        tapsellButton.onClick.AddListener(AdsButtonClickHandler);
        // Re-checks the video option whenever the ads manager reports a new video, using the price
        // from the latest Open.
        AdsManager.Instance.OnRewardVideoBecomeAvailable+=AdsManager_OnRewardVideoBecomeAvailableHandler;
        if (_adsManager == null) {
            Debug.LogWarning("Ads manager is null!");
        }
    }

    void AdsManager_OnRewardVideoBecomeAvailableHandler(object sender, EventArgs e) {
        ActiveTapsellButton(_adsManager.CanShowRewardVideoAd(requiredGems));
        
    }
    

    public override void Open(object data = null) {
        base.Open(data);
        if (bundle.ContainsKey("title")) {
            titleText?.SetText(true, bundle["title"] as string);
        }
        messageText?.SetText(true, "gem_use_info");
        var originalRequirements = bundle["requirements"] as Requirements;
        // Replaces the list the base Open built, so the displayed list, the price and the granted
        // resources all use shortfall counts.
        requirements = new Requirements();
        foreach (var req in originalRequirements) {
            // Keeps only what is still missing: needing 5 of a product with 2 available gives an
            // entry of 3, and covered entries are dropped.
            var updatedCount = req.count - req.product.numAvailables;
            if (updatedCount > 0) {
                requirements.Add(new Requirement(req.product.name, updatedCount));
            }
        }
        list.Invalidate();
        list.data = new System.Collections.ArrayList(requirements);
        if (bundle.ContainsKey("buttonText")) {
            buttonString = bundle["buttonText"] as string;
        }
        // The price has to be known before asking the ads manager, because video availability
        // depends on it.
        requiredGems = GetRequieredGems();
        ActiveTapsellButton(_adsManager.CanShowRewardVideoAd(requiredGems));
        acceptButtonText.SetText(true,buttonString,requiredGems.ToString());
        waitingForServerOverlay.SetActive(false);

    }
    void AdsButtonClickHandler() {
        AdsButtonClickAsynchronousHandler();
    }

    /// <summary>
    /// The overlay is hidden in finally, after both success and an exception; an exception is only
    /// logged and leaves the button as it was. If no more videos are allowed today, the video
    /// option is withdrawn.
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
        } else {
            ActiveTapsellButton(false);
        }
    }

    protected override void AcceptButton_clicked() {
        // A failed gem charge closes every popup, not just this one. On success, each shortfall
        // entry is granted before the accept event carries the gem price.
        if (!_purchaseManager.TryToConsumeGem(requiredGems)) {
            _popupManager.RemoveAll();
            return;
        }
        foreach (var r in requirements) {
            _player.AddResourceGainedWithGem(r);
        }
        CallAcceptEvent(requiredGems);
        _popupManager.RemoveWithAnimation(PopupManager.PopupType.buyRequirements);
    }

    int GetRequieredGems() {
        var gemCount = 0;
        foreach (var r in requirements) {
            gemCount += r.ToGems();
        }
        return gemCount;
    }
    /// <summary>
    /// Only a completed video grants the shortfall, closes the popup and refreshes the money and
    /// resource displays; an incomplete one changes nothing.
    /// </summary>
    void OnAdResultListener(bool isCompleted) {
        if (isCompleted) {
            _adsManager.RewardVideoAdDisplayComplete();
            foreach (var r in requirements) {
                _player.AddResourceGainedWithGem(r);
            }
            CallTapsellAcceptEvent(requiredGems);
            _popupManager.RemoveWithAnimation(PopupManager.PopupType.buyRequirements);
            _player.UpdateMoneyGUI(true);
            _player.UpdateResourceGUI(true);
            ActiveTapsellButton(false);
        }
    }

    /// <summary>
    /// Shows or hides the video button and swaps between the gem-only and gem-or-video messages.
    /// Showing shifts all three buttons left by the starting x, and hiding shifts them back. The
    /// accept button's position guards each shift, so repeated calls with the same flag move
    /// nothing. With a starting x of 150, showing moves accept from 150 to 0, and hiding returns it
    /// to 150.
    /// </summary>
    void ActiveTapsellButton(bool isActive) {
        
        tapsellButton.gameObject.SetActive(isActive);
        
        if (isActive) {
            messageText.SetText(true, "gem_use_or_video_watch_info");
            if (acceptButtonRectTransform.localPosition.x==acceptButtonStartingXPos) {
                acceptButtonRectTransform.localPosition = acceptButtonRectTransform.localPosition - new Vector3(acceptButtonStartingXPos,0f,0f);
                cancelButtonRectTransform.localPosition = cancelButtonRectTransform.localPosition - new Vector3(acceptButtonStartingXPos,0f,0f);
                tapsellButtonRectTransform.localPosition = tapsellButtonRectTransform.localPosition - new Vector3(acceptButtonStartingXPos,0f,0f);
            }
        }
        else {
            messageText.SetText(true, "gem_use_info");
            if (acceptButtonRectTransform.localPosition.x==0f) {
                acceptButtonRectTransform.localPosition = acceptButtonRectTransform.localPosition + new Vector3(acceptButtonStartingXPos,0f,0f);
                cancelButtonRectTransform.localPosition = cancelButtonRectTransform.localPosition + new Vector3(acceptButtonStartingXPos,0f,0f);
                tapsellButtonRectTransform.localPosition = tapsellButtonRectTransform.localPosition + new Vector3(acceptButtonStartingXPos,0f,0f);
            }
        }
    }
}
