/*
 * Tracks the ship elements on the map and destroys each one after it has left. Once loading ends,
 * it creates an empty list and calls the virtual InitiateFirstShip and AddListeners, which do
 * nothing here. SetShipsData then puts each listed ship under this transform and subscribes to its
 * state changes.
 */
using UnityEngine;
using UnityEngine.UI;
using Thrift;
using System.Collections.Generic;
using LinqTools;

public class ShipMovementManager : LoadingStateHandler
{
    public enum shipType
    {
        none = 0,
        harbor = 1,
        coop = 2
    }

    [HideInInspector]
    public List<ShipElement> shipList;

    public ShipMovementManager()
    {
    }

    protected override System.Threading.Tasks.Task OnLoaderKilled()
    {
        shipList = new List<ShipElement>();

        InitiateFirstShip();
        AddListeners();
        return System.Threading.Tasks.Task.CompletedTask;
    }

    public void SetShipsData()
    {
        foreach (ShipElement s in shipList)
        {
            // Passing false keeps the ship's local position, so it is placed relative to this
            // manager.
            s._transform.SetParent(_transform, false);
            s.StateChanged += Ship_StateChangedHandler;
        }
    }

    public virtual void AddListeners() { }

    public virtual void InitiateFirstShip() { }

    public virtual void Ship_StateChangedHandler(ShipElement sender, ShipEvents.ShipElementStateChangeArgs args)
    {
        // A ship is removed only when it moves into left from a state other than none. It is
        // unsubscribed first so no handler stays attached to the destroyed object.
        if (args.oldState != ShipElement.AnimationState.none && args.newState == ShipElement.AnimationState.left)
        {
            sender.StateChanged -= Ship_StateChangedHandler;

            ShipElement shipToRemove = shipList.Find(x => x == sender);
            shipList.Remove(shipToRemove);
            Destroy(shipToRemove.gameObject);
        }
    }

    protected ShipElement CurrentShip
    {
        // The last ship added counts as current. On an empty list this index is -1, which throws.
        get { return shipList[shipList.Count - 1]; }
    }

    protected Harbor harbor
    {
        get
        {
            return _sceneManager.mapElements.Get<Harbor>(MapElement.Type.harbor);
        }
    }
}
