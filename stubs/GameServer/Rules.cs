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
        /// Event type → the script instance whose handler applies it; null: the instance named by
        /// the event's own "type" parameter (the building's kind). Events handled neither here nor
        /// by the server itself only advance the player's sequence number.
        /// </summary>
        public static readonly Dictionary<string, string> EventInstances = new Dictionary<string, string>
        {
            { "OnSystemSell", "storage" },
            { "OnExchange", "store" },
            { "OnOfferCollect", "tradeCenter" },
            { "OnDailyRewardCollect", "player" },
            { "OnAchievementRewardCollect", "achievement" },
            { "OnHarborLoadSlot", "harbor" },
            { "OnCoopShipLoadSlot", "harbor" },
            { "OnProduce", null },
            { "OnCollect", null },
            { "OnIncreaseQueue", null },
            { "OnIncreaseStorage", null },
        };

        /// <summary>
        /// The instance that applies the event, or null when the event is not the script's.
        /// </summary>
        public static string InstanceOf(string @event, Dictionary<string, string> arguments)
        {
            string instance;
            if (!EventInstances.TryGetValue(@event, out instance))
                return null;
            return instance ?? arguments.GetValueOrDefault("type");
        }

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
        /// A requirements attribute ([money: [name: "money", value: 20], ...]) as resource name → count;
        /// empty when the instance has none.
        /// </summary>
        public Dictionary<string, int> Requirements(string attribute, string instance)
        {
            Dictionary<string, int> counts = new Dictionary<string, int>();
            Variant value = Get(attribute, instance);
            if (!value.IsMap)
                return counts;
            foreach (Variant each in value.AsMap.Values.Where(x => x.IsMap))
            {
                string name = each.AsMap["name"].AsString;
                counts[name] = counts.GetValueOrDefault(name) + each.AsMap["value"].AsInt;
            }
            return counts;
        }

        /// <summary>
        /// The entries of a port's @lineParams (arrivalTime, unlockLevel), in script order.
        /// </summary>
        public List<Dictionary<string, Variant>> LineParams(string instance)
        {
            Variant value = Get("@lineParams", instance);
            return value.IsMap ? value.AsMap.Values.Select(x => x.AsMap).ToList() : new List<Dictionary<string, Variant>>();
        }

        /// <summary>
        /// True when the instance is of the model, directly or through its parents.
        /// </summary>
        public bool IsA(string instance, string model)
        {
            return _engine.GetAllInstancesOfModel(model).Contains(instance);
        }

        /// <summary>
        /// A player attribute that depends on an invitation phase (@invitationRedeemLevel,
        /// @invitationGemsForInviter).
        /// </summary>
        public Variant Get(string name, string instance, int phase)
        {
            ExecutionContext context = new ExecutionContext(instance);
            context.Arguments["phase"] = new Variant(phase);
            return _engine.GetVariable(name, context);
        }

        /// <summary>
        /// How many invitation phases an invited player of that level has reached: those whose
        /// @invitationRedeemLevel it is at or above.
        /// </summary>
        public int InvitationPhase(int level)
        {
            int phase = 0;
            while (phase < 100 && Get("@invitationRedeemLevel", "player", phase + 1).AsInt <= level)
                phase++;
            return phase;
        }

        public int MaxXp(PlayerState player)
        {
            _engine.player = player;
            return Get("@maxXp", "player").AsInt;
        }

        /// <summary>
        /// The gems that skip a wait of that many seconds (the script's time_to_gems).
        /// </summary>
        public int TimeToGems(int seconds)
        {
            return _engine.EvaluateFormula("time_to_gems", new KeyValuePair<string, Variant>("t", new Variant(seconds))).AsInt;
        }

        /// <summary>
        /// The id of a product (or of money, gem, xp) in the game's Resource.Type, or null when unknown.
        /// </summary>
        public static int? ProductId(string name)
        {
            Resource.Type type;
            if (name == null || !Enum.TryParse(name, out type))
                return null;
            return (int)type;
        }

        public static string ProductName(int id)
        {
            return Enum.IsDefined(typeof(Resource.Type), id) ? ((Resource.Type)id).ToString() : null;
        }

        /// <summary>
        /// The id of a map element kind in the game's MapElement.Type, or null when unknown.
        /// </summary>
        public static int? BuildingType(string name)
        {
            MapElement.Type type;
            if (name == null || !Enum.TryParse(name, out type))
                return null;
            return (int)type;
        }

        public static string BuildingName(int id)
        {
            return ((MapElement.Type)id).ToString();
        }
    }
}
