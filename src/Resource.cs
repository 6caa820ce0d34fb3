/*
 * Names a game item or counter by an enum value and reads its script-defined properties. Each
 * constructor sets both type and name, from a string, an enum value or an int. Factory, production
 * time, price and XP come from ScriptEngine.instance, using the resource name as execution
 * context; of these, only productionTime is cached. Variable access is forwarded to a Context that
 * is created lazily around this object.
 */
using System;
using System.Collections.Generic;
using Game;
using Global;
using UnityEngine;

[Serializable]
public class Resource : IContext
{
    public bool isBoosted;
    private Context _context;
    private int type1;

    /// <summary>
    /// Values fall into numeric groups. Item kinds run from 1 to 73 and account counters start at
    /// 201. Each Req value is its item value plus 300 (wheat 1, wheatReq 301; clay 36, clayReq
    /// 336). Repair tools sit in 401-430 and packs in 501-550, so GetTypeRange can select a group
    /// by its bounds.
    /// </summary>
    public enum Type
    {
        none = 0,

        wheat = 1,
        flour = 2,
        bread = 3,
        soy = 4,
        milk = 5,
        sesame = 6,
        grapes = 7,
        egg = 8,
        vinegar = 9,
        fatir = 10,
        plum = 11,
        yogurt = 12,
        potato = 13,
        juice = 14,

        wool = 15,
        starch = 16,
        cheese = 17,
        elm = 18,
        cake = 19,

        wood = 20,
        apple = 21,
        sugarBeet = 22,
        lumber = 23,
        sugar = 24,
        felt = 25,
        curd = 26,
        lavashak = 27,
        noodle = 28,
        spindle = 29,
        gum = 30,
        woolen = 31,
        seat = 32,
        frappe = 33,
        pancake = 34,

        thread = 35,
        clay = 36,
        bowl = 37,
        frame = 38,
        feltCoat = 39,
        copper = 40,
        backgammon = 41,
        worsted = 42,
        mug = 43,

        saffron = 44,
        pistachios = 45,
        spice = 46,
        glass = 47,
        driedFruit = 48,
        jug = 49,
        iron = 50,
        chain = 51,
        pot = 52,
        feltCarpet = 53,
        jam = 54,
        fiber = 55,
        applePie = 56,

        basket = 57,
        faloodeh = 58,
        tray = 59,
        jajim = 60,
        glassMug = 61,
        sicke = 62,
        carpet = 63,
        creamy = 64,
        paper = 65,
        feltHat = 66,
        jacket = 67,

        earthenStatue = 68,
        cupricStatue = 69,
        crystallineStatue = 70,
        ferrousStatue = 71,
        pictorialCarpet = 72,
        tomatoPaste = 73,

        gem = 201,
        money = 202,
        xp = 203,
        leaguePoint = 204,
        population = 211,
        storage = 212,
        waiting = 213,
        currency = 214,
        achievement = 215,

        wheatReq = 301,
        soyReq = 304,
        milkReq = 305,
        sesameReq = 306,
        grapesReq = 307,
        eggReq = 308,
        plumReq = 311,
        potatoReq = 313,
        woolReq = 315,
        elmReq = 318,
        appleReq = 321,
        sugarBeetReq = 322,
        clayReq = 336,
        saffronReq = 344,
        copperReq = 340,
        pistachiosReq = 345,
        ironReq = 350,

        // Building repair tool range: 401 - 430
        axe = 402,
        box = 403,
        brick = 404,
        pin = 405,
        rope = 406,
        trowel = 407,
        hammer = 409,

        // Pack type 501 - 550
        basketry = 501,
        milkJug = 502,
        sack = 503,
        scissor = 504,
        sickle = 505,
        wagon = 506
    }

    /// <summary>
    /// Parsing is case-sensitive. A name that matches no member sets type to none but keeps the
    /// given name, so name and type can disagree.
    /// </summary>
    public Resource(string name)
    {
        this.name = name;
        try {
            type = (Type) Enum.Parse(typeof(Type), this.name);
        } catch {
            type = Type.none;
        }
    }

    public Resource(Type type)
    {
        this.type = type;
        name = type.ToString();
    }

    /// <summary>
    /// The int is cast without a range check: an undefined value such as 100 keeps type 100, and
    /// the name becomes "100".
    /// </summary>
    public Resource(int type)
    {
        this.type = (Type) type;
        name = this.type.ToString();
    }

    public Variant getVariable(string varName)
    {
        return context.getVariable(varName);
    }

    public void setVariable(string varName, Variant value)
    {
        context.setVariable(varName, value);
    }

    public Type type { get; set; }
    /// <summary>
    /// Unlike the string constructor, an unknown name throws here instead of falling back to none.
    /// </summary>
    public static Type GetType(string name) {
        return (Type) Enum.Parse(typeof(Type), name);
    }
    public static string GetType(int type) {
        return ((Type)type).ToString();
    }

    public static Type[] GetTypes()
    {
        return (Type[]) Enum.GetValues(typeof(Type));
    }

    /// <summary>
    /// Returns the defined values v with from &lt;= v &lt; to; for example, (301, 400) yields the
    /// Req values 301 through 350.
    /// </summary>
    public static List<int> GetTypeRange(int from = 0, int to = int.MaxValue)
    {
        var list = new List<int>();
        var types = GetTypes();
        foreach (var t in types) {
            if ((int) t >= from && (int) t < to) list.Add((int) t);
        }
        return list;
    }

    public string name { get; set; }

    public MapElement.Type factory
    {
        get
        {
            var factories = ScriptEngine.instance.GetAllInstancesOfModel("factory");
            foreach (var factoryName in factories) {
                var products = ScriptEngine.instance.GetVariable("@availableProducts",
                    new ExecutionContext(factoryName)).AsMap;
                foreach (var kvp in products) {
                    if (name == kvp.Value.AsString)
                        return MapElement.GetType(factoryName);
                }
            }
            return MapElement.Type.none;
        }
    }

    /// <summary>
    /// -1 marks a value not yet loaded, so a script value of -1 is fetched again on every read.
    /// </summary>
    private int _productionTime = -1;

    public int productionTime
    {
        get
        {
            if (_productionTime == -1)
                _productionTime = ScriptEngine.instance.GetVariable("@productionTime",
                    new ExecutionContext(name)).AsInt;
            return _productionTime;
        }
    }

    /// <summary>
    /// Not cached, and unlike the other lookups it also passes this resource into the execution
    /// context.
    /// </summary>
    public virtual int price {
        get {
            return ScriptEngine.instance.GetVariable("@price", new ExecutionContext(name, this)).AsInt;
        }
    }
    
    public int xp {
        get {
            return ScriptEngine.instance.GetVariable("@xp", new ExecutionContext(name)).AsInt;
        }
    }

    /// <summary>
    /// Evaluates the named formula with m bound to the current price, so every read also does a
    /// price lookup.
    /// </summary>
    public int toGem {
        get {
            return ScriptEngine.instance.EvaluateFormula("pearl_missing_money",
                new KeyValuePair<string, Variant>("m", new Variant(price))).AsInt;
        }
    }

    public Context context
    {
        get
        {
            if (_context == null)
                _context = new Context(this);
            return _context;
        }
    }
}
