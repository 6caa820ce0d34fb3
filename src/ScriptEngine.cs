using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Runs the rules script compiled by ScriptCompiler: answers the attributes, formulas and constants
/// the game reads, and runs the checks and events that change the player's state.
/// </summary>
/// <remarks>
/// A name in an expression is, in order: a local (assigned, a foreach variable or a named argument
/// of the call), an "@attribute" of the current instance or of its parent instances, a constant,
/// "instance.@attribute", "player.x" (the player's state) or a variable of the call's target, which
/// is the player when the call has none. "a[b]" puts the value of b into the path. A missing name
/// is logged and reads as 0.
/// </remarks>
public class ScriptEngine
{
    public static ScriptEngine instance;

    public static event Action LoadComplete;

    /// <summary>
    /// Scripts older than this version have no tribe tab among their rankings.
    /// </summary>
    private const int TribeRankingVersion = 2;

    private readonly Dictionary<string, Script.Binding> _constants = new Dictionary<string, Script.Binding>();
    private readonly Dictionary<string, Script.Formula> _formulas = new Dictionary<string, Script.Formula>();
    private readonly Dictionary<string, Script.Model> _models = new Dictionary<string, Script.Model>();
    private readonly Dictionary<string, Script.Instance> _instances = new Dictionary<string, Script.Instance>();

    /// <summary>
    /// The player's state: "player.x" in the script, and the target of a call that has none.
    /// </summary>
    public IContext player;

    public ScriptEngine()
    {
        instance = this;
    }

    public bool loaded { get; private set; }

    public void Load(Script.Script script)
    {
        _constants.Clear();
        _formulas.Clear();
        _models.Clear();
        _instances.Clear();
        foreach (Script.Binding constant in script.Constants)
            _constants[constant.Name] = constant;
        foreach (Script.Formula formula in script.Formulas)
            _formulas[formula.Name] = formula;
        foreach (Script.Model model in script.Models)
            _models[model.Name] = model;
        foreach (Script.Instance item in script.Instances)
            _instances[item.Name] = item;
        loaded = true;
        if (LoadComplete != null)
            LoadComplete();
    }

    public Variant GetVariable(string varName, ExecutionContext context)
    {
        try
        {
            return Resolve(varName, new Scope(context.Instance, context.Target ?? player, context.Arguments));
        }
        catch (Exception e)
        {
            Debug.LogError(string.Format("Script variable {0} of {1}: {2}", varName, context.Instance, e.Message));
            return new Variant(0);
        }
    }

    /// <summary>
    /// Runs a top-level formula with the given named arguments and returns what it returns, or 0.
    /// </summary>
    public Variant EvaluateFormula(string name, params KeyValuePair<string, Variant>[] arguments)
    {
        Script.Formula formula;
        if (!_formulas.TryGetValue(name, out formula))
        {
            Debug.LogError("Script formula not found: " + name);
            return new Variant(0);
        }
        Scope scope = new Scope(null, player, arguments.ToDictionary(x => x.Key, x => x.Value));
        try
        {
            Execute(formula.Block, scope);
        }
        catch (Exception e)
        {
            Debug.LogError(string.Format("Script formula {0}: {1}", name, e.Message));
        }
        return scope.result ?? new Variant(0);
    }

    /// <summary>
    /// True when every assertion of the instance's check of this event holds, or when it has no
    /// such check.
    /// </summary>
    public bool FireCheck(ExecutionContext context)
    {
        return Fire(context, true);
    }

    /// <summary>
    /// Runs the instance's handler of the event; false when there is none or it failed.
    /// </summary>
    public bool FireEvent(ExecutionContext context)
    {
        return Fire(context, false);
    }

    /// <summary>
    /// The constant's text, or an empty string when the script has no such constant.
    /// </summary>
    public string GetConstant(string name)
    {
        if (!_constants.ContainsKey(name))
            return string.Empty;
        return Resolve(name, new Scope(null, player, new Dictionary<string, Variant>())).AsString;
    }

    public List<string> GetAllInstancesOfModel(string model)
    {
        return _instances.Keys.Where(name => Lineage(name).Skip(1).Contains(model)).ToList();
    }

    public int GetBuildingUnlockLevel(string name)
    {
        return GetVariable("@unlockLevel", new ExecutionContext(name)).AsInt;
    }

    /// <summary>
    /// How many of the building the player may have at the current level; -1 for no limit.
    /// </summary>
    public int GetNumberOfAvailables(string name)
    {
        return AvailablesInLevel(name, PlayerLevel());
    }

    /// <summary>
    /// The first level above the player's at which one more of the building becomes available, or
    /// 0 when none does or the building has no limit.
    /// </summary>
    public int GetBuildingAvailabilityLevel(Enum type)
    {
        string name = type.ToString();
        List<int> availables = Availables(name);
        if (availables == null)
            return 0;
        int level = PlayerLevel();
        int now = AvailablesInLevel(name, level);
        for (int next = level + 1; next < availables.Count; next++)
        {
            if (availables[next] > now)
                return next;
        }
        return 0;
    }

    public int GetMinXpForPlayerLevel(int level)
    {
        if (level <= 1)
            return 0;
        return EvaluateFormula("get_max_xp_by_level", new KeyValuePair<string, Variant>("l", new Variant(level - 1))).AsInt;
    }

    /// <summary>
    /// The buildings first unlocked at the level, each with the number then available.
    /// </summary>
    public Dictionary<MapElement.Type, int> GetUnlockBuildingsInLevel(int level)
    {
        return UnlockedInLevel("building", level).ToDictionary(name => MapElement.GetType(name), name => AvailablesInLevel(name, level));
    }

    public List<string> GetUnlockProductsInLevel(int level)
    {
        return UnlockedInLevel("product", level).ToList();
    }

    public bool IsScriptVersionLowerThanTribeRankingVersion()
    {
        int version;
        int.TryParse(GetConstant("SCRIPT_VERSION"), out version);
        return version < TribeRankingVersion;
    }

    private class Scope
    {
        public Scope(string instance, IContext target, IDictionary<string, Variant> arguments)
        {
            this.instance = instance;
            this.target = target;
            this.arguments = arguments;
        }

        public readonly string instance;
        public readonly IContext target;
        public readonly IDictionary<string, Variant> arguments;
        public readonly Dictionary<string, Variant> locals = new Dictionary<string, Variant>();
        public Variant result;
    }

    private class AssertionFailed : Exception
    {
    }

    private bool Fire(ExecutionContext context, bool check)
    {
        Script.Formula handler = Handler(context.Instance, context.Event, check);
        if (handler == null)
            return check;
        Scope scope = new Scope(context.Instance, context.Target ?? player, context.Arguments);
        try
        {
            Execute(handler.Block, scope);
        }
        catch (AssertionFailed)
        {
            return false;
        }
        catch (Exception e)
        {
            Debug.LogError(string.Format("Script {0} {1} of {2}: {3}", check ? "check" : "event", context.Event, context.Instance, e.Message));
            return false;
        }
        return scope.result == null || scope.result.AsBool;
    }

    /// <summary>
    /// The instance or model itself, then each parent in turn.
    /// </summary>
    private IEnumerable<string> Lineage(string name)
    {
        HashSet<string> seen = new HashSet<string>();
        while (name != null && seen.Add(name))
        {
            yield return name;
            Script.Instance item;
            Script.Model model;
            if (_instances.TryGetValue(name, out item))
                name = item.Parent;
            else if (_models.TryGetValue(name, out model))
                name = model.Parent;
            else
                name = null;
        }
    }

    private Script.Formula Handler(string owner, string name, bool check)
    {
        foreach (string each in Lineage(owner))
        {
            Script.Instance item;
            Script.Model model;
            List<Script.Formula> handlers = null;
            if (_instances.TryGetValue(each, out item))
                handlers = check ? item.Checks : item.Events;
            else if (_models.TryGetValue(each, out model))
                handlers = check ? model.Checks : model.Events;
            Script.Formula handler = handlers == null ? null : handlers.FirstOrDefault(x => x.Name == name);
            if (handler != null)
                return handler;
        }
        return null;
    }

    private Script.Binding Attribute(string owner, string name)
    {
        foreach (string each in Lineage(owner))
        {
            Script.Instance item;
            if (!_instances.TryGetValue(each, out item))
                continue;
            Script.Binding attribute = item.Attributes.FirstOrDefault(x => x.Name == name);
            if (attribute != null)
                return attribute;
        }
        return null;
    }

    private IEnumerable<string> UnlockedInLevel(string model, int level)
    {
        return GetAllInstancesOfModel(model).Where(name => Attribute(name, "@unlockLevel") != null && GetBuildingUnlockLevel(name) == level);
    }

    /// <summary>
    /// The building's "@availables" list, indexed by player level, or null when it has none.
    /// </summary>
    private List<int> Availables(string name)
    {
        if (Attribute(name, "@availables") == null)
            return null;
        Variant availables = GetVariable("@availables", new ExecutionContext(name));
        if (!availables.IsMap)
            return new List<int> { availables.AsInt };
        return availables.AsMap.Values.Select(x => x.AsInt).ToList();
    }

    private int AvailablesInLevel(string name, int level)
    {
        List<int> availables = Availables(name);
        if (availables == null)
            return -1;
        if (availables.Count == 0)
            return 0;
        return availables[Math.Max(0, Math.Min(level, availables.Count - 1))];
    }

    private int PlayerLevel()
    {
        Variant level = player == null ? null : Read(player, "level");
        return level == null ? 1 : level.AsInt;
    }

    /// <summary>
    /// Runs the statements; true when a return statement ended them.
    /// </summary>
    private bool Execute(List<Script.Statement> block, Scope scope)
    {
        foreach (Script.Statement statement in block)
        {
            if (statement.Assignment != null)
            {
                Assign(statement.Assignment, scope);
            }
            else if (statement.Assertion != null)
            {
                if (!Evaluate(statement.Assertion, scope).AsBool)
                    throw new AssertionFailed();
            }
            else if (statement.IfStatement != null)
            {
                if (If(statement.IfStatement, scope))
                    return true;
            }
            else if (statement.ForeachStatement != null)
            {
                if (Foreach(statement.ForeachStatement, scope))
                    return true;
            }
            else if (statement.ReturnStatement != null)
            {
                scope.result = Evaluate(statement.ReturnStatement, scope);
                return true;
            }
        }
        return false;
    }

    private bool If(Script.IfStatement statement, Scope scope)
    {
        for (Script.IfStatement branch = statement; branch != null; branch = branch.ElifStatement)
        {
            if (Evaluate(branch.Condition, scope).AsBool)
                return Execute(branch.Block, scope);
            if (branch.ElseBlock != null)
                return Execute(branch.ElseBlock, scope);
        }
        return false;
    }

    /// <summary>
    /// Binds the variable to each entry of the list in turn, as a map of "key" and "value".
    /// </summary>
    private bool Foreach(Script.ForeachStatement statement, Scope scope)
    {
        Variant items = Evaluate(statement.Scope, scope);
        if (!items.IsMap)
            throw new Exception("foreach needs a list, not " + items.AsString);
        foreach (KeyValuePair<string, Variant> entry in items.AsMap.ToList())
        {
            scope.locals[statement.Variable] = new Variant(new Dictionary<string, Variant> {
                { "key", new Variant(entry.Key) },
                { "value", entry.Value }
            });
            if (Execute(statement.Block, scope))
                return true;
        }
        return false;
    }

    private void Assign(Script.AssignStatement statement, Scope scope)
    {
        Variant value = Evaluate(statement.Expression, scope);
        if (statement.Op != "=")
            value = Operate(statement.Op.Substring(0, 1), Resolve(statement.Identifier, scope), value);
        List<string> path = Path(statement.Identifier, scope);
        string head = path[0];
        if (scope.locals.ContainsKey(head) || scope.arguments.ContainsKey(head))
        {
            if (path.Count == 1)
            {
                scope.locals[head] = value;
                return;
            }
            Variant map = Resolve(head, scope);
            for (int i = 1; i < path.Count - 1; i++)
                map = map.AsMap[path[i]];
            map.AsMap[path[path.Count - 1]] = value;
        }
        else if (head == "player" && path.Count > 1)
        {
            player.setVariable(string.Join(".", path.Skip(1)), value);
        }
        else if (scope.target != null && (path.Count > 1 || Read(scope.target, head) != null))
        {
            scope.target.setVariable(string.Join(".", path), value);
        }
        else
        {
            scope.locals[head] = value;
        }
    }

    private Variant Evaluate(Script.Expression expression, Scope scope)
    {
        if (expression.Constant != null)
            return Evaluate(expression.Constant, scope);
        Script.BinaryExpression binary = expression.Expression_;
        switch (binary.Op)
        {
            case "&&":
                return new Variant(Evaluate(binary.Left, scope).AsBool && Evaluate(binary.Right, scope).AsBool);
            case "||":
                return new Variant(Evaluate(binary.Left, scope).AsBool || Evaluate(binary.Right, scope).AsBool);
            default:
                return Operate(binary.Op, Evaluate(binary.Left, scope), Evaluate(binary.Right, scope));
        }
    }

    private Variant Operate(string op, Variant left, Variant right)
    {
        switch (op)
        {
            case "+": return left + right;
            case "-": return left - right;
            case "*": return left * right;
            case "/": return left / right;
            case "^": return left ^ right;
            case "<": return new Variant(left < right);
            case ">": return new Variant(left > right);
            case "<=": return new Variant(left <= right);
            case ">=": return new Variant(left >= right);
            case "==": return new Variant(left.Equals(right));
            default: throw new Exception("Unknown operator " + op);
        }
    }

    private Variant Evaluate(Script.Constant constant, Scope scope)
    {
        if (constant.__isset.intValue)
            return new Variant(constant.IntValue);
        if (constant.__isset.floatValue)
            return new Variant((float)constant.FloatValue);
        if (constant.__isset.stringValue)
            return new Variant(constant.StringValue);
        if (constant.__isset.arrayValue)
        {
            // Entries without a key are numbered by their place in the list.
            Dictionary<string, Variant> map = new Dictionary<string, Variant>();
            List<Script.KeyValuePair> pairs = constant.ArrayValue.Pairs;
            for (int i = 0; i < pairs.Count; i++)
                map[pairs[i].Key ?? i.ToString()] = Evaluate(pairs[i].Value, scope);
            return new Variant(map);
        }
        return Resolve(constant.Identifier, scope);
    }

    private Variant Resolve(string name, Scope scope)
    {
        List<string> path = Path(name, scope);
        string head = path[0];
        Variant value;
        if (scope.locals.TryGetValue(head, out value) || scope.arguments.TryGetValue(head, out value))
            return Member(value, path, 1, name);
        if (head.StartsWith("@"))
            return Member(Value(scope.instance, head, scope), path, 1, name);
        Script.Binding constant;
        if (_constants.TryGetValue(head, out constant))
            return Member(Evaluate(constant.Expression, new Scope(null, player, new Dictionary<string, Variant>())), path, 1, name);
        if (path.Count > 1 && path[1].StartsWith("@") && _instances.ContainsKey(head))
            return Member(Value(head, path[1], scope), path, 2, name);
        bool ofPlayer = head == "player" && path.Count > 1;
        IContext context = ofPlayer ? player : scope.target;
        value = context == null ? null : Read(context, string.Join(".", path.Skip(ofPlayer ? 1 : 0)));
        if (value != null)
            return value;
        Debug.LogError(string.Format("Script variable not found: {0} (instance {1})", name, scope.instance));
        return new Variant(0);
    }

    /// <summary>
    /// The attribute's value, a formula's result when it is one, read for the named instance.
    /// </summary>
    private Variant Value(string owner, string name, Scope scope)
    {
        Script.Binding attribute = Attribute(owner, name);
        if (attribute == null)
        {
            Debug.LogError(string.Format("Script variable not found: {0} (instance {1})", name, owner));
            return new Variant(0);
        }
        Scope inner = new Scope(owner, scope.target, scope.arguments);
        if (attribute.Formula == null)
            return Evaluate(attribute.Expression, inner);
        Execute(attribute.Formula.Block, inner);
        return inner.result ?? new Variant(0);
    }

    private Variant Member(Variant value, List<string> path, int start, string name)
    {
        for (int i = start; i < path.Count; i++)
        {
            Variant member;
            if (!value.IsMap || !value.AsMap.TryGetValue(path[i], out member))
            {
                Debug.LogError("Script variable not found: " + name);
                return new Variant(0);
            }
            value = member;
        }
        return value;
    }

    /// <summary>
    /// Splits "a.b[c]" into "a", "b" and the value of c.
    /// </summary>
    private List<string> Path(string name, Scope scope)
    {
        List<string> path = new List<string>();
        int start = 0;
        for (int i = 0; i <= name.Length; i++)
        {
            if (i < name.Length && name[i] != '.' && name[i] != '[')
                continue;
            if (i > start)
                path.Add(name.Substring(start, i - start));
            if (i < name.Length && name[i] == '[')
            {
                int end = name.IndexOf(']', i);
                if (end < 0)
                    throw new Exception("Missing close bracket in " + name);
                path.Add(Resolve(name.Substring(i + 1, end - i - 1), scope).AsString);
                i = end;
                if (i + 1 < name.Length && name[i + 1] == '.')
                    i++;
            }
            start = i + 1;
        }
        return path;
    }

    /// <summary>
    /// A variable of the object, or null when it has none.
    /// </summary>
    private static Variant Read(IContext context, string name)
    {
        try
        {
            return context.getVariable(name);
        }
        catch (Exception)
        {
            return null;
        }
    }
}
