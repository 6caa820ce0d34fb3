/*
 * Shows the button's object only while the player's level is at least activeLevel and below
 * deactiveLevel, and rechecks after each level-up.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ButtonActivator : LoadingStateHandler
{
    [SerializeField] int activeLevel = 3;
    [SerializeField] int deactiveLevel = int.MaxValue;

    protected override async System.Threading.Tasks.Task OnMapLoaded()
    {
        await base.OnMapLoaded();

        ActiveSelf();
        // Subscribes only when a later level-up could still change visibility: the player is below
        // activeLevel, or an upper bound is set.
        if (_player.level < activeLevel || deactiveLevel < int.MaxValue)
            _trainingManager.OnLevelupEnds += _player_LevelUpHandler;
    }

    private void _player_LevelUpHandler()
    {
        ActiveSelf();
    }

    private void ActiveSelf()
    {
        gameObject.SetActive(_player.level >= activeLevel && _player.level < deactiveLevel);
    }

}
