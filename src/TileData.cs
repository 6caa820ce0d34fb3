using System;
using UnityEngine;

/// <summary>
/// One square of the map's tile grid: its column x and row z, its corner in grid space and the map
/// element standing on it, if any.
/// </summary>
public class TileData
{
    public readonly int x;
    public readonly int z;

    /// <summary>
    /// The tile's corner in grid space: x and z times the tile size. TileManager2.GetCenterPosition
    /// turns it into a world position.
    /// </summary>
    public readonly Vector3 globalPosition;

    /// <summary>
    /// The element covering the tile, or null while the tile is free.
    /// </summary>
    public MapElement mapElement;

    public TileData(int x, int z, Vector3 globalPosition)
    {
        this.x = x;
        this.z = z;
        this.globalPosition = globalPosition;
    }

    /// <summary>
    /// The straight-line distance to the other tile, in tiles.
    /// </summary>
    public float GetDistance(TileData tile)
    {
        int dx = x - tile.x;
        int dz = z - tile.z;
        return (float)Math.Sqrt(dx * dx + dz * dz);
    }
}
