/*
 * When the map loads, activates one list of objects and deactivates the other according to
 * AppController.MAP_VISIT, so each list shows only during visits or only outside them. It then
 * defers to the base handler.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapVisitUISetter : LoadingStateHandler
{
    [SerializeField]
    List<GameObject> showOnMapVisitObjects;

    [SerializeField]
    List<GameObject> hideOnMapVisitObjects;

    protected override System.Threading.Tasks.Task OnMapLoaded()
    {
        foreach (var item in showOnMapVisitObjects)
        {
            item.SetActive(AppController.MAP_VISIT);
        }

        foreach (var item in hideOnMapVisitObjects)
        {
            item.SetActive(!AppController.MAP_VISIT);
        }
        return base.OnMapLoaded();
    }

    /// <summary>
    /// The home button a visit shows: back to the player's own city.
    /// </summary>
    public void Home()
    {
        _gameManager.Reload();
    }
}
