/*
 * Once loading ends, creates the lighthouse from its building prefab and parents it here, keeping
 * the prefab's local position.
 */
using System.Threading.Tasks;

public class LightHouseManager : LoadingStateHandler
{
    private LightHouse lightHouse;

    protected override Task OnLoaderKilled()
    {
        lightHouse = ResourceManager
            .InstantiatePrefab("LightHousePrefab",
                ResourceManager.PrefabType.buildings).GetComponent<LightHouse>();
        lightHouse._transform.SetParent(_transform, false);
        return Task.CompletedTask;
    }
}
