/*
 * Compiles rules-language source with ScriptCompiler, loads the result into a ScriptEngine and
 * checks what the engine answers: formulas called with one named argument, variables read per
 * instance through an ExecutionContext, and checks and events that read and change a target. Owner
 * gives scripts such a target, reached through a Context built on it, and the tests assign it to
 * engine.player before firing checks or events. Several tests pin down edge behaviour such as
 * unknown names reading as zero and model inheritance carrying checks and events down to
 * instances.
 */
using System.Collections.Generic;
using Xunit;

// The game runs on one engine stand-in and its statics, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The rules language: ScriptCompiler's tree run by ScriptEngine.
/// </summary>
public class ScriptTests
{
    /// <summary>A player-like target whose properties the script reaches through the game's Context.</summary>
    public class Owner : IContext
    {
        /// <summary>
        /// Context is built on this object, so names the script reads or writes resolve against the
        /// properties below.
        /// </summary>
        private readonly Context _context;

        public Owner() { _context = new Context(this); }

        public int money { get; set; }
        public int pearl { get; set; }
        /// <summary>
        /// Level starts at 1, so the mill's cost formula in CheckAndEvent gives 10 until an event
        /// raises it.
        /// </summary>
        public int level { get; set; } = 1;
        public Dictionary<string, int> storage { get; set; } = new Dictionary<string, int>();

        /// <summary>
        /// Both IContext members simply forward to the Context, which does the name lookup.
        /// </summary>
        public Variant getVariable(string varName) { return _context.getVariable(varName); }
        public void setVariable(string varName, Variant value) { _context.setVariable(varName, value); }
    }

    private static ScriptEngine Load(string text)
    {
        ScriptEngine engine = new ScriptEngine();
        // Each call builds a new engine holding only this source, so tests never see each other's
        // definitions.
        engine.Load(new ScriptCompiler().Compile(text));
        return engine;
    }

    private static Variant Call(ScriptEngine engine, string formula, string argument, Variant value)
    {
        // The argument travels as a single name/value pair, and the name must match the formula's
        // parameter, as t or w below.
        return engine.EvaluateFormula(formula, new KeyValuePair<string, Variant>(argument, value));
    }

    [Fact]
    public void RulesScript_CompilesAndAnswersFormulasChecksAndEvents()
    {
        // Runs the game's own rules script from resources rather than a small inline one.
        ScriptEngine engine = Load(UnityEngine.Resources.Load<UnityEngine.TextAsset>("Texts/script").text);
        Owner owner = new Owner { money = 150, pearl = 6, level = 2 };
        engine.player = owner;

        // The shipped time_to_gems formula turns 600 into 11.
        Assert.Equal(11, Call(engine, "time_to_gems", "t", new Variant(600)).AsInt);
        Assert.Equal(150, engine.GetVariable("@maxXp", new ExecutionContext("player")).AsInt);
        Assert.Equal(12, engine.GetVariable("@price", new ExecutionContext("bread")).AsInt);
        // requirements is a map of maps: wheat leads to another map whose value entry is 2.
        Assert.Equal(2, engine.GetVariable("@requirements", new ExecutionContext("bread")).AsMap["wheat"].AsMap["value"].AsInt);

        ExecutionContext create = new ExecutionContext("tribe", null, "OnCreate");
        // The tribe OnCreate check fails at 150 money and passes at 250, so its threshold lies in
        // between.
        Assert.False(engine.FireCheck(create));
        owner.money = 250;
        Assert.True(engine.FireCheck(create));

        ExecutionContext exchange = new ExecutionContext("store", null, "OnExchange");
        exchange.Arguments["key"] = new Variant("coinsSmall");
        // With 6 pearls and 250 money the coinsSmall exchange passes; its event takes 5 pearls and
        // adds 100 money, and with 1 pearl left the same check fails.
        Assert.True(engine.FireCheck(exchange));
        Assert.True(engine.FireEvent(exchange));
        Assert.Equal(1, owner.pearl);
        Assert.Equal(350, owner.money);
        Assert.False(engine.FireCheck(exchange));
    }

    [Fact]
    public void IfElifElse_RunsTheFirstBranchThatHolds()
    {
        ScriptEngine engine = Load(@"
            formula grade(t) {
                if (t < 10) { return ""low""; }
                elif (t < 20) { return ""mid""; }
                else { return ""high""; }
            }");
        // Comparisons are strict: 5 takes the first branch, 15 the elif, 25 falls through to else.
        Assert.Equal("low", Call(engine, "grade", "t", new Variant(5)).AsString);
        Assert.Equal("mid", Call(engine, "grade", "t", new Variant(15)).AsString);
        Assert.Equal("high", Call(engine, "grade", "t", new Variant(25)).AsString);
    }

    [Fact]
    public void Foreach_VisitsEachEntryWithKeyAndValue()
    {
        ScriptEngine engine = Load(@"
            formula total(w) {
                sum = 0;
                foreach (e in [a: 1, b: 2, c: 4]) {
                    if (e.key == w) { sum += e.value * 10; } else { sum += e.value; }
                }
                return sum;
            }");
        // Traced with w = "b": a adds 1, b matches and adds 2 * 10 = 20, c adds 4, so the sum is
        // 25.
        Assert.Equal(25, Call(engine, "total", "w", new Variant("b")).AsInt);
    }

    [Fact]
    public void MissingNames_ReadAsZero()
    {
        ScriptEngine engine = Load(@"
            instance farm { set @price = 3; }
            formula plus(t) { return nothing + t; }");
        // An instance without @cost, an unknown instance, an unknown name inside a formula and an
        // unknown formula all read as 0 rather than failing.
        Assert.Equal(0, engine.GetVariable("@cost", new ExecutionContext("farm")).AsInt);
        Assert.Equal(0, engine.GetVariable("@price", new ExecutionContext("nowhere")).AsInt);
        Assert.Equal(4, Call(engine, "plus", "t", new Variant(4)).AsInt);
        Assert.Equal(0, engine.EvaluateFormula("absent").AsInt);
        // Constants come back as strings, so a missing one is the empty string.
        Assert.Equal(string.Empty, engine.GetConstant("ABSENT"));
    }

    [Fact]
    public void CheckAndEvent_ComeFromTheModelAndChangeTheTarget()
    {
        // mill gets its check and event from building through factory, and its @cost is a formula
        // evaluated on each read as 10 times the owner's level.
        ScriptEngine engine = Load(@"
            model building {
                check OnBuild { assert money >= @cost; assert storage[product] >= count; }
                event OnBuild { money -= @cost; storage[product] -= count; player.level += 1; }
            }
            model factory : building { }
            instance mill : factory { set @cost = formula { return 10 * level; }; }");
        Owner owner = new Owner { money = 15 };
        engine.player = owner;
        owner.storage["wheat"] = 1;
        ExecutionContext context = new ExecutionContext("mill", owner, "OnBuild");
        context.Arguments["product"] = new Variant("wheat");
        context.Arguments["count"] = new Variant(2);
        // At level 1 the cost is 10 and 15 money covers it, but 1 wheat is less than the count of
        // 2, so the check fails.
        Assert.False(engine.FireCheck(context));
        owner.storage["wheat"] = 3;
        Assert.True(engine.FireCheck(context));
        owner.money = 5;
        // With 3 wheat but only 5 money, the money assertion now fails.
        Assert.False(engine.FireCheck(context));
        owner.money = 15;

        // The event takes 10 money (15 to 5), 2 wheat (3 to 1) and raises the level from 1 to 2.
        Assert.True(engine.FireEvent(context));
        Assert.Equal(5, owner.money);
        Assert.Equal(1, owner.storage["wheat"]);
        Assert.Equal(2, owner.level);
        // With no OnNothing event FireEvent reports false, while a missing check counts as passed.
        Assert.False(engine.FireEvent(new ExecutionContext("mill", owner, "OnNothing")));
        Assert.True(engine.FireCheck(new ExecutionContext("mill", owner, "OnNothing")));
        // Only mill is listed: factory is a model, not an instance, even though it derives from
        // building.
        Assert.Equal(new List<string> { "mill" }, engine.GetAllInstancesOfModel("building"));
    }
}
