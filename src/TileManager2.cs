using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The map's tile grid: the rules script's map.@width by map.@height square tiles, each holding the
/// element that covers it. It answers which tiles an element covers and whether they are free,
/// records where elements stand, and finds road tiles for walkers.
/// </summary>
/// <remarks>
/// A tile's globalPosition is its corner in grid space; the world is the grid moved back by
/// mapOffset, which puts the middle of the map at the world's origin. An element's transform
/// stands at the middle of the tiles it covers.
/// </remarks>
public class TileManager2 : NorletraObject
{
    /// <summary>
    /// The grid's size and where it lies in the world.
    /// </summary>
    public class TilesData
    {
        public int width;
        public int height;
        /// <summary>
        /// The side of a tile in world units.
        /// </summary>
        public float tileSize;
        /// <summary>
        /// The grid-space position of the world's origin.
        /// </summary>
        public Vector3 mapOffset;
    }

    private const float TileSize = 1f;

    private static TileManager2 _instance;

    private ProperPositionFactory _properPositionFactory;

    public static TileManager2 instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<TileManager2>();
            return _instance;
        }
    }

    public TilesData tilesData { get; private set; }

    /// <summary>
    /// Every tile of the map, row by row.
    /// </summary>
    public TileData[] tiles { get; private set; }

    public Vector3 mapOffset
    {
        get { return tilesData.mapOffset; }
    }

    private void Awake()
    {
        int width = _scriptEngine.GetVariable("@width", new ExecutionContext("map")).AsInt;
        int height = _scriptEngine.GetVariable("@height", new ExecutionContext("map")).AsInt;
        tilesData = new TilesData
        {
            width = width,
            height = height,
            tileSize = TileSize,
            mapOffset = new Vector3(width * TileSize / 2f, 0f, height * TileSize / 2f)
        };

        tiles = new TileData[width * height];
        for (int z = 0; z < height; z++)
        {
            for (int x = 0; x < width; x++)
            {
                tiles[x + z * width] = new TileData(x, z, new Vector3(x * TileSize, 0f, z * TileSize));
            }
        }

        _properPositionFactory = gameObject.AddComponent<ProperPositionFactory>();
    }

    /// <summary>
    /// The tile at column x and row z, or null outside the map.
    /// </summary>
    public TileData GetTile(int x, int z)
    {
        if (x < 0 || x >= tilesData.width || z < 0 || z >= tilesData.height)
            return null;
        return tiles[x + z * tilesData.width];
    }

    /// <summary>
    /// The tile under a world position, or null outside the map.
    /// </summary>
    public TileData GetTile(Vector3 position)
    {
        Vector3 grid = position + tilesData.mapOffset;
        return GetTile((int)Math.Floor(grid.x / tilesData.tileSize), (int)Math.Floor(grid.z / tilesData.tileSize));
    }

    /// <summary>
    /// The size.x by size.z tiles from the tile up, column by column (all z of the first x, then of
    /// the next); a place outside the map is a null entry.
    /// </summary>
    public List<TileData> GetTiles(TileData tile, IntVector2 size)
    {
        return GetTiles(tile.x, tile.z, size);
    }

    /// <summary>
    /// The tiles the element covers where its transform stands now.
    /// </summary>
    public List<TileData> GetTiles(MapElement mapElement)
    {
        IntVector2 corner = GetCorner(mapElement);
        return GetTiles(corner.x, corner.z, mapElement.size);
    }

    /// <summary>
    /// True when every tile is available (see IsTileAvailable).
    /// </summary>
    public bool AreTilesAvailable(List<TileData> tiles, bool showWarn)
    {
        foreach (TileData tile in tiles)
        {
            if (!IsTileAvailable(tile, showWarn))
                return false;
        }
        return true;
    }

    /// <summary>
    /// A tile can take an element when it is on the map, not held by a locked building and free.
    /// </summary>
    public bool IsTileAvailable(TileData tile, bool showWarn)
    {
        return IsTileLevelAvailable(tile, showWarn) && tile.mapElement == null;
    }

    /// <summary>
    /// False for a tile off the map, and for one covered by a building the player's level has not
    /// unlocked yet; showWarn then tells the player the level it unlocks at.
    /// </summary>
    public bool IsTileLevelAvailable(TileData tile, bool showWarn)
    {
        if (tile == null)
            return false;
        Building building = tile.mapElement as Building;
        if (building == null || !building.locked)
            return true;
        if (showWarn)
        {
            LogManager.instance.Alert("locked_building_with_name", LogManager.Type.info, GUIUtils.GetColor(GUIUtils.Colors.availabledWhite),
                LogManager.AlertPosition.middle, _localization.GetString(building.typeString), building.unlockLevel.ToString());
        }
        return false;
    }

    /// <summary>
    /// Records the element on the tiles under its transform (its old tiles are freed first); tiles
    /// held by another element keep it. A building learns its new tile.
    /// </summary>
    public void PlaceByTransformPosition(MapElement mapElement)
    {
        ClearTiles(mapElement);
        foreach (TileData tile in GetTiles(mapElement))
        {
            if (tile != null && tile.mapElement == null)
                tile.mapElement = mapElement;
        }

        Building building = mapElement as Building;
        IntVector2 corner = GetCorner(mapElement);
        if (building != null)
            building.Placed(corner.x, corner.z);
    }

    /// <summary>
    /// Frees every tile the element holds.
    /// </summary>
    public void ClearTiles(MapElement mapElement)
    {
        foreach (TileData tile in tiles)
        {
            if (tile.mapElement == mapElement)
                tile.mapElement = null;
        }
    }

    /// <summary>
    /// Puts the character on a road tile near an element of the type (none: anywhere) whose
    /// size.x by size.z tiles carry no one yet, and returns that tile; null when there is none.
    /// </summary>
    public TileData PlaceNearRoadTileOf(Character character, MapElement.Type type, IntVector2 size)
    {
        TileData tile = _properPositionFactory.GetRoadTileWithoutPlacedOnElement(size, type);
        if (tile != null)
            tile.mapElement.placedOnElement = character;
        return tile;
    }

    /// <summary>
    /// One of the road tiles walkers use, at random. The map must have one.
    /// </summary>
    public TileData GetRandomRoadTile()
    {
        return _properPositionFactory.GetRandomRoadTile();
    }

    /// <summary>
    /// The world position of the middle of the size.x by size.z tiles whose first corner is the
    /// grid-space position.
    /// </summary>
    public Vector3 GetCenterPosition(Vector3 position, IntVector2 size)
    {
        return position - tilesData.mapOffset + new Vector3(size.x * tilesData.tileSize / 2f, 0f, size.z * tilesData.tileSize / 2f);
    }

    /// <summary>
    /// The first tile of a free place for an element of that size and type, as near the world point
    /// as the map allows and beside elements of its type. The map must have such a place.
    /// </summary>
    internal IntVector2 GetProperPosition(IntVector2 size, MapElement.Type type, Vector3 point)
    {
        // A point off the map is taken to the nearest tile, so distances are measured from the map.
        Vector3 grid = point + tilesData.mapOffset;
        float edge = 0.5f * tilesData.tileSize;
        grid.x = Mathf.Clamp(grid.x, edge, tilesData.width * tilesData.tileSize - edge);
        grid.z = Mathf.Clamp(grid.z, edge, tilesData.height * tilesData.tileSize - edge);
        return _properPositionFactory.GetProperPosition(size, type, grid - tilesData.mapOffset);
    }

    private List<TileData> GetTiles(int x, int z, IntVector2 size)
    {
        List<TileData> result = new List<TileData>(size.x * size.z);
        for (int i = 0; i < size.x; i++)
        {
            for (int j = 0; j < size.z; j++)
            {
                result.Add(GetTile(x + i, z + j));
            }
        }
        return result;
    }

    /// <summary>
    /// The column and row of the first tile under the element: its transform is the middle of its
    /// tiles.
    /// </summary>
    private IntVector2 GetCorner(MapElement mapElement)
    {
        IntVector2 size = mapElement.size;
        Vector3 grid = mapElement.transform.position + tilesData.mapOffset;
        return new IntVector2(
            (int)Math.Round(grid.x / tilesData.tileSize - size.x / 2f),
            (int)Math.Round(grid.z / tilesData.tileSize - size.z / 2f));
    }
}
