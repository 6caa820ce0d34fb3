/*
 * Describes a training trigger whose attributes stay as strings until Load parses them by type.
 * For "num_runs", the numRuns list becomes integers, and for "on_levelup" the levels list does.
 * For "each_runs", priority becomes one integer. Any other type leaves both lists empty and the
 * priority at zero.
 */
using System;
using System.Collections.Generic;
using YAXLib;

[YAXSerializableType(FieldsToSerialize = YAXSerializationFields.PropertiesOnly)]
public class TrainingEvent
{
#pragma warning disable 0169
    [YAXAttributeForClass][YAXSerializeAs("type")] public string type = string.Empty;
    [YAXAttributeForClass][YAXSerializeAs("key")] public string key = string.Empty;
    [YAXAttributeForClass][YAXSerializeAs("numRuns")] public string numRuns = string.Empty;
    [YAXAttributeForClass][YAXSerializeAs("levels")] public string levels = string.Empty;
    [YAXAttributeForClass][YAXSerializeAs("priority")] public string priority = string.Empty;
#pragma warning restore 0169
    [YAXDontSerialize]
    public List<int> numRunsList;
    [YAXDontSerialize]
    public List<int> onLevelUp;
    [YAXDontSerialize]
    public int priorityValue;

    public TrainingEvent SetParams(string type, string key, string numRuns, string levels, string priority)
    {
        this.type = type;
        this.key = key;
        this.numRuns = numRuns;
        this.levels = levels;
        this.priority = priority;

        return this;
    }

	public void Load()
	{
		// The lists are recreated on each call, so calling Load twice does not duplicate entries.
		numRunsList = new List<int>();
        onLevelUp = new List<int>();

        if (type == "num_runs")
        {
            if (numRuns != string.Empty)
            {
                // For example, "1,3,10" yields [1, 3, 10]; an empty piece, as in "1,,3", makes
                // int.Parse throw FormatException.
                var splits = numRuns.Split(',');
                foreach (var s in splits)
                {
                    numRunsList.Add(int.Parse(s));
                }
            }
        }
        else if (type == "on_levelup")
        {
            // Levels is not checked for empty, and an empty string splits into one empty piece, so
            // int.Parse throws there.
            var splits = levels.Split(',');
            foreach (var s in splits)
            {
                onLevelUp.Add(int.Parse(s));
            }
        }
        else if(type == "each_runs")
        {
            // Only "each_runs" fills priorityValue; an empty or non-numeric priority makes
            // int.Parse throw.
            priorityValue = int.Parse(priority);
        }
	}
}
