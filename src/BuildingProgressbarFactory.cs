/*
 * Shows an under-construction progress bar when its building is selected, and clears the selection
 * or hides the bar when the player drags the camera. Start wires the building's selection and
 * destruction events. Selecting outside a map visit subscribes to input manager move and zoom
 * events, and deselecting or destruction unsubscribes them. MoveBegan records the camera raycast
 * hit point, and Moved measures later hit points against it to decide whether the drag counts.
 */
using UnityEngine;
public class BuildingProgressbarFactory : NorletraObject
{
    [SerializeField]
    internal Building building;

    Vector3 StartingTouchPosition;
    UnderConstructionProgressBar underConstructionProgressBar;
    /// <summary>
    /// Minimum distance the raycast hit point must travel from StartingTouchPosition before a drag
    /// counts.
    /// </summary>
    float moveThreshold = 0.01f;

    void Start()
    {
        SetListeners();
    }

    protected virtual void SetListeners()
    {
        building.Selected += Building_SelectHandler;
        building.OnDestroy += Building_OnDestroy;
    }


    protected virtual void Building_SelectHandler(MapElement sender, BuildingEvent.SelectEventArgs args)
    {
        if (args.isSelected && !AppController.MAP_VISIT)
        {
            // Handlers are added on every selection, so they stay single only if a deselect or
            // destroy removes them in between.
            _inputManager.MoveBegan += _inputManager_MoveBegan;
            _inputManager.ZoomBegan += _inputManager_ZoomBegan;
            _inputManager.Moved += _inputManager_Moved;

            if (building.state == Building.State.underConstruction)
            {
                // Only buildings still under construction get a bar, and Init receives the
                // building.
                underConstructionProgressBar = ResourceManager.InstantiatePrefab("UnderConstructionProgressBar", ResourceManager.PrefabType.progressbars, true).GetComponent<UnderConstructionProgressBar>();
                underConstructionProgressBar.Init(building);
            }
        }
        else
        {

            RemoveInputListeners();
        }
    }



    private void _inputManager_Moved(object sender, InputEvent.TouchEventArgs args)
    {
        // All four conditions must hold: the hit point is more than moveThreshold from the
        // MoveBegan point, training is not locked, the building is still selected, and the camera
        // is panning; a move of 0.005 is ignored.
        if (Vector3.Distance(StartingTouchPosition, _cameraPan.raycastHit.point) > moveThreshold && (!_trainingManager.locked) && building.selected && _cameraPan.isMoving)
        {
            // Movable buildings lose their selection, while stationary ones stay selected and only
            // hide the bar.
            if (!building.isStationary)
            {
                building.DeSelect();
            }
            else
            {
                RemoveProgressbar();
            }
        }
    }

    protected virtual void RemoveProgressbar()
    {
        Debug.Log("removing the pb");
        // The bar is only created for under-construction buildings, so it can be null here.
        if (underConstructionProgressBar != null)
        {
            underConstructionProgressBar.gameObject.SetActive(false);
        }
    }

    private void _inputManager_ZoomBegan(object sender, InputEvent.TouchEventArgs args)
    {
        if (!building.isStationary && building.selected && !_trainingManager.locked) { building.DeSelect(); };
    }

    private void _inputManager_MoveBegan(object sender, InputEvent.TouchEventArgs args)
    {
        StartingTouchPosition = _cameraPan.raycastHit.point;
    }

    private void Building_OnDestroy(Building sender)
    {
        // The handler removes itself before dropping the input listeners.
        building.OnDestroy -= Building_OnDestroy;
        RemoveInputListeners();
    }

    void RemoveInputListeners()
    {
        _inputManager.MoveBegan -= _inputManager_MoveBegan;
        _inputManager.ZoomBegan -= _inputManager_ZoomBegan;
        _inputManager.Moved -= _inputManager_Moved;
    }
}
