/*
 * Turns map touches into taps, hold-to-grab and drag-and-drop of map elements. The grabbed
 * (displaced) element, the previewed element, the began-to-move flag and the grab position are
 * static, so all handler instances share one held element. OnLoaderKilled subscribes to input and
 * edit-mode events and OnDestroy removes them, while Moved is subscribed on each MoveBegan and
 * removed on Ended. A touch begins by recording its hit point and id. Holding still on one element
 * selects it, makes it the displaced element and enters edit mode. Dragging over its tiles sends
 * move events with a tile-availability grid, and lifting the finger either taps an element or
 * places the held one.
 */
using UnityEngine;
using System.Collections.Generic;

public class TileTouchHandler : LoadingStateHandler
{

    /// <summary>
    /// While set, Began grabs this element, and both DisplaceMapElement and the Ended handler
    /// return early.
    /// </summary>
    public static MapElement PREVIEWED_ELEMENT;
    private static MapElement DISPLACED_ELEMENT;
    private static bool IS_DISPLACED_ELEMENT_BEGAN_TO_MOVE = false;

    /// <summary>
    /// Tile under the finger at touch start; a camera pan or zoom nulls it, which cancels the
    /// same-element checks for taps and holds.
    /// </summary>
    protected TileData tileTouchBegan;
    /// <summary>
    /// Ended ignores any touch whose id differs from the one recorded at Began.
    /// </summary>
    protected int reservedTouchId;
    /// <summary>
    /// World hit point at Began; IsCameraMoved measures drift from it.
    /// </summary>
    private Vector3 reservedPosition;
    /// <summary>
    /// Position of the displaced element when it was grabbed; PlaceDisplacedElement snaps back to
    /// it when the final tiles are not available.
    /// </summary>
    private static Vector3 reservedElementPosition;
    /// <summary>
    /// Last move event sent; it is reused and mutated on each dispatch rather than replaced.
    /// </summary>
    private BuildingEvent.MoveEventArgs moveArgs;
    /// <summary>
    /// In world units: a drift of 0.02 from the start point counts as moved, while 0.005 does not.
    /// </summary>
    private float moveThreshold = 0.01f;

    protected override System.Threading.Tasks.Task OnLoaderKilled()
    {
        // Seeds the last-sent args so DispatchMoveEvent always has something to compare against.
        moveArgs = new BuildingEvent.MoveEventArgs(Vector3.zero, new List<bool>(), false, false);

        _inputManager.Began += InputManager_BeganHandler;
        _inputManager.Stationary += InputManager_StationaryHandler;
        _inputManager.MoveBegan += InputManager_MoveBeganHandler;
        _inputManager.Ended += InputManager_EndedHandler;
        _inputManager.Zoom += InputManager_ZoomHandler;

        Building.OnEditModeChange += Building_OnEditModeChangedHandler;

        return System.Threading.Tasks.Task.CompletedTask;
    }

    protected void InputManager_BeganHandler(object sender, InputEvent.TouchEventArgs args)
    {
        if (!HasTouchedMap(args) ) { return; }

        reservedPosition = _cameraPan.raycastHit.point;
        reservedTouchId = args.id;

        // A touch grabs the previewed element only when nothing is held yet; otherwise it just
        // records the starting tile for later tap and hold comparisons.
        if (PREVIEWED_ELEMENT != null && DISPLACED_ELEMENT == null)
        {
            CreateDisplaceElement(PREVIEWED_ELEMENT);
        }
        else
        {
            tileTouchBegan = _tileManager2.GetTile(_cameraPan.raycastHit.point);

        }
    }
    protected void InputManager_StationaryHandler(object sender, InputEvent.TouchEventArgs args)
    {
        // Hold-to-grab is blocked while visiting another map, while training is locked, and while
        // already in edit mode.
        if (AppController.MAP_VISIT) { return; }

        if (!HasTouchedMap(args) || _trainingManager.locked || Building.EDIT_MODE) { return; }

        DisplaceMapElement();
    }

    private void DisplaceMapElement()
    {
        if (PREVIEWED_ELEMENT != null){ return; }
        TileData tile = _tileManager2.GetTile(_cameraPan.raycastHit.point);

        // A hold acts only when the finger is still on the same element it started on; any element
        // already held is placed first.
        if (tile != null && tileTouchBegan != null && tile.mapElement != null && tileTouchBegan.mapElement == tile.mapElement)
        {
            if (DISPLACED_ELEMENT != null)
            {
                PlaceDisplacedElement();
                ClearDisplacedElement();
            }
            _sceneManager.DispatchEarthTouch(EarthTouched: false);

            // Elements that refuse stationary selection, or that training has locked, are not
            // picked up.
            if (tile.mapElement.CanStationarySelect() && !tile.mapElement.IsLockedForTraining())
            {
                tile.mapElement.Select(true);
                CreateDisplaceElement(tile.mapElement);
                _tileManager2.ClearTiles(DISPLACED_ELEMENT);
                GoToEditMode();
            }
        }

    }

    void GoToEditMode()
    {
        // The guard pushes the edit-mode screen once per entry rather than on every grab.
        if (!Building.EDIT_MODE)
        {
            Building.EDIT_MODE = true;
            Navigator.instance.Push(Navigator.ScreenType.editmode);
        }
    }

    protected void InputManager_MoveBeganHandler(object sender, InputEvent.TouchEventArgs args)
    {
        _inputManager.Moved += InputManager_MovedHandler;

        if (!HasTouchedMap(args) ) { return; }

        // Once the hit point drifts past the threshold, the touch can no longer count as a tap on
        // the starting element.
        if (IsCameraMoved())
        {
            tileTouchBegan = null;
        }

        TileData tile = _tileManager2.GetTile(_cameraPan.raycastHit.point);

        if (DISPLACED_ELEMENT == null || tile == null) { return; }
        List<TileData> tiles = _tileManager2.GetTiles(DISPLACED_ELEMENT);
        // A drag that starts on the held element's own footprint locks camera panning so the
        // finger moves the building; a drag anywhere else leaves the camera free to pan.
        if (tiles.IndexOf(tile) > -1)
        {
            _cameraPan.lockForBuildingManipulation = true;
            DispatchMoveEvent(DISPLACED_ELEMENT,DISPLACED_ELEMENT._transform.position, GetGrid(_tileManager2.GetTiles(DISPLACED_ELEMENT)), false, false);
            IS_DISPLACED_ELEMENT_BEGAN_TO_MOVE = true;
        }else
            _cameraPan.lockForBuildingManipulation = false;
    }

    /// <summary>
    /// when player touch move information
    /// </summary>
    protected void InputManager_MovedHandler(object sender, InputEvent.TouchEventArgs args)
    {
        if (!HasTouchedMap(args)) { return; }
        if (IsCameraMoved())
        {
            tileTouchBegan = null;
        }

        if (DISPLACED_ELEMENT != null)
        {
            TileData tile = _tileManager2.GetTile(_cameraPan.raycastHit.point);
            if (tile == null) { return; }
            // Only a drag that began on the element (lock set in MoveBegan) moves it; otherwise
            // the camera pans.
            if(!_cameraPan.lockForBuildingManipulation){ return;}

            // The touched tile anchors a position centred for the element's size, so the element
            // follows the finger tile by tile.
            Vector3 pos = _tileManager2.GetCenterPosition(tile.globalPosition, DISPLACED_ELEMENT.size);
            List<bool> grid = GetGrid(_tileManager2.GetTiles(DISPLACED_ELEMENT));
            DispatchMoveEvent(DISPLACED_ELEMENT, pos, grid);
        }
    }

    protected virtual void InputManager_EndedHandler(object sender, InputEvent.TouchEventArgs args)
    {
        // Unsubscribing before the early returns keeps Moved from staying attached after any touch
        // ends.
        _inputManager.Moved -= InputManager_MovedHandler;

        if (!HasTouchedMap(args) || reservedTouchId != args.id) { return; }


        _cameraPan.lockForBuildingManipulation = false; 
        TileData tile = _tileManager2.GetTile(_cameraPan.raycastHit.point);
        if (tile == null) { return; }


        // Touches ending on tiles whose level is not available are ignored.
        if (!_tileManager2.IsTileLevelAvailable(tile, true)) { return; }

        if (PREVIEWED_ELEMENT != null) { return; }


        // In edit mode, lifting the finger on an empty tile without panning drops the held
        // element. DisplaceMapElement then re-grabs it if the touch stayed on an occupied element.
        if (Building.EDIT_MODE)
        {
            if (DISPLACED_ELEMENT != null && !IsCameraMoved() && tile.mapElement == null)
            {
                PlaceDisplacedElement();
                ClearDisplacedElement();
            }
            DisplaceMapElement();
            return;
        }

        if (DISPLACED_ELEMENT == null)
        {

            // With nothing held, a lift on the element where the touch began acts as a tap that
            // selects it.
            DoTouchUp(tile);
        }
        else
        {

            if (tile == tileTouchBegan)
            {
                List<TileData> tiles = _tileManager2.GetTiles(DISPLACED_ELEMENT);
                // The drop is skipped only in one case: the element never moved and the finger
                // lifted on an empty tile inside its own footprint. Lifting on another element or
                // on empty ground outside it taps and places.
                if (IS_DISPLACED_ELEMENT_BEGAN_TO_MOVE || tile.mapElement != null || (tile.mapElement == null && tiles.IndexOf(tile) <= -1 ))
                {
                    DoTouchUp(tile);
                    PlaceDisplacedElement();
                    ClearDisplacedElement();

                }
            }
            else  { return; }
        }
    }

    List<bool> GetGrid(List<TileData> tiles)
    {
        // One availability flag per tile, in GetTiles order, so a 2x2 element yields four entries.
        List<bool> grid = new List<bool>(tiles.Count);
        for (int i = 0; i < tiles.Count; i++)
        {
            grid.Add(_tileManager2.IsTileAvailable(tiles[i], false));
        }
        return grid;
    }

    /// <summary>
    /// Resets both static fields, so the next grab starts with a false moved flag.
    /// </summary>
    public static void ClearDisplacedElement(){
        DISPLACED_ELEMENT = null;
        IS_DISPLACED_ELEMENT_BEGAN_TO_MOVE = false;
    }

    /// <summary>
    /// when player touchup on selected element
    /// </summary>
    private void DoTouchUp(TileData tile)
    {
		_sceneManager.DispatchEarthTouch(false);

        // The tap selects only when the lift tile and the start tile share the same element.
        if (tile != null && tile.mapElement != null && tileTouchBegan != null && tileTouchBegan.mapElement == tile.mapElement)
        {
            tileTouchBegan.mapElement.Select(false);
        }
    }

    /// <summary>
    /// when player touchup on empty tiles and a grabed element should be moved
    /// </summary>
    public void PlaceDisplacedElement()
    {
        bool isValid = AreTilesValid(DISPLACED_ELEMENT, true);

        List<bool> grid = GetGrid(_tileManager2.GetTiles(DISPLACED_ELEMENT));

        // Valid tiles keep the dragged position, and invalid ones send the element back to where
        // it was grabbed. The event is marked as the end of the move before the tile manager
        // places the element.
        DispatchMoveEvent(DISPLACED_ELEMENT, isValid ? DISPLACED_ELEMENT._transform.position : reservedElementPosition, grid, false ,true);
        _tileManager2.PlaceByTransformPosition(DISPLACED_ELEMENT); 
		_sceneManager.DispatchEarthTouch(false);



    }

    private void InputManager_ZoomHandler(object sender, InputEvent.TouchEventArgs args)
    {
        // A pinch zoom cancels any pending tap or hold comparison.
        tileTouchBegan = null;
    }

    public void CreateDisplaceElement(MapElement element)
    {
        DISPLACED_ELEMENT = element;
        reservedElementPosition = DISPLACED_ELEMENT._transform.position;
    }

    private void DispatchMoveEvent(MapElement displacedElement, Vector3 position, List<bool> grid, bool isBegin = false, bool isEnd = false)
    {
        BuildingEvent.MoveEventArgs changed = new BuildingEvent.MoveEventArgs(position, grid, isBegin, isEnd);

        // When the new args compare equal to the last ones sent, no event is dispatched, so
        // repeated moves onto the same tile send nothing.
        if (changed.Equals(moveArgs)) { return; }

        moveArgs.position = position;
        moveArgs.isBegin = isBegin;
        moveArgs.isEnd = isEnd;
        moveArgs.grids = grid;
        displacedElement.DispatchMoveEvent(moveArgs);
    }

    private bool AreTilesValid(MapElement element, bool showWarn = false)
    {
        // A null element counts as not valid.
        return element != null ? _tileManager2.AreTilesAvailable(_tileManager2.GetTiles(element), showWarn): false;
    }

    private bool HasTouchedMap(InputEvent.TouchEventArgs args)
    {
        // hit raycast on gui
        if (args.hitRaycastOnGUI)
        {
            return false;
        }

        // no raycast hit
        if (!_cameraPan.HasRaycastHit(args.inputPosition)
            || _cameraPan.raycastHit.transform != _transform)
        {
            return false;
        }

        return true;
    }

    private bool IsCameraMoved()
    {
        return Vector3.Distance(reservedPosition, _cameraPan.raycastHit.point) > moveThreshold;
    }

    private void OnDestroy()
    {
        // With no input manager there are no subscriptions to undo.
        if (_inputManager == null){ return;}
        _inputManager.Began -= InputManager_BeganHandler;
        _inputManager.Stationary -= InputManager_StationaryHandler;
        _inputManager.MoveBegan -= InputManager_MoveBeganHandler;
        _inputManager.Moved -= InputManager_MovedHandler;
        _inputManager.Ended -= InputManager_EndedHandler;
        _inputManager.Zoom -= InputManager_ZoomHandler;

        Building.OnEditModeChange -= Building_OnEditModeChangedHandler;

    }

    private void Building_OnEditModeChangedHandler(BuildingEvent.EditModeEventArgs args)
    {

        // Instances that are MapElementTouchHandler or CharacterTouchHandler skip this step, so
        // they do not place the element when edit mode ends.
        if (this is MapElementTouchHandler || this is CharacterTouchHandler) { return; }

        // Leaving edit mode while holding an element places it, or snaps it back when its tiles
        // are invalid, and then releases it.
        if (!args.editMode && DISPLACED_ELEMENT != null)
        {

            PlaceDisplacedElement();
            ClearDisplacedElement();
        }

    }
}
