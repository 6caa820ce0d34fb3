using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The player's warehouse: how many of each resource type the player holds. The rules script
/// reads and writes it by product name: "player.storage[product]" reaches the player's
/// "storage.wheat", which comes here as "wheat".
/// </summary>
public class StorageBank : IContext
{
    private readonly Dictionary<Resource.Type, int> _counts = new Dictionary<Resource.Type, int>();

    /// <summary>
    /// All the items held, the measure of the warehouse's capacity.
    /// </summary>
    public int sum
    {
        get { return _counts.Values.Sum(); }
    }

    /// <summary>
    /// Puts the type in the warehouse with this count.
    /// </summary>
    public void Add(Resource.Type type, int count)
    {
        _counts[type] = count;
    }

    public void Increase(Resource.Type type, int count)
    {
        _counts[type] = Count(type) + count;
    }

    public void Reduce(Resource.Type type, int count)
    {
        _counts[type] = Count(type) - count;
    }

    /// <summary>
    /// The count of the type; 0 for a type the warehouse never had.
    /// </summary>
    public int Count(Resource.Type type)
    {
        int count;
        return _counts.TryGetValue(type, out count) ? count : 0;
    }

    public Variant getVariable(string varName)
    {
        return new Variant(Count(Resource.GetType(varName)));
    }

    public void setVariable(string varName, Variant value)
    {
        Add(Resource.GetType(varName), value.AsInt);
    }
}
