using System;

/// <summary>
/// A tile as PathFinder sees it: whether a walker may step on it (road tiles only), the cost of
/// the way to it from the start, the estimated cost from it to the end, and the node it was reached
/// from.
/// </summary>
public class Node
{
    public enum State
    {
        untested,
        open,
        closed
    }

    private Node _parentNode;
    private readonly float _toEndCost;

    public State state;

    public TileData tile { get; private set; }

    public bool walkable { get; private set; }

    /// <summary>
    /// The cost of the way from the start through the parent nodes; 0 for the start itself.
    /// </summary>
    public float fromStartCost { get; private set; }

    /// <summary>
    /// The way from the start plus the straight line to the end.
    /// </summary>
    public float totalCost
    {
        get { return fromStartCost + _toEndCost; }
    }

    /// <summary>
    /// Setting the parent reroutes the node through it, so the cost from the start follows.
    /// </summary>
    public Node parentNode
    {
        get { return _parentNode; }
        set
        {
            _parentNode = value;
            fromStartCost = value.fromStartCost + GetTraversalCost(tile.x, tile.z, value.tile.x, value.tile.z);
        }
    }

    public Node(TileData tile, int endX, int endZ)
    {
        this.tile = tile;
        walkable = MapElement.IsRoadBlock(tile);
        _toEndCost = GetTraversalCost(tile.x, tile.z, endX, endZ);
    }

    /// <summary>
    /// The straight-line distance between two tiles, in tiles.
    /// </summary>
    public static float GetTraversalCost(int x, int z, int otherX, int otherZ)
    {
        int dx = x - otherX;
        int dz = z - otherZ;
        return (float)Math.Sqrt(dx * dx + dz * dz);
    }
}
