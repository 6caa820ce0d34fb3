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
        /// <summary>
        /// When the last daily reward was collected; the next may be collected a day later.
        /// </summary>
        public int dailyRewardLastCollected { get; set; }
        public int donationCount { get; set; }
        public int lastActive { get; set; }
        public long lastSeq { get; set; }
        public long tribeId { get; set; }
        public int leaguePoints { get; set; }
        public int likes { get; set; }
        public int orderCount { get; set; }
        public long uncollectedCoopRewardPoint { get; set; }
        /// <summary>
        /// The player whose invitation code this one used (0: none); the inviter collects one reward
        /// per invitation phase this player reaches.
        /// </summary>
        public long invitedBy { get; set; }
        public int invitationRewardPhase { get; set; }
        public Dictionary<string, int> storage { get; set; } = new Dictionary<string, int>();
        public List<OrderData> orders { get; set; } = new List<OrderData>();
        public HashSet<long> friends { get; set; } = new HashSet<long>();
        public Dictionary<string, string> settings { get; set; } = new Dictionary<string, string>();
        /// <summary>
        /// Server messages not handed to the player yet; event batch replies carry them.
        /// </summary>
        public Queue<InboxMessage> inbox { get; set; } = new Queue<InboxMessage>();
        /// <summary>
        /// The map: every building, road block and obstacle, with its tile, level, state and work times.
        /// </summary>
        public List<BuildingData> buildings { get; set; } = new List<BuildingData>();
        /// <summary>
        /// The caravansary's lines, by Position from 1; each holds its wagons (orders by Index from 1).
        /// </summary>
        public List<PortLineData> caravanLines { get; set; } = new List<PortLineData>();
        /// <summary>
        /// The harbor's own trade ship while one is enrolled, else null; the next may enroll at
        /// nextHarborEnrollAt.
        /// </summary>
        public HarborShipData harborShip { get; set; }
        public int nextHarborEnrollAt { get; set; }
        /// <summary>
        /// The lines of the factories that have been used, each on its building's own record.
        /// </summary>
        public List<FactoryData> factories { get; set; } = new List<FactoryData>();

        public Variant getVariable(string varName)
        {
            return _context.getVariable(varName);
        }

        public void setVariable(string varName, Variant value)
        {
            _context.setVariable(varName, value);
        }

        public BuildingData Building(int id)
        {
            return buildings.FirstOrDefault(x => x.Id == id);
        }

        public BuildingData Building(MapElement.Type type)
        {
            return buildings.FirstOrDefault(x => x.Type == (int)type);
        }

        /// <summary>
        /// How much of a resource (money, gem, xp, leaguePoint or a product) the player has.
        /// </summary>
        public int Count(string resource)
        {
            switch (resource)
            {
                case "money": return money;
                case "gem": return pearl;
                case "xp": return xp;
                case "leaguePoint": return leaguePoints;
                default: return storage.GetValueOrDefault(resource);
            }
        }

        public void Add(string resource, int count)
        {
            switch (resource)
            {
                case "money": money += count; break;
                case "gem": pearl += count; break;
                case "xp": xp += count; break;
                case "leaguePoint": leaguePoints += count; break;
                default: storage[resource] = storage.GetValueOrDefault(resource) + count; break;
            }
        }

        /// <summary>
        /// Takes the resources an action needs. Gems spent (or a rewarded video) bought what was
        /// missing: they are taken too and nothing stays below zero. False, with nothing taken, when
        /// the player lacks something nobody paid for, or has fewer gems than spent.
        /// </summary>
        public bool Pay(Dictionary<string, int> needs, int gems, bool video)
        {
            if (gems > pearl || gems <= 0 && !video && needs.Any(x => Count(x.Key) < x.Value))
                return false;
            pearl -= Math.Max(0, gems);
            foreach (KeyValuePair<string, int> each in needs)
                Add(each.Key, -each.Value);
            ClampToZero();
            return true;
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
            record.LeaguePoints = leaguePoints;
            record.OrderCount = orderCount;
            return record;
        }
    }

    /// <summary>
    /// A tribe: its members (the first is its leader, the King), its viceroys and the players who
    /// asked to join.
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
        public HashSet<long> viceroys = new HashSet<long>();
        public List<long> joinRequests = new List<long>();

        public Tribe.Role Role(long playerId)
        {
            if (members[0] == playerId)
                return Tribe.Role.King;
            return viceroys.Contains(playerId) ? Tribe.Role.Viceroy : Tribe.Role.member;
        }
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
        /// <summary>
        /// Uploaded log files by their key.
        /// </summary>
        public readonly Dictionary<string, byte[]> logs = new Dictionary<string, byte[]>();
        /// <summary>
        /// Coop ship id → the proposal it was built from.
        /// </summary>
        public readonly Dictionary<long, CoopShipProposal> shipProposals = new Dictionary<long, CoopShipProposal>();
        public readonly CoopData coop;
        /// <summary>
        /// Set once the coop's end was told (its rewards given).
        /// </summary>
        public bool coopEnded;
        /// <summary>
        /// The level new players start at, with its starting xp.
        /// </summary>
        public int startLevel = 1;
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
            // The first daily reward (day 1) may be collected at once.
            player = new PlayerState { id = NextId(), salt = salt, level = 1, lastActive = Now, dailyRewardIteration = 1,
                dailyRewardLastCollected = Now - 86400 };
            player.name = "player" + player.id;
            player.money = rules.Get("START_MONEY").AsInt;
            player.pearl = rules.Get("START_PEARL").AsInt;
            player.storage = rules.GetCounts("START_STORAGE");
            player.settings["push.token"] = string.Empty;
            player.settings["totalGiftsSent"] = "0";
            player.buildings = NewMap();
            player.xp = rules.MaxXp(new PlayerState { level = startLevel - 1 });
            LevelUp(player);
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
        /// How long a new order waits before it is due: the production time of what it asks for.
        /// </summary>
        public int OrderDelay(OrderData order)
        {
            return ToNames(order.Requirements).Sum(x => rules.Get("@productionTime", x.Key).AsInt * x.Value);
        }

        /// <summary>
        /// Three wagons for a caravansary line (Index from 1): each asks for some of one product unlocked
        /// at the player's level and pays its price and order xp. Wagons of a line that has left bring
        /// one item of another product back (their Reward).
        /// </summary>
        public List<OrderData> NewCargoOrders(PlayerState player, int position, bool withReward)
        {
            List<string> products = rules.Products(player.level);
            List<OrderData> orders = new List<OrderData>();
            long seed = player.id + position + player.lastSeq;
            for (int i = 1; i <= 3 && products.Count > 0; i++)
            {
                string product = products[(int)((seed + i) % products.Count)];
                int count = 2 + (int)((seed + i) % 3);
                OrderData order = new OrderData(i, rules.Get("@price", product).AsInt * count, rules.Get("@orderXp", product).AsInt * count,
                    ToIds(new Dictionary<string, int> { { product, count } }));
                order.Id = NextId();
                order.Accomplished = false;
                if (withReward)
                    order.Reward = ToIds(new Dictionary<string, int> { { products[(int)((seed + i + 1) % products.Count)], 1 } });
                orders.Add(order);
            }
            return orders;
        }

        /// <summary>
        /// A new harbor ship with the player on board: up to three order lines of the products unlocked at its
        /// level, three slots each; it arrives after the harbor's travel time and may be loaded for
        /// HarborLoadingTime. Its leader board ranks the items each member loaded.
        /// </summary>
        public HarborShipData NewHarborShip(PlayerState player, int now)
        {
            RankingData board = new RankingData { TopPlayers = new List<PlayerRecord>(), NearPlayers = new List<PlayerRecord>() };
            List<ShipOrderLine> lines = rules.Products(player.level).Take(3).Select((x, i) => new ShipOrderLine
            {
                Id = NextId(), ProductType = x, ProductCount = 2 + i, TotalSlots = 3, AvailableSlots = 3,
            }).ToList();
            int arrival = now + HarborTravelTime(player);
            HarborShipData ship = new HarborShipData(NextId(), 1, board, arrival, arrival + HarborLoadingTime, lines, 1);
            Board(ship, player);
            return ship;
        }

        /// <summary>
        /// The player goes on board: a row of the ship's board with nothing loaded yet, ranked last.
        /// </summary>
        public void Board(HarborShipData ship, PlayerState player)
        {
            PlayerRecord member = player.Record();
            member.Score = 0;
            member.Rank = ship.LeaderBoard.TopPlayers.Count + 1;
            ship.LeaderBoard.TopPlayers.Add(member);
        }

        public const int HarborLoadingTime = 3600;

        /// <summary>
        /// The arrivalTime of the harbor's last @lineParams entry unlocked at the player's level (the
        /// first entry before any is): how long a ship takes to come, and to come back after leaving.
        /// </summary>
        public int HarborTravelTime(PlayerState player)
        {
            List<Dictionary<string, Variant>> lines = rules.LineParams("harbor");
            Dictionary<string, Variant> line = lines.LastOrDefault(x => x["unlockLevel"].AsInt <= player.level) ?? lines.FirstOrDefault();
            return line == null ? 0 : line["arrivalTime"].AsInt;
        }

        /// <summary>
        /// The player's ports: the harbor's, the tribe's coop ship at the harbor, the caravansary's.
        /// </summary>
        public List<PortData> Ports(PlayerState player)
        {
            return new[] { HarborPort(player), CoopPort(player), CaravanPort(player) }.Where(x => x != null).ToList();
        }

        /// <summary>
        /// The harbor's port with its ship, if any. A ship past its deadline has left: the next may
        /// enroll at once.
        /// </summary>
        public PortData HarborPort(PlayerState player)
        {
            BuildingData harbor = player.Building(MapElement.Type.harbor);
            if (harbor == null)
                return null;
            if (player.harborShip != null && player.harborShip.Deadline <= Now)
            {
                player.nextHarborEnrollAt = player.harborShip.Deadline;
                player.harborShip = null;
            }
            PortData port = new PortData { BaseData = harbor, NextHarborEnrollAt = player.nextHarborEnrollAt };
            if (player.harborShip != null)
                port.HarborData = player.harborShip;
            return port;
        }

        public PortData CoopPort(PlayerState player)
        {
            BuildingData harbor = player.Building(MapElement.Type.harbor);
            HarborShipData ship;
            if (harbor == null || player.tribeId == 0 || !coopShips.TryGetValue(player.tribeId, out ship))
                return null;
            return new PortData { BaseData = harbor, CoopShipData = ship };
        }

        /// <summary>
        /// The caravansary's port: a line for each of its @lineParams unlocked at the player's level
        /// (a line unlocked since the last time starts with new wagons).
        /// </summary>
        public PortData CaravanPort(PlayerState player)
        {
            BuildingData caravansary = player.Building(MapElement.Type.caravansary);
            if (caravansary == null)
                return null;
            List<Dictionary<string, Variant>> lines = rules.LineParams("caravansary");
            for (int i = player.caravanLines.Count; i < lines.Count && lines[i]["unlockLevel"].AsInt <= player.level; i++)
                player.caravanLines.Add(new PortLineData((int)NextId(), i + 1, NewCargoOrders(player, i + 1, false), 0));
            return new PortData { BaseData = caravansary, Lines = player.caravanLines };
        }

        /// <summary>
        /// The factory's lines as they stand now; null for a building that is no factory. A line
        /// holds an entry a slot (the kind's @maxQueues at first), the products first and then free
        /// ones; the storage likewise (@maxStorage), storageReady then storageFree.
        /// </summary>
        public FactoryData Factory(PlayerState player, BuildingData building, int now)
        {
            string name = building == null ? null : Rules.BuildingName(building.Type);
            if (name == null || !rules.IsA(name, "factory"))
                return null;
            FactoryData factory = player.factories.FirstOrDefault(x => x.BaseData == building);
            if (factory == null)
            {
                factory = new FactoryData(building,
                    Enumerable.Range(0, rules.Get("@maxQueues", name).AsInt).Select(x => Slot(FactoryProduct.State.free)).ToList(),
                    Enumerable.Range(0, rules.Get("@maxStorage", name).AsInt).Select(x => Slot(FactoryProduct.State.storageFree)).ToList());
                player.factories.Add(factory);
            }
            Run(factory, now);
            return factory;
        }

        public static QueueData Slot(FactoryProduct.State status)
        {
            return new QueueData { Id = 0, Product = 0, Status = (int)status, StartTime = 0, FinishTime = 0 };
        }

        /// <summary>
        /// The factory works up to now as it does on the client: the first product of the line is
        /// finished at its finish time and moves to the first free storage slot, or waits there,
        /// ready, while the storage is full; the next product starts when it leaves.
        /// </summary>
        public void Run(FactoryData factory, int now)
        {
            while (true)
            {
                QueueData first = factory.ProductLine[0];
                int left = first.Status == (int)FactoryProduct.State.busy ? first.FinishTime : now;
                int free = factory.StorageLine.FindIndex(x => x.Status == (int)FactoryProduct.State.storageFree);
                if (first.Status != (int)FactoryProduct.State.busy && first.Status != (int)FactoryProduct.State.ready || left > now)
                    return;
                first.Status = (int)FactoryProduct.State.ready;
                if (free < 0)
                    return;
                first.Status = (int)FactoryProduct.State.storageReady;
                factory.StorageLine[free] = first;
                factory.ProductLine.RemoveAt(0);
                factory.ProductLine.Add(Slot(FactoryProduct.State.free));
                if (factory.ProductLine[0].Status == (int)FactoryProduct.State.wait)
                    Start(factory.ProductLine[0], left);
            }
        }

        public void Start(QueueData product, int now)
        {
            product.Status = (int)FactoryProduct.State.busy;
            product.StartTime = now;
            product.FinishTime = now + rules.Get("@productionTime", Rules.ProductName(product.Product)).AsInt;
        }

        /// <summary>
        /// Levels gained as the client gains them: one each time xp reaches the player's @maxXp.
        /// True when the level changed.
        /// </summary>
        public bool LevelUp(PlayerState player)
        {
            int level = player.level;
            int max;
            while ((max = rules.MaxXp(player)) > 0 && player.xp >= max)
                player.level += 1;
            return player.level != level;
        }

        /// <summary>
        /// A new player's map on the script's map.@width × @height tiles: a road row across it, with
        /// the town hall, storage and shop (level 1), caravansary, harbor and trade center (level 0) and the
        /// club (a fixed building, outside the building menu) in a row above it and a road tile beside the
        /// town hall, where customers stop; a few obstacles further up.
        /// Each takes the first free place from its spot on, its footprint its instance's
        /// @tileX × @tileY (roads 1 × 1). Ids count from 1.
        /// </summary>
        private List<BuildingData> NewMap()
        {
            int width = rules.Get("@width", "map").AsInt;
            int height = rules.Get("@height", "map").AsInt;
            bool[,] used = new bool[width, height];
            List<BuildingData> map = new List<BuildingData>();
            int road = height / 4;
            for (int x = 2; x < width - 2; x++)
                Place(map, used, MapElement.Type.fixedBlock, x, road, 0);
            BuildingData townHall = Place(map, used, MapElement.Type.townHall, 4, road + 1, 1);
            Place(map, used, MapElement.Type.fixedBlock, townHall.X + Size(MapElement.Type.townHall)[0], townHall.Z, 0);
            int next = townHall.X + Size(MapElement.Type.townHall)[0] + 2;
            foreach (MapElement.Type type in new[] { MapElement.Type.storage, MapElement.Type.shop, MapElement.Type.caravansary, MapElement.Type.harbor, MapElement.Type.club, MapElement.Type.tradeCenter })
            {
                int level = type == MapElement.Type.caravansary || type == MapElement.Type.harbor || type == MapElement.Type.tradeCenter ? 0 : 1;
                BuildingData building = Place(map, used, type, next, road + 1, level);
                next = building.X + Size(type)[0] + 1;
            }
            Place(map, used, MapElement.Type.bush, width / 6, height / 2, 0);
            Place(map, used, MapElement.Type.tree, width / 3, height * 5 / 8, 0);
            Place(map, used, MapElement.Type.stone, width / 2, height / 2, 0);
            Place(map, used, MapElement.Type.bush, width * 2 / 3, height * 3 / 4, 0);
            Place(map, used, MapElement.Type.tree, width * 4 / 5, height * 2 / 5, 0);
            return map;
        }

        /// <summary>
        /// Puts an element, in use (normal), on the first free tiles at or after column x of row z
        /// (then along the next rows); null when none are left.
        /// </summary>
        private BuildingData Place(List<BuildingData> map, bool[,] used, MapElement.Type type, int x, int z, int level)
        {
            int[] size = Size(type);
            for (; z + size[1] <= used.GetLength(1); z++, x = 0)
            {
                for (; x + size[0] <= used.GetLength(0); x++)
                {
                    bool free = true;
                    for (int i = 0; i < size[0] && free; i++)
                        for (int j = 0; j < size[1] && free; j++)
                            free = !used[x + i, z + j];
                    if (!free)
                        continue;
                    for (int i = 0; i < size[0]; i++)
                        for (int j = 0; j < size[1]; j++)
                            used[x + i, z + j] = true;
                    BuildingData building = new BuildingData
                    {
                        Id = map.Count + 1, Type = (int)type, Variant = 0, X = x, Z = z, Level = level,
                        State = (int)XameenObject.State.normal, StartTime = 0, FinishTime = 0,
                    };
                    map.Add(building);
                    return building;
                }
            }
            return null;
        }

        /// <summary>
        /// An element's footprint, {x, z} tiles: its instance's @tileX and @tileY; a road block is 1 × 1.
        /// </summary>
        private int[] Size(MapElement.Type type)
        {
            if (MapElement.IsRoadBlock(type))
                return new[] { 1, 1 };
            return new[] { rules.Get("@tileX", type.ToString()).AsInt, rules.Get("@tileY", type.ToString()).AsInt };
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
        /// Product id → count, re-keyed by the names of the game's Resource.Type.
        /// </summary>
        public static Dictionary<string, int> ToNames(Dictionary<int, int> counts)
        {
            Dictionary<string, int> names = new Dictionary<string, int>();
            foreach (KeyValuePair<int, int> each in counts ?? new Dictionary<int, int>())
            {
                string name = Rules.ProductName(each.Key);
                if (name != null)
                    names[name] = each.Value;
            }
            return names;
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
            player.factories.ForEach(x => Run(x, Now));
            LoadData data = new LoadData
            {
                Id = player.id, Name = player.name, Pearl = player.pearl, Money = player.money, Level = player.level,
                Xp = player.xp, Rank = player.rank, CountryCode = string.Empty, DailyRewardIteration = player.dailyRewardIteration,
                DailyRewardLastCollected = player.dailyRewardLastCollected, LikesReceivedTotal = player.likes, LikesReceivedSinceLastLoad = 0, DidILikeThisCity = false,
                LeaguePoints = player.leaguePoints, CurrentLeague = 0, CurrentEventName = string.Empty, PromotionGroup = 0,
                UsedInvitationCode = false, InvitationCode = (int)(100000 + player.id), RemovedExtension = 0,
                Storage = ToIds(player.storage), Orders = player.orders, LastSequenceNumber = player.lastSeq,
                PurchasedSingleUseBundles = new List<string>(), UncollectedCoopRewardPoint = player.uncollectedCoopRewardPoint,
                Buildings = player.buildings, Ports = Ports(player), Factories = player.factories,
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
                record.TribeRole = (int)tribe.Role(x.id);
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
        /// The coop ship of a chosen proposal: one order line per product, two items a slot. Its leader
        /// board ranks the items each member of the tribe loaded.
        /// </summary>
        public HarborShipData NewCoopShip(CoopShipProposal proposal, TribeState tribe)
        {
            List<PlayerRecord> members = tribe.members.Select(x => players[x].Record()).ToList();
            members.ForEach(x => x.Score = 0);
            RankingData board = new RankingData { TopPlayers = members, NearPlayers = new List<PlayerRecord>() };
            List<ShipOrderLine> lines = _proposalProducts[proposal.Id].Select(x => new ShipOrderLine
            {
                Id = NextId(), ProductType = x.Key, ProductCount = 2, TotalSlots = x.Value / 2, AvailableSlots = x.Value / 2,
            }).ToList();
            HarborShipData ship = new HarborShipData(NextId(), tribe.members.Count, board, Now, coop.EndTime, lines, 0);
            shipProposals[ship.Id] = proposal;
            return ship;
        }
    }
}
