/*
 * Keeps a building's view in step with the building it decorates by subscribing to the building's
 * state, move and variation events and sending each to an overridable hook. Subclasses react
 * through ChangeState and Move, which do nothing or only basic work here. Listeners are attached
 * in AddOwnerListeners and detached in RemoveOwnerListeners, and both call the base versions
 * first.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildingDecorator : MapElementDecorator
{

    /// <summary>
    /// Holds a building state for subclasses to use; nothing in this class reads or writes it.
    /// </summary>
    protected Building.State                reservedState;

    protected bool                                                  isOutline                             = false;

    public BuildingDecorator(){ }

    public  Building            building
    {
        get { return this.owner as Building; }
    }

    internal override void AddOwnerListeners()
    {
        base.AddOwnerListeners();
        this.building.StateChanged                  += Building_StateChangedHandler;
        // Only movable buildings get move events, so fixed buildings never run Move through this
        // handler.
        if (this.building.assetRules.movable)
        {
            this.building.Move                              += Building_MoveHandler;
        }
        this.building.VariationChange        += Building_VariationChangeHandler;
    }

    internal override void RemoveOwnerListeners()
    {
        base.RemoveOwnerListeners();
        this.building.VariationChange        -= Building_VariationChangeHandler;
        this.building.StateChanged                  -= Building_StateChangedHandler;
        // This runs even when Move was never subscribed, because removing a delegate that was
        // never added leaves a C# event unchanged.
        this.building.Move                  -= Building_MoveHandler;
    }

    protected void Building_StateChangedHandler(Building sender, BuildingEvent.StateArgs args)         {
        this.ChangeState        (args.newState);
    }
    protected  virtual void                    ChangeState(Building.State newState)        
    {
    }

    protected void Building_MoveHandler(MapElement sender, BuildingEvent.MoveEventArgs args)
    {
        this.Move(args.position, args.isBegin, args.isEnd, args.grids);
    }

    protected  virtual void                     Move(Vector3    position, bool    isBegin, bool    isEnd, List<bool>    grids)
    {
        if (this.building.assetRules.movable)
        {
            // Passes true while a drag is still in progress and false on its final step, so the
            // sort order can handle the building while it is being moved.
            this.SortOrder      (isEnd == false);
        }
        
        this.reservedPosition   = position;
    }

    /// <summary>
    /// Buildings in the preview state skip the base punch effect; every other state falls through
    /// to it.
    /// </summary>
    protected override void Punch()
    {
        if (this.building.state != Building.State.preview)
        {
            base.Punch();
        }
    }
}
