/*
 * Sets up the co-op ship by reading its path endpoints, step count and animation time from script
 * engine variables, and then runs the base path setup. Ship state changes are handled only once
 * the player's level reaches the co-op unlock level, and a low horn plays when the ship arrives or
 * leaves. After the base listeners are attached, the static OwnerListenerAdded event announces the
 * decorator to any subscriber.
 */
using UnityEngine;

public class CoopShipDecorator : ShipDecorator
{
    public CoopShipDecorator()
    {

    }

        public  delegate void               AddOwnerListener                                    (CoopShipDecorator              sender);
        /// <summary>
        /// The event is static, so a subscriber hears about every co-op ship decorator that
        /// attaches listeners, not just one instance.
        /// </summary>
        public  static  event AddOwnerListener        OwnerListenerAdded = null;
        public  override void               GetPathCoordinates                          ()
    {
        // The initialized flag makes repeated calls return before base.GetPathCoordinates, so the
        // path is set up only on the first call.
        if (this.initialized == true)
        {
            return;
        }
        
        // Each point is built from a pair of X and Z script variables, all read in the "coopShip"
        // context.
        this.commingPathOrigin           = new IntVector2(this._scriptEngine.GetVariable("@coopShipCommingPathOriginX", new ExecutionContext("coopShip")).AsInt, this._scriptEngine.GetVariable("@coopShipCommingPathOriginZ", new ExecutionContext("coopShip")).AsInt);
        this.commingPathDestination      = new IntVector2(this._scriptEngine.GetVariable("@coopShipCommingPathDestinationX", new ExecutionContext("coopShip")).AsInt, this._scriptEngine.GetVariable("@coopShipCommingPathDestinationZ", new ExecutionContext("coopShip")).AsInt);
        this.goingPathOrigin             = new IntVector2(this._scriptEngine.GetVariable("@coopShipGoingPathOriginX", new ExecutionContext("coopShip")).AsInt, this._scriptEngine.GetVariable("@coopShipGoingPathOriginZ", new ExecutionContext("coopShip")).AsInt);
        this.goingPathDestination        = new IntVector2(this._scriptEngine.GetVariable("@coopShipGoingPathDestinationX", new ExecutionContext("coopShip")).AsInt, this._scriptEngine.GetVariable("@coopShipGoingPathDestinationZ", new ExecutionContext("coopShip")).AsInt);
        this._stepsCount = this._scriptEngine.GetVariable("@stepsCount", new ExecutionContext("coopShip")).AsInt;
        this.animationTime = this._scriptEngine.GetVariable("@animationTime", new ExecutionContext("coopShip")).AsInt;
        this.initialized = true;
        
        base.GetPathCoordinates();
    }
    public  override void               ShipElement_StateChangeHandler              (ShipElement            sender, ShipEvents.ShipElementStateChangeArgs           args)
    {
        // Below the unlock level the whole change is dropped, including the base handling and the
        // horn.
        if (this._player.level < this._coopManager.coop.GetUnlockLevel())
        {
            return;
        }
        base.ShipElement_StateChangeHandler (sender, args);
        // The state is checked after the base handler has run, so the horn follows whatever state
        // the sender reports at that point.
        if (sender.state == ShipElement.AnimationState.arriving || sender.state == ShipElement.AnimationState.leaving)
        {
            this._soundManager.Play("ship-horn-low-pitch", ResourceManager.AudioType.mapElements, 0.8F);
        }
    }

    internal override void AddOwnerListeners()
    {
        base.AddOwnerListeners();
        // The null check avoids invoking an event that has no subscribers.
        if (OwnerListenerAdded != null)
        {
            OwnerListenerAdded(this);
        }
    }
}
