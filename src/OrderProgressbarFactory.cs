/*
 * Shows an order progress bar when a customer character is selected while its order is waiting.
 * The bar is hidden when the ground is touched, on a zoom, or when the camera pans past a small
 * threshold. Subscriptions are made in OnLoaderKilled. If owner was not assigned, a
 * CustomerCharacter on the same GameObject is looked up half a second later. OnDestroy removes
 * only the three input manager handlers.
 */
using System.Threading.Tasks;
using UnityEngine;

public class OrderProgressbarFactory : LoadingStateHandler
{
    private Vector3 StartingTouchPosition;
    public CustomerCharacter owner;
    private OrderProgressbar progressBar;
    private float moveThreshold = 0.01f;

    protected override Task OnLoaderKilled()
    {
        if (owner == null)
        {
            Invoke("SetBuildingAndContinue", 0.5f);
        }
        else
        {
            owner.Selected += new BuildingEvent.SelectEvent(
                Building_SelectHandler);
        }
        _inputManager.MoveBegan += new InputEvent.TouchMoveStartedHandler(_inputManager_MoveBegan);
        _inputManager.ZoomBegan += new InputEvent.TouchZoomHandler(_inputManager_ZoomBegan);
        _inputManager.Moved += new InputEvent.TouchMovedHandler(_inputManager_Moved);
        SceneManager.OnEarthTouch += SceneManager_OnEarthTouchHandler;

        return Task.CompletedTask;
    }

    private bool SceneManager_OnEarthTouchHandler()
    {
        RemoveProgressbar();
        return false;
    }

    protected void SetBuildingAndContinue()
    {
        owner = GetComponent<CustomerCharacter>();
        // If no CustomerCharacter is found, the method returns without subscribing, and this
        // object never shows a bar.
        if (owner == null)
        {
            return;
        }

        owner.Selected += new BuildingEvent.SelectEvent(
            Building_SelectHandler);
    }

    protected virtual void Building_SelectHandler(MapElement sender, BuildingEvent.SelectEventArgs args)
    {
        if (!args.isSelected || AppController.MAP_VISIT)
        {
            return;
        }

        if (owner.order.orderDeliveryState == Order.OrderDeliveryState.waiting)
        {
            // Each waiting-order selection asks ResourceManager for a bar; progressBar keeps only
            // the latest, and that is the one later hidden.
            progressBar = ResourceManager.InstantiatePrefab("OrderProgressBar", ResourceManager.PrefabType.progressbars, true)
                .GetComponent<OrderProgressbar>();
            progressBar.Init(owner);
        }
    }

    private void _inputManager_Moved(object sender, InputEvent.TouchEventArgs args)
    {
        // Hides only when the raycast point is more than 0.01 units from where the pan began,
        // training is not locked and the camera is moving, so taps and small jitter keep the bar.
        if (Vector3.Distance(StartingTouchPosition, _cameraPan.raycastHit.point) > moveThreshold &&
            !_trainingManager.locked && _cameraPan.isMoving)
        {
            RemoveProgressbar();
        }
    }

    protected virtual void RemoveProgressbar()
    {
        // A no-op before any selection; the bar is deactivated, not destroyed.
        if (progressBar != null)
        {
            progressBar.gameObject.SetActive(false);
        }
    }

    private void _inputManager_ZoomBegan(object sender, InputEvent.TouchEventArgs args)
    {
        RemoveProgressbar();
    }

    private void _inputManager_MoveBegan(object sender, InputEvent.TouchEventArgs args)
    {
        // Records the point that _inputManager_Moved measures distance from.
        StartingTouchPosition = _cameraPan.raycastHit.point;
    }

    private void OnDestroy()
    {
        if (_inputManager != null)
        {
            _inputManager.MoveBegan -= new InputEvent.TouchMoveStartedHandler(_inputManager_MoveBegan);
            _inputManager.ZoomBegan -= new InputEvent.TouchZoomHandler(_inputManager_ZoomBegan);
            _inputManager.Moved -= new InputEvent.TouchMovedHandler(_inputManager_Moved);
        }
    }
}
