using System;
using System.Collections.Generic;
using System.Linq;
using Thrift;

/// <summary>
/// One wagon of a caravansary line: the product it asks for, the money and xp its load pays and the
/// reward it brings back. Its state follows the line's trip and its own data; loading it and
/// collecting its reward are told to StateChange, whose listener pays and reports them.
/// </summary>
public class PortOrder
{
    /// <summary>
    /// On its way back (coming) or away with the goods (leaving) while the line travels; otherwise
    /// holding a reward, waiting for its load, or loaded.
    /// </summary>
    public enum State
    {
        coming,
        loading,
        loaded,
        leaving,
        hasReward
    }

    public event Action<PortOrder, PortOrderStateChangeArgs> StateChange;

    public PortLine owner { get; private set; }

    /// <summary>
    /// The wagon's place in its line, from 1.
    /// </summary>
    public int index { get; private set; }

    public int money { get; private set; }

    public int xp { get; private set; }

    /// <summary>
    /// The one product and count the wagon asks for; null when the order asks for nothing.
    /// </summary>
    public Requirement requirement { get; set; }

    /// <summary>
    /// What the wagon brought back; emptied by whoever grants it.
    /// </summary>
    public List<Requirement> rewards { get; private set; }

    /// <summary>
    /// Loaded, as the server says or since the player loaded it here.
    /// </summary>
    public bool accomplished { get; private set; }

    public PortOrder(OrderData data, PortLine owner)
    {
        this.owner = owner;
        index = data.Index;
        money = data.Money;
        xp = data.Xp;
        accomplished = data.Accomplished;
        if (data.Requirements != null && data.Requirements.Count > 0)
        {
            requirement = new Requirement(data.Requirements.First());
        }
        rewards = new List<Requirement>();
        if (data.Reward != null)
        {
            foreach (KeyValuePair<int, int> reward in data.Reward)
            {
                rewards.Add(new Requirement(reward));
            }
        }
    }

    public State state
    {
        get
        {
            if (owner.waiting)
            {
                return accomplished ? State.leaving : State.coming;
            }
            if (rewards.Count > 0)
            {
                return State.hasReward;
            }
            return accomplished ? State.loaded : State.loading;
        }
    }

    /// <summary>
    /// Waiting for its load and the player holds what it asks for.
    /// </summary>
    public bool feasible
    {
        get { return state == State.loading && requirement != null && requirement.enough; }
    }

    /// <summary>
    /// Loads the wagon (loading to loaded). args are the confirm popup's: data holds the gems spent
    /// on missing items, payload may hold video gems. The load that completes the line makes the
    /// line wait for its next trip from the reply to this load, so it must start waiting before the
    /// load is reported.
    /// </summary>
    public void Load(BaseConfirmPopup.BasePopupArgs args)
    {
        if (state != State.loading)
        {
            return;
        }
        accomplished = true;
        if (owner.accomplished)
        {
            owner.WaitingForUpdate();
        }
        DispatchStateChange(State.loaded, State.loading, args);
    }

    /// <summary>
    /// Takes the reward off the wagon (hasReward to loading); the listener grants the rewards and
    /// empties the list.
    /// </summary>
    public void CollectReward()
    {
        if (state != State.hasReward)
        {
            return;
        }
        DispatchStateChange(State.loading, State.hasReward, null);
    }

    private void DispatchStateChange(State newState, State oldState, BaseConfirmPopup.BasePopupArgs args)
    {
        if (StateChange != null)
        {
            StateChange(this, new PortOrderStateChangeArgs(newState, oldState, args));
        }
    }
}
