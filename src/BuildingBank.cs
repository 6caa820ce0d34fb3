using System.Collections.Generic;

/// <summary>
/// How many buildings of each kind the player has on the map: the build menu compares it with how
/// many the player's level allows.
/// </summary>
public class BuildingBank
{
    private readonly Dictionary<MapElement.Type, int> _counts = new Dictionary<MapElement.Type, int>();

    /// <summary>
    /// Adds count (negative for a removed building) to the kind's number.
    /// </summary>
    public void Add(MapElement.Type type, int count)
    {
        int current;
        _counts.TryGetValue(type, out current);
        _counts[type] = current + count;
    }

    /// <summary>
    /// 0 for a kind never added.
    /// </summary>
    public int Count(MapElement.Type type)
    {
        int current;
        _counts.TryGetValue(type, out current);
        return current;
    }
}
