/// <summary>
/// Ties one building to the training flow. Start subscribes to the building's selection and state
/// changes and to the manager's open-building request. When the current step's key contains one of
/// this listener's keys and no arrow is up, the listener records that step key. It then either
/// disables all GUI buttons and shows the arrow or, for keys containing "arrowless", focuses the
/// camera and finishes the step at once. Otherwise the step finishes on selection, or on an
/// opening-to-ready change while an arrow is flagged.
/// </summary>
public class BuildingTrainingListener : TrainingFocusListener
{
	public	Building	building;
    
    protected override void Start()
    {
        base.Start();
        building.Selected += Building_SelecteHandler;
        building.StateChanged += Building_StateChangeHandler;
        _trainingManager.OnOpenBuilding += _trainingManager_OnOpenBuilding;
    }

    private void _trainingManager_OnOpenBuilding(string buildingName)
    {
        if (building.typeString == buildingName && !building.selected)
        {
            UnityEngine.Debug.Log("open building matched and opening building. building name is: " + building.typeString);
            // Setting the flag lets Building_StateChangeHandler finish the step once the building
            // goes from opening to ready.
            arrowExists = true;
            building.Select(false);
        }
    }


    void Building_SelecteHandler(MapElement sender, BuildingEvent.SelectEventArgs args)
    {
		OnStepFinished();
    }

	
	public override void ShowArrow() 
	{
        GUIUtils.buttonInteractionSetter.DisableAllButtons();
        base.ShowArrow();
    }
    
    public void Building_StateChangeHandler(Building sender, BuildingEvent.StateArgs args)
    {
        if (arrowExists && args.newState == Building.State.ready && args.oldState == Building.State.opening)
        {
            OnStepFinished();
        }
    }

    public override void ShowArrowIfKeyMatch ()
	{
		TrainingStep	trainingStep = new TrainingStep();
		trainingStep.key = _trainingManager.GetCurrentStepKey();
		OnFocusEventHandler(trainingStep);
	}

    public override void OnFocusEventHandler (TrainingStep trainingStep)
	{
        foreach (var loopKey in key)
        {
		    // This is a substring test, so a step key such as "open_farm" matches the listener key
		    // "farm"; the first matching key wins.
		    if(trainingStep.key.Contains(loopKey) && !arrowExists)
		    {
                if (trainingStep.key.Contains("arrowless"))
                {
                    CameraFocus();
                    stepKey = trainingStep.key;
                    OnStepFinished();
                    return;
                }

                stepKey = trainingStep.key;
				ShowArrow();
                break;
		    }
        }
    }
}
