// Stand-in for the game's server: the players, tribes, donation requests and coop it keeps in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using Thrift;

namespace GameServer
{
    /// <summary>
    /// One player as the server keeps it. The rules script reads and changes it by name
    /// ("money", "storage.wheat"), as it does the client's Player.
    /// </summary>
    public class PlayerState : IContext
    {
        private readonly Context _context;

        public PlayerState()
        {
            _context = new Context(this);
        }

        public long id { get; set; }
        public string name { get; set; }
        public string salt { get; set; }
        public int money { get; set; }
        public int pearl { get; set; }
        public int xp { get; set; }
        public int level { get; set; }
        public int rank { get; set; }
        public int dailyRewardIteration { get; set; }
        public int donationCount { get; set; }
        public int lastActive { get; set; }
        public long lastSeq { get; set; }
        public long tribeId { get; set; }
        public Dictionary<string, int> storage { get; set; } = new Dictionary<string, int>();
        public List<OrderData> orders { get; set; } = new List<OrderData>();
        public HashSet<long> friends { get; set; } = new HashSet<long>();
        public Dictionary<string, string> settings { get; set; } = new Dictionary<string, string>();

        public Variant getVariable(string varName)
        {
            return _context.getVariable(varName);
        }

        public void setVariable(string varName, Variant value)
        {
            _context.setVariable(varName, value);
        }

        /// <summary>
        /// Gems may pay for what was missing: after such an event nothing stays below zero.
        /// </summary>
        public void ClampToZero()
        {
            money = Math.Max(0, money);
            pearl = Math.Max(0, pearl);
            foreach (string product in storage.Keys.ToList())
                storage[product] = Math.Max(0, storage[product]);
        }

        public PlayerRecord Record()
        {
            PlayerRecord record = new PlayerRecord((int)id, name);
            record.Level = level;
            record.Score = xp;
            record.Rank = rank;
            record.DonationCount = donationCount;
            return record;
        }
    }

    /// <summary>
    /// A tribe: its members (the first is its leader) and the players who asked to join.
    /// </summary>
    public class TribeState
    {
        public long id;
        public string name;
        public string description;
        public int status;
        public int createdAt;
        public int lastChangedAt;
        public int donatesNumber;
        public List<long> members = new List<long>();
        public List<long> joinRequests = new List<long>();
    }

    /// <summary>
    /// A donation request and the tribe chat card that shows it.
    /// </summary>
    public class DonationState
    {
        public DonationRequest request;
        public long tribeId;
        public string cardId;
    }

    /// <summary>
    /// Everything the server knows, with the rules that compute new players, orders and rankings.
    /// One lock (on this object) guards it all.
    /// </summary>
    public class State
    {
        public readonly Rules rules;
        public readonly Dictionary<long, PlayerState> players = new Dictionary<long, PlayerState>();
        public readonly Dictionary<string, long> sessions = new Dictionary<string, long>();
        public readonly Dictionary<long, TribeState> tribes = new Dictionary<long, TribeState>();
        public readonly Dictionary<long, DonationState> donations = new Dictionary<long, DonationState>();
        public readonly Dictionary<long, HarborShipData> coopShips = new Dictionary<long, HarborShipData>();
        public readonly CoopData coop;
        private long _nextId = 1;

        public State(Rules rules)
        {
            this.rules = rules;
            // One coop runs for a week from the start; every tribe takes part. Its proposals ask for
            // the products of the first levels.
            coop = new CoopData((int)NextId(), Now, Now + 7 * 24 * 3600);
            coop.TribesInvolved = new List<LightTribeRecord>();
            coop.ShipProposals = new List<CoopShipProposal>();
            List<string> products = rules.Products(3);
            for (int i = 0; i < 3 && products.Count > 0; i++)
            {
                Dictionary<string, int> wanted = new Dictionary<string, int> { { products[i % products.Count], 4 * (i + 1) } };
                CoopShipProposal proposal = new CoopShipProposal(NextId(), ToIds(wanted), 100 * (i + 1));
                coop.ShipProposals.Add(proposal);
                _proposalProducts[proposal.Id] = wanted;
            }
        }

        private readonly Dictionary<long, Dictionary<string, int>> _proposalProducts = new Dictionary<long, Dictionary<string, int>>();

        public static int Now
        {
            get { return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
        }

        public long NextId()
        {
            return _nextId++;
        }

        public PlayerState FindOrCreate(string salt)
        {
            PlayerState player = players.Values.FirstOrDefault(x => x.salt == salt);
            if (player != null)
                return player;
            player = new PlayerState { id = NextId(), salt = salt, level = 1, lastActive = Now };
            player.name = "player" + player.id;
            player.money = rules.Get("START_MONEY").AsInt;
            player.pearl = rules.Get("START_PEARL").AsInt;
            player.storage = rules.GetCounts("START_STORAGE");
            player.settings["push.token"] = string.Empty;
            player.settings["totalGiftsSent"] = "0";
            for (int i = 0; i < 3; i++)
                player.orders.Add(NewOrder(player, i));
            players[player.id] = player;
            player.rank = RankOf(player);
            return player;
        }

        /// <summary>
        /// An order for one or two products unlocked at the player's level; it pays their price and
        /// order xp.
        /// </summary>
        public OrderData NewOrder(PlayerState player, int index)
        {
            List<string> products = rules.Products(player.level);
            Dictionary<string, int> wanted = new Dictionary<string, int>();
            long seed = player.id + index + player.lastSeq;
            for (int i = 0; i < 1 + seed % 2 && products.Count > 0; i++)
                wanted[products[(int)((seed + i) % products.Count)]] = 1 + (int)((seed + i) % 3);
            int money = wanted.Sum(x => rules.Get("@price", x.Key).AsInt * x.Value);
            int xp = wanted.Sum(x => rules.Get("@orderXp", x.Key).AsInt * x.Value);
            OrderData order = new OrderData(index, money, xp, ToIds(wanted));
            order.Id = NextId();
            return order;
        }

        /// <summary>
        /// Product name → count, re-keyed by the game's product ids; products without one are left out.
        /// </summary>
        public static Dictionary<int, int> ToIds(Dictionary<string, int> counts)
        {
            Dictionary<int, int> ids = new Dictionary<int, int>();
            foreach (KeyValuePair<string, int> each in counts)
            {
                int? id = Rules.ProductId(each.Key);
                if (id != null)
                    ids[id.Value] = each.Value;
            }
            return ids;
        }

        /// <summary>
        /// 1 for the player with most xp; ties share the better place.
        /// </summary>
        public int RankOf(PlayerState player)
        {
            return 1 + players.Values.Count(x => x.xp > player.xp);
        }

        public PlayerState BySession(string sid)
        {
            long id;
            if (sid == null || !sessions.TryGetValue(sid, out id))
                return null;
            return players[id];
        }

        public LoadData ToLoadData(PlayerState player)
        {
            LoadData data = new LoadData
            {
                Id = player.id, Name = player.name, Pearl = player.pearl, Money = player.money, Level = player.level,
                Xp = player.xp, Rank = player.rank, CountryCode = string.Empty, DailyRewardIteration = player.dailyRewardIteration,
                DailyRewardLastCollected = 0, LikesReceivedTotal = 0, LikesReceivedSinceLastLoad = 0, DidILikeThisCity = false,
                LeaguePoints = 0, CurrentLeague = 0, CurrentEventName = string.Empty, PromotionGroup = 0,
                UsedInvitationCode = false, InvitationCode = (int)(100000 + player.id), RemovedExtension = 0,
                Storage = ToIds(player.storage), Orders = player.orders, LastSequenceNumber = player.lastSeq,
                PurchasedSingleUseBundles = new List<string>(), UncollectedCoopRewardPoint = 0,
            };
            List<KeyValue> settings = player.settings.Select(x => new KeyValue { Key = x.Key, Value = x.Value }).ToList();
            data.SettingsData = new ProfileSettingsData { IsFilled = true, Count = settings.Count, SettingsData = settings };
            return data;
        }

        public TribeData ToTribeData(TribeState tribe)
        {
            List<PlayerRecord> members = tribe.members.Select(x => players[x]).Select(x =>
            {
                PlayerRecord record = x.Record();
                record.TribeRole = x.id == tribe.members[0] ? GameEnum.Value("Tribe+Role", "King") ?? 1 : GameEnum.Value("Tribe+Role", "member") ?? 0;
                return record;
            }).ToList();
            long score = members.Sum(x => (long)x.Score);
            int rank = 1 + tribes.Values.Count(t => t.members.Sum(x => (long)players[x].xp) > score);
            TribeData data = new TribeData(tribe.id, tribe.createdAt, tribe.lastChangedAt, tribe.name, tribe.description, 1,
                score, rank, 0, members.Count, tribe.status, tribe.donatesNumber, (int)tribe.members[0], members);
            data.SumMembersLevel = members.Sum(x => x.Level);
            return data;
        }

        /// <summary>
        /// The coop ship of a chosen proposal: one order line per product, two items a slot.
        /// </summary>
        public HarborShipData NewCoopShip(CoopShipProposal proposal, TribeState tribe)
        {
            RankingData board = new RankingData { TopPlayers = new List<PlayerRecord>(), NearPlayers = new List<PlayerRecord>() };
            List<ShipOrderLine> lines = _proposalProducts[proposal.Id].Select(x => new ShipOrderLine
            {
                Id = NextId(), ProductType = x.Key, ProductCount = 2, TotalSlots = x.Value / 2, AvailableSlots = x.Value / 2,
            }).ToList();
            return new HarborShipData(NextId(), tribe.members.Count, board, Now, coop.EndTime, lines, 0);
        }
    }
}
