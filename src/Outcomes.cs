using System.Collections.Generic;

/// <summary>
/// What a pack, a bundle or an achievement gives: a list of outcomes, read from a script map of
/// [name, value, bonus] entries.
/// </summary>
public class Outcomes : List<Outcome>
{
    public Outcomes(Dictionary<string, Variant> outcomesMap)
    {
        foreach (KeyValuePair<string, Variant> outcome in outcomesMap)
        {
            Add(new Outcome(outcome.Value.AsMap));
        }
    }

    /// <summary>
    /// The items of all outcomes together.
    /// </summary>
    public int sum
    {
        get
        {
            int sum = 0;
            foreach (Outcome outcome in this)
            {
                sum += outcome.count;
            }
            return sum;
        }
    }
}
