/*
 * Base class for HUD indicators. On map load it asks the script engine for a show level and a hide
 * level keyed by the runtime type name. The indicator is visible while showLevel is at most the
 * player level and the level is below hideLevel, for example levels 3 to 9 for bounds 3 and 10.
 * Visibility is rechecked after each level-up. Subclasses use PunchAnimation and UpdateLabel for
 * feedback.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Threading.Tasks;
using Barebones.MasterServer;
using System.Collections.Generic;
using static Events;

public class Indicator : LoadingStateHandler
{
    public Image iconImage;

    [SerializeField]
    protected Text indicatorText;

    private int showLevel;
    private int hideLevel;

    protected override Task OnMapLoaded()
    {
        // GetType() gives the subclass name, so each indicator type gets its own levels.
        showLevel = _scriptEngine.EvaluateFormula("get_indicator_show_level", new KeyValuePair<string, Variant>("t", new Variant(GetType().ToString()))).AsInt;
        hideLevel = _scriptEngine.EvaluateFormula("get_indicator_hide_level", new KeyValuePair<string, Variant>("t", new Variant(GetType().ToString()))).AsInt;
        gameObject.SetActive(_player.level >= showLevel && _player.level < hideLevel);
        _trainingManager.OnLevelupEnds += Indicator_OnLevelupCheck;
        return Task.CompletedTask;
    }

    protected void PunchAnimation()
    {
        // Resetting the scale first keeps repeated punches from compounding on a half-finished
        // one.
        iconImage.transform.localScale = Vector3.one;
        iTween.Stop(gameObject, true);
        iTween.PunchScale(iconImage.gameObject, iTween.Hash("x", 1.5f, "y", 1.5f, "easeType", iTween.EaseType.easeOutBack));
    }

    protected void UpdateLabel(string text)
    {
        // The label is updated only if the text component and localization are present. The digits
        // are converted through GetNumbers.
        if (indicatorText != null && indicatorText.text != null && _localization != null)
        {
            indicatorText.text = _localization.GetNumbers(text);
        }
    }

    protected virtual void Indicator_OnLevelupCheck()
    {
        gameObject.SetActive(_player.level >= showLevel && _player.level < hideLevel);
    }
}
