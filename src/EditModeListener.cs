/*
 * Hides target while buildings are in edit mode and shows it otherwise, subscribing only after the
 * loader is killed.
 */
using System.Threading.Tasks;
using UnityEngine;

public class EditModeListener : LoadingStateHandler
{
    [SerializeField] private GameObject target;

    protected override async Task OnLoaderKilled()
    {
        await base.OnLoaderKilled();
        Building.OnEditModeChange += Building_OnEditModeChangeHandler;
    }

    private void OnDestroy()
    {
        // The event is static, so a destroyed listener stays subscribed unless it is removed here.
        Building.OnEditModeChange -= Building_OnEditModeChangeHandler;
    }

    private void Building_OnEditModeChangeHandler(BuildingEvent.EditModeEventArgs args)
    {
        target.SetActive(!args.editMode);
    }
}
