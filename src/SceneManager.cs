using System;
using System.Collections.Generic;
using System.Linq;
using Thrift;
using UnityEngine;

/// <summary>
/// The map: it puts the loaded player's buildings on the tile grid (each from its prefab under
/// Prefabs/buildings/, named after its kind), keeps the list of map elements, places a new building
/// from the build menu as a preview, and tells listeners when the ground is touched. The elements
/// are children of its transform.
/// </summary>
public class SceneManager : NorletraObject
{
    /// <summary>
    /// The groups of building kinds, by the ranges of MapElement.Type.
    /// </summary>
    public enum BuildingFamily
    {
        none,
        administration,
        factory,
        port,
        obstacle,
        decorative,
        block,
        residency
    }

    /// <summary>
    /// Raised on each touch of the map that is not kept by a screen, before the selected element is
    /// deselected.
    /// </summary>
    public static event Func<bool> OnEarthTouch;

    /// <summary>
    /// Raised with its kind once an element is initialised on the map.
    /// </summary>
    public event Action<MapElement.Type> OnMapElementInitilized;

    private static SceneManager _instance;

    private int _lastBuildingId;

    public static SceneManager instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<SceneManager>();
            return _instance;
        }
    }

    public MapElementsCollection mapElements { get; private set; } = new MapElementsCollection();

    public List<Obstacle> obstaclesList { get; private set; } = new List<Obstacle>();

    /// <summary>
    /// Builds the map of the loaded data: every building on its tiles, a port building with its
    /// port, then the player's population.
    /// </summary>
    public void LoadMap(LoadData data)
    {
        if (data.Buildings != null)
        {
            foreach (BuildingData buildingData in data.Buildings)
            {
                PortData port = data.Ports == null ? null : data.Ports.Find(x => x.BaseData != null && x.BaseData.Id == buildingData.Id);
                MapElement element = CreateMapElement(buildingData, port);
                element.transform.position = _tileManager2.GetCenterPosition(_tileManager2.GetTile(buildingData.X, buildingData.Z).globalPosition, element.size);
                _tileManager2.PlaceByTransformPosition(element);
                _player.buildingCount.Add(element.type, 1);
                _lastBuildingId = Math.Max(_lastBuildingId, buildingData.Id);
            }
        }
        UpdatePopulation();
    }

    public BuildingFamily GetBuildingFamily(int type)
    {
        if (type >= (int)MapElement.Type.townHall && type < (int)MapElement.Type.farm)
            return BuildingFamily.administration;
        if (type >= (int)MapElement.Type.farm && type < (int)MapElement.Type.caravansary)
            return BuildingFamily.factory;
        if (type >= (int)MapElement.Type.caravansary && type < (int)MapElement.Type.bush)
            return BuildingFamily.port;
        if (type >= (int)MapElement.Type.bush && type < (int)MapElement.Type.bridge)
            return BuildingFamily.obstacle;
        if (type >= (int)MapElement.Type.bridge && type < (int)MapElement.Type.fixedBlock)
            return BuildingFamily.decorative;
        if (type >= (int)MapElement.Type.fixedBlock && type < (int)MapElement.Type.hut)
            return BuildingFamily.block;
        if (type >= (int)MapElement.Type.hut && type < (int)MapElement.Type.harborShip)
            return BuildingFamily.residency;
        // The seasonal decorations and the fences.
        if (type >= (int)MapElement.Type.candleCone)
            return BuildingFamily.decorative;
        return BuildingFamily.none;
    }

    /// <summary>
    /// Puts a preview of the menu's building on the nearest free place to the middle of the view,
    /// picked up for moving, and opens the construction screen over it; forceEdit opens edit mode
    /// under it.
    /// </summary>
    public void CreateBuilding(MenuBuildingData menuBuildingData, bool forceEdit)
    {
        BuildingData data = new BuildingData();
        data.Id = ++_lastBuildingId;
        data.Type = (int)menuBuildingData.rules.type;
        data.Variant = 0;
        data.Level = 0;
        data.State = (int)Building.State.preview;
        Building building = (Building)CreateMapElement(data, null);

        Camera camera = Camera.main;
        Vector3 viewCenter = camera.ScreenToWorldPoint(new Vector3(Screen.width / 2f, Screen.height / 2f, 0f));
        viewCenter.y = 0f;
        IntVector2 corner = _tileManager2.GetProperPosition(building.size, building.type, viewCenter);
        building.transform.position = _tileManager2.GetCenterPosition(_tileManager2.GetTile(corner.x, corner.z).globalPosition, building.size);

        TileTouchHandler.PREVIEWED_ELEMENT = building;
        building.Select(true);

        _navigator.PopAll();
        if (forceEdit)
        {
            Building.EDIT_MODE = true;
            _navigator.Push(Navigator.ScreenType.editmode);
        }
        _navigator.Push(Navigator.ScreenType.construction, new ScreenArgs(building));
    }

    /// <summary>
    /// A touch of the map: listeners close what they show over it, and the selected element is
    /// deselected. EarthTouched tells whether the bare ground itself was touched; the map's own
    /// callers pass false.
    /// </summary>
    public void DispatchEarthTouch(bool EarthTouched)
    {
        if (OnEarthTouch != null)
            OnEarthTouch();

        MapElement selected = mapElements.selectedMapElement;
        if (selected != null)
            selected.DeSelect();
    }

    /// <summary>
    /// Forgets an element leaving the map.
    /// </summary>
    internal void RemoveMapElement(MapElement element)
    {
        mapElements.Remove(element);
        Obstacle obstacle = element as Obstacle;
        if (obstacle != null)
            obstaclesList.Remove(obstacle);

        Building building = element as Building;
        if (building != null)
        {
            building.StateChanged -= Building_StateChangedHandler;
            PlayerBuildings(building).Remove(building.id);
        }
    }

    /// <summary>
    /// The element of the data's kind, on the map and initialised; a caravansary with its port.
    /// </summary>
    private MapElement CreateMapElement(BuildingData data, PortData port)
    {
        GameObject go = ResourceManager.InstantiatePrefab(((MapElement.Type)data.Type).ToString(), ResourceManager.PrefabType.buildings);
        go.transform.SetParent(transform, false);
        MapElement element = go.GetComponent<MapElement>();
        Attach(element);

        Caravansary caravansary = element as Caravansary;
        if (caravansary != null && port != null)
        {
            // The building's own record is the port's base.
            port.BaseData = data;
            caravansary.Init(port);
        }
        else
        {
            element.Init(data);
        }

        mapElements.Add(element);
        Obstacle obstacle = element as Obstacle;
        if (obstacle != null)
            obstaclesList.Add(obstacle);
        Building building = element as Building;
        if (building != null)
        {
            building.StateChanged += Building_StateChangedHandler;
            PlayerBuildings(building)[building.id] = building;
        }

        if (OnMapElementInitilized != null)
            OnMapElementInitilized(element.type);
        return element;
    }

    /// <summary>
    /// Points the prefab's decorators, touch handler, progress bar factory and training listener
    /// at the element; a placeholder they held is dropped.
    /// </summary>
    private void Attach(MapElement element)
    {
        foreach (MapElementDecorator decorator in element.GetComponentsInChildren<MapElementDecorator>(true))
        {
            decorator.owner = Replace(decorator.owner, element);
        }
        foreach (MapElementTouchHandler handler in element.GetComponentsInChildren<MapElementTouchHandler>(true))
        {
            handler.mapElement = Replace(handler.mapElement, element);
        }

        Building building = element as Building;
        if (building == null)
            return;
        foreach (BuildingProgressbarFactory factory in element.GetComponentsInChildren<BuildingProgressbarFactory>(true))
        {
            factory.building = Replace(factory.building, building);
        }
        foreach (BuildingTrainingListener listener in element.GetComponentsInChildren<BuildingTrainingListener>(true))
        {
            listener.building = Replace(listener.building, building);
        }
    }

    private T Replace<T>(T placeholder, T element) where T : MapElement
    {
        if (placeholder != null && placeholder != element)
            Destroy(placeholder.gameObject);
        return element;
    }

    private Dictionary<int, Building> PlayerBuildings(Building building)
    {
        if (building is Obstacle)
            return _player.obstacles;
        if (building is Decorative)
            return _player.decorations;
        return _player.buildings;
    }

    private void Building_StateChangedHandler(Building sender, BuildingEvent.StateArgs args)
    {
        if (sender is Residency)
            UpdatePopulation();
    }

    /// <summary>
    /// The player's population is what the built residencies house.
    /// </summary>
    private void UpdatePopulation()
    {
        _player.population = mapElements.OfType<Residency>().Where(x => x.level > 0).Sum(x => x.population);
        _player.UpdatePopulationGUI();
    }
}
