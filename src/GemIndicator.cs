/*
 * Drives the gem counter in the HUD. On map load it sets the gem icon and count and picks a frame,
 * with a plus when a market is configured. It shows a bonus panel while a special sale runs. The
 * panel counts down from the purchase manager's time events, hides itself when the time reaches
 * zero, and is checked again after each level-up. The waiting property dims the indicator, makes
 * it non-interactive and pulses it until waiting is cleared.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Threading.Tasks;
using static Events;

public class GemIndicator : Indicator
{
    #region public properties
    public GameObject bonusObject;
    public TextLocalization bonusTimeText;
    public TextLocalization bonusPercentageText;
    public TextLocalization bonusSaleText;
    public Image frameWithoutPlus;
    public Image frameWithPlus;
    #endregion

    #region private vars
    private bool _waiting;
    private CanvasGroup canvasGroup;
    #endregion

    #region public methods
    protected override async Task OnMapLoaded()
    {
        await base.OnMapLoaded();
        canvasGroup = GetComponent<CanvasGroup>();
        _player.GemGUIUpdate += Player_GemGUIUpdateHandler;
        iconImage.sprite = ResourceManager.GetSprite(Resource.Type.gem.ToString(), ResourceManager.AtlasName.gui);
        UpdateLabel(_player.pearl.ToString());
        SetAppearance();
        // The countdown handler is attached only while a sale is active, because it exists only to
        // update the bonus panel.
        bonusObject.SetActive(_purchaseManager.inSpecialSelling);
        if (_purchaseManager.inSpecialSelling)
        {
            _purchaseManager.SpecialTimeChange += PurchaseManager_SpecialTimeChangeHandler;
        }
        _trainingManager.OnLevelupEnds += TrainingManager_OnLevelupEnds;
    }
    private void SetAppearance()
    {
        var marketFlag = _appController.appConfig.market != AppConfig.Market.Disabled;
        frameWithoutPlus.enabled = !marketFlag;
        frameWithPlus.enabled = marketFlag;
    }

    private void TrainingManager_OnLevelupEnds()
    {
        bonusObject.SetActive(_purchaseManager.inSpecialSelling);
        if (!_purchaseManager.inSpecialSelling)
        {
            _purchaseManager.SpecialTimeChange -= PurchaseManager_SpecialTimeChangeHandler;
        }
        else
        {
            _purchaseManager.SpecialTimeChange += PurchaseManager_SpecialTimeChangeHandler;
        }
    }

    private void PurchaseManager_SpecialTimeChangeHandler(TimeManager sender, TimeChangeEventArgs args)
    {
        // An offset of zero or less means the sale has ended. The panel is hidden and the handler
        // detaches itself.
        if (args.offset <= 0)
        {
            bonusObject.SetActive(false);
            _purchaseManager.SpecialTimeChange -= PurchaseManager_SpecialTimeChangeHandler;
        }
        else
        {
            SetBonusItems(args.offset);
        }
    }

    private void SetBonusItems(int time)
    {
        bonusSaleText.SetText(true, "store_bonus_sale_text");
        // The formatted time string is passed with false, while the key names on the lines around
        // it are passed with true.
        bonusTimeText.SetText(false, Toolbox.ConvertToTimeFormat(time));
        bonusPercentageText.SetText(true, "store_bonus_percentage", _purchaseManager.GetHighestBonusRate().ToString());
    }

    private void Player_GemGUIUpdateHandler(Player sender, PlayerEvent.PlayerGUIUpdateArgs args)
    {
        UpdateLabel(_player.pearl.ToString());
        if (args.hasAnimation == true)
        {
            PunchAnimation();
        }
    }

    public void OnButtonClick()
    {
        // With no market the button does nothing. This matches the frame without a plus that
        // SetAppearance picks.
        if (_appController.appConfig.market == AppConfig.Market.Disabled)
        {
            return;
        }

        _navigator.Push(Navigator.ScreenType.purchase);
    }

    public bool waiting
    {
        get
        {
            return _waiting;
        }
        set
        {
            if (_waiting != value)
            {
                _waiting = value;
                // The CanvasGroup is fetched here if it is missing, because the setter can run
                // before OnMapLoaded has cached it.
                if (canvasGroup == null)
                {
                    canvasGroup = GetComponent<CanvasGroup>();
                }
                canvasGroup.interactable = !waiting;
                canvasGroup.alpha = (_waiting ? 0 : 1);
                // Any running tween is stopped first so pulses don't stack. When waiting turns
                // false, the alpha stays at the 1 set above.
                iTween.Stop(gameObject);
                if (_waiting)
                {
                    // iTween calls iTween_updateCallback by name each frame, moving the alpha from
                    // 0 to 1 and back over one second per leg.
                    iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "time", 1, "looptype", iTween.LoopType.pingPong, "onupdate", "iTween_updateCallback"));
                }
            }
        }
    }

    private void iTween_updateCallback(float alpha)
    {
        canvasGroup.alpha = alpha;
    }
    #endregion
}
