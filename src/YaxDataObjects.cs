/*
 * XML-mapped rule types for animated map elements and extension animations, read through YAXLib.
 * Only fields with YAX attributes are serialized, all as attributes of the class element. Fields
 * marked YAXDontSerialize are filled from the string attributes by Create.
 */
using System;
using YAXLib;

[YAXSerializableType(FieldsToSerialize = YAXSerializationFields.AttributedFieldsOnly)]
public class AnimatedMapElementsRules
{
    [YAXAttributeForClass]
    [YAXSerializeAs("name")]
    public string name;

    [YAXAttributeForClass]
    [YAXSerializeAs("speed")]
    public float speed;

    [YAXAttributeForClass]
    [YAXSerializeAs("loop")]
    public bool loop;


    [YAXAttributeForClass]
    [YAXSerializeAs("sortingLayer")]
    public string sortingLayer;

    [YAXAttributeForClass]
    [YAXSerializeAs("pathTypes")]
    public string pathTypes;

    [YAXDontSerialize]
    public string[] possiblePaths;

    public void Create()
    {
        // Splits on commas without trimming, so "a, b" keeps the leading space. A null or empty
        // value leaves possiblePaths unset.
        if (!string.IsNullOrEmpty(pathTypes))
        {
            string[] paths = pathTypes.Split(',');
            possiblePaths = new string[paths.Length];
            for (int i = 0; i < paths.Length; ++i)
            {
                possiblePaths[i] = paths[i];
            }
        }
    }
}

[YAXSerializableType(FieldsToSerialize = YAXSerializationFields.AttributedFieldsOnly)]
public class AnimatedMapElementsPath
{
    [YAXAttributeForClass]
    [YAXSerializeAs("name")]
    public string name;

    [YAXAttributeForClass]
    [YAXSerializeAs("startPos")]
    public string startPos;

    [YAXAttributeForClass]
    [YAXSerializeAs("endPos")]
    public string endPos;

    [YAXDontSerialize]
    public IntVector2 startPosition;

    [YAXDontSerialize]
    public IntVector2 endPosition;

    public void Create()
    {
        if (!string.IsNullOrEmpty(startPos))
        {
            // Expects "x,y", so "3,7" gives (3, 7) and any extra parts are ignored. A missing or
            // non-numeric part throws.
            string[] start = startPos.Split(',');
            startPosition = new IntVector2(int.Parse(start[0]), int.Parse(start[1]));
        }
        if (!string.IsNullOrEmpty(endPos))
        {
            string[] end = endPos.Split(',');
            endPosition = new IntVector2(int.Parse(end[0]), int.Parse(end[1]));
        }
    }
}

[YAXSerializableType(FieldsToSerialize = YAXSerializationFields.AttributedFieldsOnly)]
public class ExtentionAnimation
{
    [YAXAttributeForClass]
    [YAXSerializeAs("type")]
    public string type;

    [YAXAttributeForClass]
    [YAXSerializeAs("animation")]
    public string animation;

    [YAXAttributeForClass]
    [YAXSerializeAs("loopTime")]
    public int loopTime;
}
