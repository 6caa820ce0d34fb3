/*
 * Shows the player's money and, after the map loads, animates the label on each money GUI update.
 * lastMoney holds the value currently shown, so each tween starts from it.
 */
using System.Threading.Tasks;
using UnityEngine;


public class MoneyIndicator : Indicator
{
    int lastMoney = 0;

    protected override Task OnMapLoaded()
    {
        _player.MoneyGUIUpdate += Player_MoneyGUIUpdateHandler;
        lastMoney = _player.money;
        UpdateLabel(_player.money.ToString());
        return Task.CompletedTask;
    }

    private void Player_MoneyGUIUpdateHandler(Player sender, PlayerEvent.PlayerGUIUpdateArgs args)
    {
        // If the shown value already matches, there is no punch, no sound and no tween.
        if (lastMoney == _player.money)
        {
            return;
        }

        if (args.hasAnimation)
        {
            PunchAnimation();
        }

        if (lastMoney < _player.money)
        {
            _soundManager.Play("coin", ResourceManager.AudioType.others, 0.8f, false);
        }

        // Duration is the storage sum minus the shown money, divided by 20 and clamped to 0.5–1 s:
        // a gap of 20 gives 1 s, and a gap of 10 gives 0.5 s.
        iTween.ValueTo(
            gameObject,
            iTween.Hash("from", lastMoney, "to", _player.money, "time", Mathf.Clamp((float)((_player.storage.sum - lastMoney) / 20), 0.5f, 1f), "onupdate", "UpdateValue", "oncomplete", "SetMoneyAgain"));
    }

    void UpdateValue(int newValue)
    {
        lastMoney = newValue;
        UpdateLabel(newValue.ToString());
    }

    void SetMoneyAgain()
    {
        UpdateLabel(_player.money.ToString());
    }
}
