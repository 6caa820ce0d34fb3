/*
 * Controls placement of a new building. Accept builds it, while cancel or Escape cancels creation
 * and pops the screen. Open resets and re-adds the button listeners. Pushing another screen
 * cancels the building if it is still in preview, until StartClosing removes that subscription.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConstructionScreen : MapElementScreen {

	public Button acceptButton;
	public Button cancelButton;
	public Button rotationButton;

    void Update () 
    {
        // GetKeyDown is true only on the frame Escape is pressed, so this runs once per press.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (building != null)
            {
                building.CancelCreate();
            }

			// Clearing the listeners before popping means clicks during the closing transition do
			// nothing.
			acceptButton.onClick.RemoveAllListeners();
			cancelButton.onClick.RemoveAllListeners();
            _navigator.Pop();
        }
    }

    public override void Open(ScreenArgs args = null)
    {
        base.Open(args);
        // The rotation button is shown only for rotatable buildings.
        rotationButton.gameObject.SetActive(building.assetRules.rotatable);
        acceptButton.onClick.RemoveAllListeners();
        cancelButton.onClick.RemoveAllListeners();
        rotationButton.onClick.RemoveAllListeners();
        acceptButton.onClick.AddListener(AcceptButton_clickListener);
        cancelButton.onClick.AddListener(CancelButton_clickListener);
        rotationButton.onClick.AddListener(RotationButton_clickListener);
        _navigator.OnPush += Navigator_OnPushHandler;
    }

    private void Navigator_OnPushHandler(Navigator sender, ScreenEvent.Args args)
    {
		// Only a building still in preview is cancelled. A building in any other state is kept.
		if(building.state == Building.State.preview)
		{
        	CancelButton_clickListener();
		}
    }

	private void AcceptButton_clickListener()
	{
        // Blocked tiles normally just show an alert. When training is locked, the building is
        // moved back to free space, and construction runs after 0.3 s through Invoke by method
        // name.
        if (_tileManager2.AreTilesAvailable(_tileManager2.GetTiles(building), true) == false)
        {
            if(_trainingManager.locked == false)
            {
                LogManager.instance.Alert(("cant_build_on_this"), LogManager.Type.info, new Color(), LogManager.AlertPosition.middle);
            }
            else
			{
				building.MoveBackToEmptySpace();
				acceptButton.onClick.RemoveAllListeners();
				Invoke("CloseAndConstruct", 0.3f);
			}
        }
        else
        {
            CloseAndConstruct();
        }
    }

	private void CloseAndConstruct()
	{
		// Pops the screen before calling Construct.
		_navigator.Pop();
		acceptButton.onClick.RemoveAllListeners();
		cancelButton.onClick.RemoveAllListeners();
		building.Construct(null);
	}

	private void CancelButton_clickListener ()
	{
		if (building != null)
		{
			building.CancelCreate();
		}

		acceptButton.onClick.RemoveAllListeners();
		cancelButton.onClick.RemoveAllListeners();
		_navigator.Pop();
	}

	private void RotationButton_clickListener()
    {
        building.DispatchRotateEvent();
    }

	internal override void StartClosing ()
	{
		base.StartClosing ();
		// In edit mode, the variant change is dispatched while the screen closes.
		if (Building.EDIT_MODE)
		{
			building.DispatchVariantChange();
		}
        _navigator.OnPush -= Navigator_OnPushHandler;
    }
}
