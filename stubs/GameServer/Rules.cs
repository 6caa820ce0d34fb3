// Stand-in for the game's server: the rules script the client ships, run by the game's own ScriptEngine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GameServer
{
    /// <summary>
    /// The server's copy of the rules: starting values, products, and the checks and events that
    /// change a player's state, run exactly as the client runs them.
    /// </summary>
    public class Rules
    {
        /// <summary>
        /// Event type → the script instance whose handler applies it. Events not listed here only
        /// advance the player's sequence number.
        /// </summary>
        public static readonly Dictionary<string, string> EventInstances = new Dictionary<string, string>
        {
            { "OnSystemSell", "storage" },
            { "OnExchange", "store" },
            { "OnDailyRewardCollect", "player" },
            { "OnAchievementRewardCollect", "achievement" },
            { "OnHarborLoadSlot", "harbor" },
            { "OnCoopShipLoadSlot", "harbor" },
        };

        private readonly ScriptEngine _engine;

        public Rules(string scriptPath)
        {
            // The engine's constructor sets the static ScriptEngine.instance, which the client's own
            // engine uses when both run in one process: put the previous one back.
            ScriptEngine previous = ScriptEngine.instance;
            _engine = new ScriptEngine();
            ScriptEngine.instance = previous;
            _engine.Load(new ScriptCompiler().Compile(File.ReadAllText(scriptPath)));
        }

        public Variant Get(string name, string instance = null)
        {
            return _engine.GetVariable(name, new ExecutionContext(instance));
        }

        /// <summary>
        /// A map constant such as START_STORAGE, as product name → count.
        /// </summary>
        public Dictionary<string, int> GetCounts(string name)
        {
            Variant value = Get(name);
            if (!value.IsMap)
                return new Dictionary<string, int>();
            return value.AsMap.ToDictionary(x => x.Key, x => x.Value.AsInt);
        }

        /// <summary>
        /// The script's products unlocked at or below the level, in script order.
        /// </summary>
        public List<string> Products(int level)
        {
            return _engine.GetAllInstancesOfModel("product").Where(x => Get("@unlockLevel", x).AsInt <= level).ToList();
        }

        public bool Check(PlayerState player, string instance, string @event, IDictionary<string, string> arguments)
        {
            return _engine.FireCheck(Context(player, instance, @event, arguments));
        }

        /// <summary>
        /// Runs the instance's check of the event (unless forced), then its handler, on the player.
        /// False when the check fails (nothing changed) or the handler fails.
        /// </summary>
        public bool Fire(PlayerState player, string instance, string @event, IDictionary<string, string> arguments, bool force = false)
        {
            ExecutionContext context = Context(player, instance, @event, arguments);
            return (force || _engine.FireCheck(context)) && _engine.FireEvent(context);
        }

        private ExecutionContext Context(PlayerState player, string instance, string @event, IDictionary<string, string> arguments)
        {
            _engine.player = player;
            ExecutionContext context = new ExecutionContext(instance, player, @event);
            foreach (KeyValuePair<string, string> each in arguments)
                context.Arguments[each.Key] = new Variant(each.Value);
            return context;
        }

        /// <summary>
        /// The id of a product in the game's Resource.Type, or null when unknown.
        /// </summary>
        public static int? ProductId(string name)
        {
            return GameEnum.Value("Resource+Type", name);
        }

        public static string ProductName(int id)
        {
            return GameEnum.Name("Resource+Type", id);
        }
    }

    /// <summary>
    /// The game's enums, looked up by name at run time. Resource.Type (product ids in LoadData.Storage,
    /// OrderData.Requirements, CoopShipProposal.Products, DonationRequest.Product) and Tribe.Role live in
    /// classes not yet in the game build; until they are, a lookup gives null and the value is left out.
    /// </summary>
    public static class GameEnum
    {
        public static int? Value(string typeName, string name)
        {
            Type type = typeof(ScriptEngine).Assembly.GetType(typeName);
            object value;
            if (type == null || !type.IsEnum || name == null || !Enum.TryParse(type, name, out value))
                return null;
            return Convert.ToInt32(value);
        }

        public static string Name(string typeName, int value)
        {
            Type type = typeof(ScriptEngine).Assembly.GetType(typeName);
            return type == null || !type.IsEnum ? null : Enum.GetName(type, value);
        }
    }
}
