/*
 * Shows a caravansary shortcut only when the caravansary building is in its normal state at level
 * 1, and keeps a badge on that shortcut current. On map load it either wires the badge listeners
 * at once or waits on the building's state changes until that condition holds. From then on,
 * resource changes, level-ups, popping the caravansary screen and a 30-second timer all refresh
 * the badge. The notification marks a pending reward, and the icon is green when an order is
 * feasible and violet otherwise.
 */
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

public class CaravansaryIndicator : Indicator
{
    public GameObject notification;
    public GameObject caravansaryButton;
    private bool isActive;

    private Caravansary caravansary;

    protected override Task OnMapLoaded()
    {
        caravansary = _sceneManager.mapElements.Get<Caravansary>(MapElement.Type.caravansary);
        caravansaryButton.SetActive((caravansary.state == Building.State.normal) && (caravansary.level == 1));
        if ((caravansary.state == Building.State.normal) && (caravansary.level == 1))
        {
            AddListeners();
        }
        else
        {
            caravansary.StateChanged += Caravansary_StateChangedHandler;
        }
        return Task.CompletedTask;
    }

    private void Caravansary_StateChangedHandler(Building sender, BuildingEvent.StateArgs args)
    {
        if (args.newState == Building.State.normal && caravansary.level == 1)
        {
            AddListeners();
            caravansaryButton.SetActive(true);
            // Unsubscribing here stops a later state change from calling AddListeners a second
            // time and doubling every subscription.
            caravansary.StateChanged -= Caravansary_StateChangedHandler;
        }
    }

    private void AddListeners()
    {
        _player.ResourceChange += Player_ResourceChangeHandler;
        _player.LevelUp += Player_ResourceChangeHandler;
        _navigator.OnPop += _navigator_OnPopHandler;
        // InvokeRepeating finds UpdateBadge by its name string, so renaming that method silently
        // stops the timer. The zero delay makes the first refresh happen right away.
        InvokeRepeating("UpdateBadge", 0.0f, 30.0f);
    }

    private void _navigator_OnPopHandler(Navigator sender, ScreenEvent.Args args)
    {
        if (args.type == Navigator.ScreenType.caravansary)
        {
            UpdateBadge();
        }
    }

    void Player_ResourceChangeHandler(Player sender = null, PlayerEvent.PlayerChangesArgs args = null)
    {
        UpdateBadge();
    }

    private void UpdateBadge()
    {
        notification.SetActive(caravansary.HasReward());
        iconImage.sprite = ResourceManager.GetSprite(caravansary.HasFeasibleOrder() ? "ellipse-green" : "ellipse-violet", ResourceManager.AtlasName.gui);
    }

    public void OnButtonClick()
    {
        // The earth touch is turned off and the current screen is popped before the building is
        // selected.
        _sceneManager.DispatchEarthTouch(false);
        _navigator.Pop();
        caravansary.Select();
    }
}
