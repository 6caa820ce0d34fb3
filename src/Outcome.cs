using System.Collections.Generic;

/// <summary>
/// One thing a pack, a bundle or an achievement gives: a product and its count (-1 for unlimited),
/// with a bonus, the fraction of the count the shop adds during a sale.
/// </summary>
public class Outcome : Requirement
{
    public float bonus;

    /// <summary>
    /// A script entry [name: "money", value: 100, bonus: 0.2]; the bonus may be left out.
    /// </summary>
    public Outcome(Dictionary<string, Variant> map) : base(map)
    {
        bonus = map.ContainsKey("bonus") ? map["bonus"].AsFloat : 0f;
    }
}
