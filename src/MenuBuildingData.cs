/*
 * Supplies building-menu data. MenuBuildingData wraps one building's rules, lazily asks
 * ScriptEngine for level-dependent values, and compares them with the player's live building
 * count. Most cached values treat 0 as not yet fetched, and the construction limit uses
 * int.MaxValue. The cost values are re-queried on every read once nextAvailabled is at or below
 * the player's level. MenuTypeData and SubBuildingMenuTabData are plain holders of menu counts,
 * and UnlockedSort orders MenuBuildingData entries by unlock level.
 */
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// An ArrayList that also carries the menu type it belongs to and a count of available entries.
/// </summary>
public class MenuTypeData : ArrayList
{   
    public int type;
    public int numAvailables;
    public MenuTypeData(int type)
    {
        this.type = type;
    }
}

public class MenuBuildingData
{
    public BuildingsRules rules;
    private int _unlockLevel;
    private int _nextAvailabled;
    private int _constructionLimit = int.MaxValue;
    private int _totalAvailablesInMyLevel;

    private int _constructionTime;
    private int _firstRequiredPopulation;
    private int _requiredPopulation;
    private int _xpGain;
    private int _populationRatio;
    private Requirements _constructionRequirements;

    public MenuBuildingData(BuildingsRules rules)
    {
        this.rules = rules;
    }

    public bool availabled
    {
        get
        {
            // An allowance of -1 makes totalAvailablesInMyLevel report one more than numExists, so
            // this is then true.
            return (numExists < totalAvailablesInMyLevel);
        }
    }


    public bool unlockedButNotAvailabled
    {
        get
        {
            // True only when some are allowed at this level and all are used; an allowance of 0
            // counts as neither available nor used up.
            return (totalAvailablesInMyLevel > 0 && numExists >= totalAvailablesInMyLevel);

        }
    }

    public int numAvailables
    {
        get
        {
            return (totalAvailablesInMyLevel - numExists);
        }
    }

    public int unlockLevel
    {
        get
        {
            // 0 marks not yet fetched, so a building whose real value is 0 is queried again on
            // every read.
            if (_unlockLevel == 0)
            {
				_unlockLevel = ScriptEngine.instance.GetBuildingUnlockLevel(rules.name);
            }

            return _unlockLevel;
        }
    }

    public int nextAvailabled
    {
        get
        {
            if (_nextAvailabled == 0)
            {
				_nextAvailabled = ScriptEngine.instance.GetBuildingAvailabilityLevel(rules.type);
            }

            return _nextAvailabled;
        }
    }

    public int totalAvailablesInMyLevel
    {
        get
        {
            if(_totalAvailablesInMyLevel == 0)
            {
                _totalAvailablesInMyLevel = ScriptEngine.instance.GetNumberOfAvailables(rules.name);
            }
            // -1 from the script is treated as no cap: with 3 built this returns 4, so
            // numAvailables stays at 1.
            if(_totalAvailablesInMyLevel == -1)
            {
                return numExists + 1;
            }
            return _totalAvailablesInMyLevel;
        }
    }

    public int constructionLimit
    {
        get
        {
            // int.MaxValue is the not-fetched marker, so script values such as 0 and -1 can still
            // be cached.
            if (_constructionLimit == int.MaxValue)
            {
                _constructionLimit = ScriptEngine.instance.GetVariable("@constructionLimit", new ExecutionContext(rules.name)).AsInt;
            }

            return _constructionLimit;
        }
    }

    public int numExists
    {
        get
        {
                // Not cached: this is read live from the player, so it reflects a new building
                // immediately.
                return Player.instance.buildingCount.Count(rules.type);
        }
    }

    public int xpGain
    {
        get
        {
            // Cached only while the next availability level is above the player's level; once that
            // level is reached, every read queries the script again.
            if (_xpGain == 0 || nextAvailabled <= Player.instance.level)
            {
                _xpGain = ScriptEngine.instance.GetVariable("@xpGain", new ExecutionContext(rules.name)).AsInt;
            }

            return _xpGain;
        }
    }

    public Requirements constructionRequirements
    {
        get
        {
            if (_constructionRequirements == null || nextAvailabled <= Player.instance.level)
            {
                _constructionRequirements = new Requirements(ScriptEngine.instance.GetVariable("@constructionRequirements", new ExecutionContext(rules.name)).AsMap);
            }

            return _constructionRequirements;
        }
    }

    public int constructionTime
    {
        get
        {
            if (_constructionTime == 0 || nextAvailabled <= Player.instance.level)
            {
                _constructionTime = ScriptEngine.instance.GetVariable("@constructionTime", new ExecutionContext(rules.name)).AsInt;
            }
            return _constructionTime;
        }
    }

    public int requiredPopulation
    {
        get
        {
            if (_requiredPopulation == 0 || nextAvailabled <= Player.instance.level)
            {
                _requiredPopulation = ScriptEngine.instance.GetVariable("@requiredPopulation", new ExecutionContext(rules.name)).AsInt;
            }

            return _requiredPopulation;
        }
    }

    public int firstRequiredPopulation
    {
        get
        {
            if (_firstRequiredPopulation == 0 || nextAvailabled <= Player.instance.level)
            {
                _firstRequiredPopulation = ScriptEngine.instance.GetVariable("@firstRequiredPopulation", new ExecutionContext(rules.name)).AsInt;
            }

            return _firstRequiredPopulation;
        }
    }

    public int populationRatio
    {
        get
        {
            // Fetched only for menu type 0; buildings of any other menu type always report 0.
            if (rules.menuType == 0 && _populationRatio == 0)
            {
                _populationRatio = ScriptEngine.instance.GetVariable("@populationRatio", new ExecutionContext(rules.name)).AsInt;
            }

            return _populationRatio;
        }
    }

    public override string ToString()
    {
        return "name: " + rules.name + ", count: " + numExists + ", unlockLevel: " + nextAvailabled.ToString() + ", constructionTime: " + constructionTime + ", firstRequiredPopulation: " + firstRequiredPopulation + ", requiredPopulation: " + requiredPopulation + ", populationRatio: " + populationRatio;
    }
}

public class SubBuildingMenuTabData
{   
    public int subMenuIndex_Aka_Type;
    public int tabIndex;

    public int numAvailablesForTab;
    public SubBuildingMenuTabData(int subMenuIndex_Aka_Type,int tabIndex,int numAvailablesForTab)
    {
        this.subMenuIndex_Aka_Type = subMenuIndex_Aka_Type;
        this.tabIndex = tabIndex;  
        this.numAvailablesForTab = numAvailablesForTab;
    }
}

/// <summary>
/// Sorts by unlock level in ascending order. A building with nextAvailabled 0 and a construction
/// limit other than -1 counts as level 1000.
/// </summary>
public class UnlockedSort : IComparer
{
    public int Compare(object x, object y)
    {

		MenuBuildingData xMenu = x as MenuBuildingData;
		MenuBuildingData yMenu = y as MenuBuildingData;

        if (xMenu != null && yMenu != null)
        {
            int xUnlockLevel = xMenu.unlockLevel;
            int yUnlockLevel = yMenu.unlockLevel;

            //if this building reach maximume extensions depend upon level.
            if(xMenu.nextAvailabled == 0 && xMenu.constructionLimit != -1)
            {
                xUnlockLevel = 1000;
            }

            //if this building reach maximume extensions depend upon level.
            if (yMenu.nextAvailabled == 0 && yMenu.constructionLimit != -1)
            {
                yUnlockLevel = 1000;
            }

            // Example: x at 5 and y at 3 becomes 1000 against 3, so x still sorts after y.
            if(xUnlockLevel > yUnlockLevel)
            {
                xUnlockLevel = 1000;
            }

            return Comparer.Default.Compare(xUnlockLevel, yUnlockLevel);
        }

        // Any argument that is not a MenuBuildingData compares as greater.
        return 1;
    }
}
