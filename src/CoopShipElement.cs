/*
 * Drives a co-op ship element: it mirrors the animation states pushed by the co-op manager, and
 * sends an arrived or arriving ship away once the player no longer has a tribe. Subscriptions are
 * made in Awake and removed in OnDestroy. Select opens the co-op ship screen only when co-op is
 * unlocked, the ship is arriving or has arrived, it is not fully delivered, cooperation is allowed
 * and no co-op reward is pending.
 */
using UnityEngine;

public class CoopShipElement : ShipElement
{
    private Tribe _subscribedTribe;

    public void Awake()
    {
        _coopManager.OnCoopElementAnimationState += _coopManager_OnCoopElementAnimationState;

        if (_player != null && _player.tribe != null)
        {
            // The tribe is stored so that OnDestroy unsubscribes from the same object even if the
            // player's tribe changes later.
            _subscribedTribe = _player.tribe;
            _subscribedTribe.DataChanged += Tribe_DataChangedHandler;
        }
    }

    private void OnDestroy()
    {
        _coopManager.OnCoopElementAnimationState -= _coopManager_OnCoopElementAnimationState;

        if (_subscribedTribe != null)
        {
            _subscribedTribe.DataChanged -= Tribe_DataChangedHandler;
            _subscribedTribe = null;
        }
    }

    private void Tribe_DataChangedHandler(Tribe sender)
    {
        ShipStateChangeInPlayerLeaveTribe();
    }

    void ShipStateChangeInPlayerLeaveTribe()
    {
        if (_player.hasTribe())
        {
            return;
        }

        // Only arrived and arriving ships turn to leaving; other states stay as they are.
        if (state == AnimationState.arrived || state == AnimationState.arriving)
        {
            oldState = state;
            state = AnimationState.leaving;
            if (oldState != state)
            {
                FireStateChangeEvent(state, oldState);
            }
        }
    }

    private void _coopManager_OnCoopElementAnimationState(ShipElement.AnimationState newState)
    {
        oldState = state;
        state = newState;
        // The event fires only on a real state change.
        if (oldState != state)
        {
            FireStateChangeEvent(state, oldState);
        }
    }

    public override bool Select(bool holdSelect = false)
    {
        if(!base.Select(holdSelect))
        {
            return false;
        }

        if (_player.level < _coopManager.coop.GetUnlockLevel())
        {
            return false;
        }

        // Refreshed first so that isFullyDelivered below reflects current data.
        harbor.coopShip.RefreshData();

        if (IsShipInArrivingStates() && 
           !harbor.coopShip.isFullyDelivered && 
            _coopManager.AllowedToCooperate())
        {
            // While a co-op reward is waiting to be collected, the player gets an alert instead of
            // the screen.
            if (HasCoopReward())
            {
                LogManager.instance.Alert("dont_collect_your_coop_reward", LogManager.Type.info, GUIUtils.GetColor(GUIUtils.Colors.availabledWhite), LogManager.AlertPosition.middle);
                return false;
            }

            _navigator.Push(Navigator.ScreenType.coopship, new ScreenArgs(harbor, null));
            return true;
        }

        return false;
    }

    bool HasCoopReward()
    {
        var coopState = _coopManager.GetCoopState();
        return coopState == CoopManager.CoopState.CollectReward ||
               coopState == CoopManager.CoopState.WaitingForCollectReward;
    }

    public override void RefreshData()
    {
        base.RefreshData();
        harbor.coopShip.RefreshData();
    }
}
