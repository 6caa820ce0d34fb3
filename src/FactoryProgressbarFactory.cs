/*
 * Adds a progress bar for single-queue factories on top of the base building bar. A short delay
 * after listeners are set, the building is checked. Selecting a busy factory then brings up a
 * SingleFactoryProgressbar that RemoveProgressbar hides.
 */
using UnityEngine;


public class FactoryProgressbarFactory : BuildingProgressbarFactory
{
    private SingleFactoryProgressbar singleFactoryProgressbar;
    private Factory2 factory;

    protected override void SetListeners()
    {
        base.SetListeners();
        // factory stays null until SetFactory runs, so selections in the first 0.2 seconds show
        // only the base bar.
        Invoke("SetFactory", 0.2f);
    }

    private void SetFactory()
    {
        // Factories with more than one queue leave factory null and never get the single bar.
        if (building is Factory2 && ((Factory2)building).maxQueues == 1)
        {
            factory = (Factory2)building;
        }

        else
            return;
    }

    protected override void Building_SelectHandler(MapElement sender, BuildingEvent.SelectEventArgs args)
    {
        // Long presses and map visits return before the base handler, so neither bar appears.
        if (args.isLong || AppController.MAP_VISIT) return;

        base.Building_SelectHandler(sender, args);
        if (factory != null && args.isSelected && factory.workingState == FactoryProduct.State.busy)
        {
            singleFactoryProgressbar = ResourceManager.InstantiatePrefab("SingleFactoryProgressbar",
                ResourceManager.PrefabType.progressbars, true).GetComponent<SingleFactoryProgressbar>();
            singleFactoryProgressbar.Init(factory);
        }
    }

    protected override void RemoveProgressbar()
    {
        base.RemoveProgressbar();
        if (singleFactoryProgressbar != null)
        {
            singleFactoryProgressbar.gameObject.SetActive(false);
        }
    }
}
