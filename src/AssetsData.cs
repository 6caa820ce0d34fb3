using System.Collections.Generic;
using System.IO;
using UnityEngine;
using YAXLib;

[YAXSerializableType(FieldsToSerialize = YAXSerializationFields.AttributedFieldsOnly)]
public class AssetsData
{
    [YAXSerializeAs("buildings")]
    [YAXCollection(YAXCollectionSerializationTypes.Recursive, EachElementName = "building")]
    public BuildingsRules[] buildings;
    [YAXDontSerialize]
    Dictionary<MapElement.Type, BuildingsRules> buildingslist;

    [YAXSerializeAs("characters")]
    [YAXCollection(YAXCollectionSerializationTypes.Recursive, EachElementName = "character")]
    public BuildingsRules[] characters;

    [YAXSerializeAs("players")]
    [YAXCollection(YAXCollectionSerializationTypes.Recursive, EachElementName = "p")]
    public string[] players;

    [YAXDontSerialize]
    Dictionary<MapElement.Type, BuildingsRules> characterslist;

    [YAXSerializeAs("animatedMapElements")]
    [YAXCollection(YAXCollectionSerializationTypes.Recursive, EachElementName = "animatedMapElement")]
    public AnimatedMapElementsRules[] animatedMapElements;

    [YAXDontSerialize]
    Dictionary<MapElement.Type, AnimatedMapElementsRules> animatedMapElementsList;

    [YAXSerializeAs("animatedMapElementsPaths")]
    [YAXCollection(YAXCollectionSerializationTypes.Recursive, EachElementName = "animatedMapElementPath")]
    public AnimatedMapElementsPath[] animatedMapElementsPaths;

    [YAXSerializeAs("extensionsAnimation")]
    [YAXCollection(YAXCollectionSerializationTypes.Recursive, EachElementName = "extensionAnimation")]
    public ExtentionAnimation[] extensionAnimation;

    [YAXDontSerialize]
    Dictionary<MapElement.Type, ExtentionAnimation> extensionAnimationList;

    public AssetsData()
    {

    }

    /// <summary>
    /// Deserializes the XML text with a policy that does not throw on parse problems, then calls
    /// CreateData before returning. CreateData must run first because every lookup below reads the
    /// dictionaries it builds.
    /// </summary>
    public static AssetsData Load(TextAsset text)
    {
        YAXSerializer serializer = new YAXSerializer(typeof(AssetsData), YAXExceptionHandlingPolicies.DoNotThrow);
        using (var sr = new StringReader(text.text))
        {
            AssetsData assetsData = serializer.Deserialize(sr) as AssetsData;
            assetsData.CreateData();
            return assetsData;
        }
    }

    /// <summary>
    /// Builds one lookup dictionary per section, each keyed by the MapElement.Type resolved from
    /// the entry's name. Dictionary.Add throws ArgumentException if two entries in a section
    /// resolve to the same type. Buildings and characters are kept in separate dictionaries, so one
    /// type may appear in both.
    /// </summary>
    void CreateData()
    {
        buildingslist = new Dictionary<MapElement.Type, BuildingsRules>();
        foreach (var b in buildings)
        {
            b.Create();
            buildingslist.Add(MapElement.GetType(b.name), b);
        }

        characterslist = new Dictionary<MapElement.Type, BuildingsRules>();
        foreach (var b in characters)
        {
            b.Create();
            characterslist.Add(MapElement.GetType(b.name), b);
        }

        animatedMapElementsList = new Dictionary<MapElement.Type, AnimatedMapElementsRules>();
        foreach (var b in animatedMapElements)
        {
            b.Create();
            animatedMapElementsList.Add(MapElement.GetType(b.name), b);
        }

        // Paths get no dictionary; they are only prepared here and are found later by a linear
        // name search.
        foreach (var p in animatedMapElementsPaths)
        {
            p.Create();
        }

        // Extension animations are keyed by their type string rather than a name, and Create is
        // not called on them.
        extensionAnimationList = new Dictionary<MapElement.Type, ExtentionAnimation>();
        foreach(var b in extensionAnimation)
        {
            extensionAnimationList.Add(MapElement.GetType(b.type), b);
        }
    }

    /// <summary>
    /// Checks buildings before characters, so a type present in both returns the building entry. An
    /// unknown type logs a warning and returns null.
    /// </summary>
    public BuildingsRules GetBuilding(MapElement.Type type)
    {
        if (buildingslist.ContainsKey(type))
        {
            return buildingslist[type];
        }
        else if (characterslist.ContainsKey(type))
        {
            return characterslist[type];
        }
        else
        {
            Debug.LogWarning(type + " not found in assets data.");
        }

        return null;
    }

    public AnimatedMapElementsRules GetAnimatedElementsRule(MapElement.Type type)
    {
        if (animatedMapElementsList.ContainsKey(type))
        {
            return animatedMapElementsList[type];
        }
        else
        {
            Debug.LogWarning(type + " not found in assets data.");
        }

        return null;
    }

    /// <summary>
    /// Returns the first path whose name matches exactly (case-sensitive ordinal comparison), or
    /// null with no warning when nothing matches.
    /// </summary>
    public AnimatedMapElementsPath GetAnimatedElementsPath(string name)
    {
        AnimatedMapElementsPath a = null;

        foreach (AnimatedMapElementsPath b in animatedMapElementsPaths)
        {
            if (b.name.Equals(name))
            {
                a = b;
                break;
            }
        }

        return a;
    }

    /// <summary>
    /// Collects the integer values of all element types in the half-open range from inclusive to
    /// exclusive. For example, from 100 and to 200 keeps 100 through 199 but not 200. The result
    /// follows the order of GetAllTypes.
    /// </summary>
    public List<int> GetBuildingTypeRange(int from, int to)
    {
        List<int> arr = new List<int>();

        var types = MapElement.GetAllTypes();

        foreach (var t in types)
        {
            if ((int)t >= from && (int)t < to)
            {
                arr.Add((int)t);
            }
        }

        return arr;
    }

    /// <summary>
    /// Searches buildings only, never characters, and returns the names in file order.
    /// </summary>
    public List<string> GetMapElementsWithIndex(int tabIndex)
    {
        List<string> arr = new List<string>();
        foreach(var b in buildings)
        {
            if (b.tabGroup == tabIndex)
                arr.Add(b.name);
        }

        return arr;
    }

    public ExtentionAnimation GetExtensionAnimation(MapElement.Type type)
    {
        if (extensionAnimationList.ContainsKey(type))
        {
            return extensionAnimationList[type];
        }
        else
        {
            Debug.LogWarning(type + " not found in assets data.");
        }

        return null;
    }
}

[YAXSerializableType(FieldsToSerialize = YAXSerializationFields.AttributedFieldsOnly)]
public class BuildingsRules
{
    [YAXAttributeForClass]
    [YAXSerializeAs("name")]
    public string name;

    [YAXAttributeForClass]
    [YAXSerializeAs("menuType")]
    public int menuType;

    /// <summary>
    /// This -1 stays in place if the deserializer never assigns the field.
    /// </summary>
    [YAXAttributeForClass]
    [YAXSerializeAs("subMenuType")]
    public int subMenuType = -1;

    [YAXAttributeForClass]
    [YAXSerializeAs("notifType")]
    public string notifType;

    /// <summary>
    /// Comma-separated integers, parsed into floorTypes by Create.
    /// </summary>
    [YAXAttributeForClass]
    [YAXSerializeAs("floorTypes")]
    public string fTypes;

    [YAXAttributeForClass]
    [YAXSerializeAs("body")]
    public bool hasBody;

    [YAXAttributeForClass]
    [YAXSerializeAs("movable")]
    public bool movable;

    [YAXAttributeForClass]
    [YAXSerializeAs("rotatable")]
    public bool rotatable;

    [YAXAttributeForClass]
    [YAXSerializeAs("changableFloor")]
    public bool changableFloor;

    [YAXAttributeForClass]
    [YAXSerializeAs("numLevels")]
    public int numLevels;

    [YAXAttributeForClass]
    [YAXSerializeAs("tabGroup")]
    public int tabGroup;

    [YAXAttributeForClass]
    [YAXSerializeAs("hasIdle")]
    public bool hasIdleAnimation;

    [YAXAttributeForClass]
    [YAXSerializeAs("overrideAutoUIScale")]
    public bool overrideAutoUIScale;

    [YAXAttributeForClass]
    [YAXSerializeAs("scaleUI")]
    public float scaleUI;

    [YAXAttributeForClass]
    [YAXSerializeAs("hasInfo")]
    public bool hasInfo;

    [YAXAttributeForClass]
    [YAXSerializeAs("visibleInLevelup")]
    public bool visibleInLevelup;

    [YAXAttributeForClass]
    [YAXSerializeAs("pivotY")]
    public float pivotY;

    [YAXAttributeForClass]
    [YAXSerializeAs("pivotX")]
    public float pivotX;

    [YAXAttributeForClass]
    [YAXSerializeAs("selectSFX")]
    public string selectSFX;

    [YAXAttributeForClass]
    [YAXSerializeAs("collectSFX")]
    public string collectSFX;

    [YAXAttributeForClass]
    [YAXSerializeAs("produceSFX")]
    public string produceSFX;

    /// <summary>
    /// Comma-separated ascending level thresholds. Entry j is the first level that uses skin j, and
    /// Create expands it into the levels table.
    /// </summary>
    [YAXAttributeForClass]
    [YAXSerializeAs("skins")]
    public string skinsStr;

    /// <summary>
    /// Maps each level from 0 to numLevels to a skin index. It is set only when skinsStr is
    /// non-empty, and GetSkin reads it without checking for null.
    /// </summary>
    [YAXDontSerialize]
    public int[] levels;

    [YAXDontSerialize]
    public int[] floorTypes;

    [YAXDontSerialize]
    public MapElement.Type type;

    /// <summary>
    /// Stays true when no floor types are given. Create clears it only when the list is the single
    /// value 1.
    /// </summary>
    [YAXDontSerialize]
    public bool hasFloor = true;

    public enum FloorType
    {
        /// <summary>
        /// The value 1 (none) is what Create treats as meaning the element has no floor.
        /// </summary>
        none = 1,
        dirt = 2,
        stony = 3,
        bricky = 4,
        calcareous = 5,
        marble = 6,
        gravel = 7,
        bricky2 = 8,
        kashi = 9
    }

    public BuildingsRules()
    {

    }

    /// <summary>
    /// Resolves the element type from its name, then parses the skin and floor strings. int.Parse
    /// throws FormatException on any entry that is not an integer, such as a trailing comma.
    /// </summary>
    public void Create()
    {
        type = MapElement.GetType(name);

        if (!string.IsNullOrEmpty(skinsStr))
        {
            string[] ss = skinsStr.Split(',');
            int[] s = new int[ss.Length];
            for (int j = 0; j < ss.Length; j++)
            {
                s[j] = int.Parse(ss[j]);
            }

            // There is one slot per level including level 0, hence numLevels + 1.
            levels = new int[numLevels + 1];

            // For each level, finds the first threshold above it and assigns the skin before that
            // threshold. A level at or past the last threshold gets the last skin. Example: skins
            // "0,3,6" with numLevels 7 gives levels [0,0,0,1,1,1,2,2]. If the first threshold is
            // above 0, as in "1,3", level 0 gets -1.
            for (int i = 0; i < levels.Length; i++)
            {
                for (int j = 0; j < s.Length; j++)
                {
                    if (i < s[j])
                    {
                        levels[i] = j - 1;
                        break;
                    }
                    else
                    {
                        if (j == s.Length - 1)
                        {
                            levels[i] = j;
                        }
                    }
                }
            }
        }

        if (!string.IsNullOrEmpty(fTypes))
        {
            string[] fts = fTypes.Split(',');
            floorTypes = new int[fts.Length];
            for (int i = 0; i < fts.Length; i++)
            {
                floorTypes[i] = int.Parse(fts[i]);
            }

            // For example, "1" clears hasFloor, while "1,2" or "2" sets it.
            if(floorTypes.Length == 0 || (floorTypes.Length == 1 && floorTypes[0] == 1))
            {
                hasFloor = false;
            }
            else
            {
                hasFloor = true;
            }
        }
    }

    /// <summary>
    /// The error is logged before the array access, so the log names the building even though
    /// indexing past numLevels still throws IndexOutOfRangeException.
    /// </summary>
    public int GetSkin(int level)
    {
        if(level >= levels.Length)
        {
            Debug.LogError("BuildingsRules:GetSkin() : level " + level + " is out of range for " + name);
        }

        return levels[level];
    }

    /// <summary>
    /// Steps to the next floor type in the configured list and wraps at the end. Example: with
    /// floorTypes [2,3,5], 3 gives 5 and 5 gives 2. A current floor not in the list returns 0.
    /// </summary>
    public int NextFloor(int currentFloor)
    {
        // Floor 0 is treated as unset and jumps to the second configured type, skipping the first.
        // With a single type it stays at 0.
        if (currentFloor == 0)
        {
            if (floorTypes.Length > 1)
            {
                return floorTypes[1];
            }
            else
            {
                return currentFloor;
            }
        }
        else
        {
            for (int i = 0; i < floorTypes.Length; i++)
            {
                if(currentFloor == floorTypes[i])
                {
                    // Advancing the loop index here picks the following entry. Resetting it to 0
                    // wraps the last entry back to the first.
                    i++;
                    if(i >= floorTypes.Length)
                    {
                        i = 0;
                    }
                    return floorTypes[i];
                }
            }
        }

        return 0;
    }
}
