/*
 * Holds the tutorial's steps and trigger events, read by YAXLib from XML or built from Variant
 * maps, plus two rate settings that default to 5 and 8. CreateData with two collections fills both
 * arrays field by field and then calls the parameterless overload. That overload indexes steps by
 * key and parses each event's strings, so it must run before the steps dictionary or event lists
 * are read.
 */
using System.Collections.Generic;
using YAXLib;

[YAXSerializableType(FieldsToSerialize = YAXSerializationFields.PropertiesOnly)]
public class TrainingData
{
    [YAXSerializeAs("steps")]
    [YAXCollection(YAXCollectionSerializationTypes.Recursive, EachElementName = "step")]
    public TrainingStep[] traningSteps;

    [YAXSerializeAs("events")]
    [YAXCollection(YAXCollectionSerializationTypes.Recursive, EachElementName = "event")]
    public TrainingEvent[] events;

    /// <summary>
    /// Built only by CreateData(), never serialized; it stays null until then.
    /// </summary>
    [YAXDontSerialize]
    public Dictionary<string, TrainingStep> steps;

    [YAXSerializeAs("rate_min_level_request")]
    public int minLevelRequestRate = 5;

    [YAXSerializeAs("rate_max_request_count")]
    public int maxRequestCountRate = 8;


    public TrainingData()
    {
        // A fresh instance has one empty step, so the arrays are never null before data arrives.
        traningSteps = new TrainingStep[1];
        traningSteps[0] = new TrainingStep();
    }

    public void CreateData(Dictionary<string, Variant>.ValueCollection tutorialSteps,
        Dictionary<string, Variant>.ValueCollection tutorialEvents)
    {
        traningSteps = new TrainingStep[tutorialSteps.Count];

        var stepEnumerator = tutorialSteps.GetEnumerator();
        // The loop is bounded by both Count and MoveNext, so the enumerator can never run past the
        // end.
        for (int  i = 0; i < tutorialSteps.Count; i++)
        {
            if (!stepEnumerator.MoveNext()) break;
            var ts = stepEnumerator.Current;

            // Every step map is read by the same nine field names, and the type string must match
            // a TrainingStep.Types name.
            traningSteps[i] = new TrainingStep().SetParams(
                ts.AsMap["type"].AsString,
                ts.AsMap["key"].AsString,
                ts.AsMap["isPrimary"].AsBool,
                    ts.AsMap["closeAll"].AsBool,
                    ts.AsMap["locked"].AsBool,
                    ts.AsMap["delay"].AsFloat,
                    ts.AsMap["tutor"].AsString,
                    ts.AsMap["inBuilding"].AsString,
                    ts.AsMap["loadSkip"].AsString);
        }

        events = new TrainingEvent[tutorialEvents.Count];

        stepEnumerator = tutorialEvents.GetEnumerator();
        for (int i = 0; i < tutorialEvents.Count; i++)
        {
            if (!stepEnumerator.MoveNext()) break;
            var ts = stepEnumerator.Current;

            events[i] = new TrainingEvent().SetParams(ts.AsMap["type"].AsString, ts.AsMap["key"].AsString, ts.AsMap["numRuns"].AsString, ts.AsMap["levels"].AsString, ts.AsMap["priority"].AsString);
                
        }

        CreateData();
    }

    public void CreateData()
    {
        steps = new Dictionary<string, TrainingStep>();
        foreach (var step in traningSteps)
        {
               // Dictionary.Add throws ArgumentException on a duplicate step key, so each step
               // needs a distinct key.
               steps.Add(step.key, step);            
        }

        foreach (var eventt in events)
        {
			// Load turns each event's comma-separated strings into the integer lists the event
			// type needs.
			eventt.Load();

		}

    }

}


/// <summary>
/// Pairs a training key with its type; the type-only constructor leaves the key null.
/// </summary>
public class TrainingQueueData
{
    public string key;
    public TrainingManager.TrainingType type;

    public TrainingQueueData(string key, TrainingManager.TrainingType type = TrainingManager.TrainingType.tutorial)
    {
        this.key = key;
        this.type = type;
    }

    public TrainingQueueData(TrainingManager.TrainingType type)
    {
        key = null;
        this.type = type;
    }
}
