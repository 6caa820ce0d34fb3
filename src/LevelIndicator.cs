/*
 * Shows the player's level as text and their XP as a fill bar. After the map loads, each XP GUI
 * update may punch the indicator and, half a second later, tweens the bar from the last drawn XP
 * to the current one. The level text and ProgressFinish follow only when that tween ends.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Threading.Tasks;

/// <summary>
/// Faz a quantidade de Level interno ser exibida na tela
/// </summary>
public class LevelIndicator : Indicator
{
    public delegate void ProgressFinishHandler();
    public event ProgressFinishHandler ProgressFinish;

    /// <summary>
    /// Last XP drawn on the bar; the next tween starts from here.
    /// </summary>
    float latestXP = 0;
    public Image xpProgressbar;

    protected override Task OnMapLoaded()
    {
        _player.XpGUIUpdate += Player_XPGUIUpdateHandler;
        UpdateXP();
        return Task.CompletedTask;
    }

    public void UpdateXP()
    {
        latestXP = _player.xp;
        indicatorText.text = _localization.GetNumbers(_player.level, false);
        SetXP(_player.xp * 100);
    }

    private void Player_XPGUIUpdateHandler(Player sender, PlayerEvent.PlayerGUIUpdateArgs args)
    {
        if (args.hasAnimation)
        {
            PunchAnimation();
        }

        Invoke("AnimateXPBar", 0.5f);

    }
    private void AnimateXPBar()
    {
        iTween.ValueTo(gameObject, iTween.Hash("from", latestXP * 100, "to", _player.xp * 100, "time", 1.5f, "onupdate", "SetXP", "easeType", iTween.EaseType.easeInOutExpo, "oncompletetarget", gameObject, "onComplete", "ProgressAnimFinished"));
    }

    void SetXP(float value)
    {
        latestXP = value / 100;
        // Fill is the XP's position between minXp and maxXp: with 100 and 200, XP 150 gives 0.5.
        xpProgressbar.fillAmount = (latestXP - _player.minXp) / ((float)_player.maxXp - (float)_player.minXp);
    }

    void ProgressAnimFinished()
    {
        indicatorText.text = _localization.GetNumbers(_player.level, false);

        ProgressFinish?.Invoke();
    }


}
