// Stand-in for the game's server: the events of an event batch, applied to the player's state.
using System;
using System.Collections.Generic;
using System.Linq;
using Thrift;
using Reply = System.Collections.Generic.KeyValuePair<int, byte[]>;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>
        /// What an event changed that the batch's reply carries.
        /// </summary>
        [Flags]
        private enum Changes
        {
            None = 0,
            Orders = 1,
            Ports = 2,
        }

        private const int Normal = (int)XameenObject.State.normal;

        /// <summary>
        /// Applies the batch's new events in sequence order, each at its own time. The reply carries
        /// the server time, and the orders, ports and rank when they changed.
        /// </summary>
        private Reply EventBatch(Call call)
        {
            NetworkEventBatch batch = Decode<NetworkEventBatch>(call.body);
            PlayerState player = call.player;
            Changes changes = Changes.None;
            foreach (NetworkEvent each in batch.Events.OrderBy(x => x.SequenceNumber))
            {
                if (each.SequenceNumber <= player.lastSeq)
                    continue;
                Dictionary<string, string> arguments = new Dictionary<string, string>(each.Parameters ?? new Dictionary<string, string>());
                changes |= Apply(call, each.Type, arguments, each.Timestamp > 0 ? each.Timestamp : State.Now);
                // A new level may unlock a caravansary line.
                if (_state.LevelUp(player))
                    changes |= Changes.Ports;
                player.lastSeq = each.SequenceNumber;
            }
            NetworkResultData result = new NetworkResultData { ServerTime = State.Now };
            // One message of the player's inbox a reply, oldest first.
            if (player.inbox.Count > 0)
                result.ServerMessage = player.inbox.Dequeue();
            if ((changes & Changes.Orders) != 0)
                result.Orders = player.orders;
            if ((changes & Changes.Ports) != 0)
                result.Ports = _state.Ports(player);
            int rank = _state.RankOf(player);
            if (rank != player.rank)
                result.Rank = player.rank = rank;
            return Ok(result);
        }

        private Changes Apply(Call call, string type, Dictionary<string, string> arguments, int now)
        {
            PlayerState player = call.player;
            BuildingData building = player.Building(Int(arguments, "buildingId"));
            switch (type)
            {
                case "OnConstruct":
                    return Construct(player, arguments, now);
                case "OnOpen":
                    return Open(player, building);
                case "OnUpgrade":
                    return Upgrade(player, building, Int(arguments, "gems"), now);
                case "OnDestroyBuilding":
                    player.buildings.Remove(building);
                    player.factories.RemoveAll(x => x.BaseData == building);
                    return Changes.None;
                case "OnMove":
                    if (building != null)
                    {
                        building.X = Int(arguments, "x");
                        building.Z = Int(arguments, "z");
                    }
                    return Changes.None;
                case "OnUpdateVariation":
                    if (building != null)
                        building.Variant = Int(arguments, "variation");
                    return Changes.None;
                case "OnOrderDeliver":
                    return Deliver(player, arguments, now);
                case "OnOrderDelete":
                    return DeleteOrder(player, arguments, now);
                case "OnHarborLoadSlot":
                case "OnCoopShipLoadSlot":
                    return LoadSlot(call, arguments, now);
                case "OnHarborCancelConfirmed":
                    if (building == null || building.Type != (int)MapElement.Type.harbor || player.harborShip == null || !player.harborShip.IsCancelled)
                        return Changes.None;
                    player.harborShip = null;
                    player.nextHarborEnrollAt = now;
                    return Changes.Ports;
                case "OnLoadCargo":
                    return LoadCargo(player, building, arguments, now);
                case "OnCargoRewardCollect":
                    return CollectCargoReward(player, building, arguments, now);
                case "OnInviteRewardCollect":
                    CollectInviteReward(player, _state.players.GetValueOrDefault(Long(arguments, "relationId")));
                    return Changes.None;
                case "OnDailyRewardCollect":
                    // One a day, a day after the last, as the client anchors it.
                    if (now < player.dailyRewardLastCollected + 86400)
                        return Changes.None;
                    player.dailyRewardLastCollected += 86400;
                    _state.rules.Fire(player, "player", type, arguments);
                    return Changes.None;
                case "OnPurchase":
                    // Billing answers unpaid here: a purchase is never granted.
                    return Changes.None;
                case "OnProduce":
                    return Produce(player, building, type, arguments, now);
                case "OnCollect":
                    return Collect(player, building, type, arguments, now);
                case "OnIncreaseQueue":
                case "OnIncreaseStorage":
                    return IncreaseSlots(player, building, type, arguments, now);
                default:
                    string instance = Rules.InstanceOf(type, arguments);
                    if (instance != null)
                        _state.rules.Fire(player, instance, type, arguments);
                    return Changes.None;
            }
        }

        private static int Int(Dictionary<string, string> arguments, string key)
        {
            int value;
            int.TryParse(arguments.GetValueOrDefault(key), out value);
            return value;
        }

        private static long Long(Dictionary<string, string> arguments, string key)
        {
            long value;
            long.TryParse(arguments.GetValueOrDefault(key), out value);
            return value;
        }

        /// <summary>
        /// Gems spent (or a rewarded video) bought what was missing: they are taken and the script's
        /// event runs without its check. False when the event did not run.
        /// </summary>
        private bool FirePaid(PlayerState player, string instance, string @event, Dictionary<string, string> arguments)
        {
            int gems = Int(arguments, "gems");
            bool paid = gems > 0 || Int(arguments, "videoGemsGained") > 0;
            if (instance == null || gems > player.pearl)
                return false;
            if (!paid)
                return _state.rules.Fire(player, instance, @event, arguments);
            player.pearl -= Math.Max(0, gems);
            bool done = _state.rules.Fire(player, instance, @event, arguments, true);
            player.ClampToZero();
            return done;
        }

        /// <summary>
        /// The product takes the factory's first free line slot for its requirements (or the gems
        /// that bought them); the first of the line starts at once, the others wait their turn.
        /// </summary>
        private Changes Produce(PlayerState player, BuildingData building, string type, Dictionary<string, string> arguments, int now)
        {
            FactoryData factory = _state.Factory(player, building, now);
            int slot = factory == null ? -1 : factory.ProductLine.FindIndex(x => x.Status == (int)FactoryProduct.State.free);
            int? product = Rules.ProductId(arguments.GetValueOrDefault("product"));
            if (slot < 0 || product == null || !FirePaid(player, Rules.InstanceOf(type, arguments), type, arguments))
                return Changes.None;
            QueueData queued = State.Slot(FactoryProduct.State.wait);
            queued.Id = _state.NextId();
            queued.Product = product.Value;
            factory.ProductLine[slot] = queued;
            if (slot == 0)
                _state.Start(queued, now);
            return Changes.None;
        }

        /// <summary>
        /// The first stored item of the product goes to the warehouse with its xp; a finished product
        /// waiting in the line takes the storage slot freed.
        /// </summary>
        private Changes Collect(PlayerState player, BuildingData building, string type, Dictionary<string, string> arguments, int now)
        {
            FactoryData factory = _state.Factory(player, building, now);
            int slot = factory == null ? -1 : factory.StorageLine.FindIndex(x => x.Status == (int)FactoryProduct.State.storageReady
                && x.Product == Rules.ProductId(arguments.GetValueOrDefault("product")));
            if (slot < 0 || !FirePaid(player, Rules.InstanceOf(type, arguments), type, arguments))
                return Changes.None;
            factory.StorageLine.RemoveAt(slot);
            factory.StorageLine.Add(State.Slot(FactoryProduct.State.storageFree));
            _state.Run(factory, now);
            return Changes.None;
        }

        /// <summary>
        /// One more line or storage slot for the script's cost; a finished product waiting in the line
        /// moves into a new storage slot.
        /// </summary>
        private Changes IncreaseSlots(PlayerState player, BuildingData building, string type, Dictionary<string, string> arguments, int now)
        {
            FactoryData factory = _state.Factory(player, building, now);
            if (factory == null || !_state.rules.Fire(player, Rules.InstanceOf(type, arguments), type, arguments))
                return Changes.None;
            if (type == "OnIncreaseQueue")
                factory.ProductLine.Add(State.Slot(FactoryProduct.State.free));
            else
                factory.StorageLine.Add(State.Slot(FactoryProduct.State.storageFree));
            _state.Run(factory, now);
            return Changes.None;
        }

        /// <summary>
        /// A new building (id chosen by the client) of the kind's @constructionRequirements, under
        /// construction for @constructionTime from the event's time; with no time it is built at once.
        /// </summary>
        private Changes Construct(PlayerState player, Dictionary<string, string> arguments, int now)
        {
            int id = Int(arguments, "buildingId");
            string name = arguments.GetValueOrDefault("type");
            int? type = Rules.BuildingType(name);
            if (type == null || player.Building(id) != null
                || !player.Pay(_state.rules.Requirements("@constructionRequirements", name), Int(arguments, "gems"), false))
                return Changes.None;
            int time = _state.rules.Get("@constructionTime", name).AsInt;
            player.buildings.Add(new BuildingData
            {
                Id = id, Type = type.Value, Variant = Int(arguments, "variation"), X = Int(arguments, "x"), Z = Int(arguments, "z"),
                Level = time > 0 ? 0 : 1, State = time > 0 ? (int)XameenObject.State.underConstruction : Normal,
                StartTime = now, FinishTime = now + time,
            });
            return Changes.None;
        }

        /// <summary>
        /// The player opens a building whose construction or upgrade has ended: one level more, in use.
        /// </summary>
        private Changes Open(PlayerState player, BuildingData building)
        {
            if (building == null || building.State == Normal)
                return Changes.None;
            building.Level += 1;
            building.State = Normal;
            return IsPort(building) ? Changes.Ports : Changes.None;
        }

        /// <summary>
        /// Pays the kind's @upgradeRequirements and runs @upgradeTime; the level goes up when the
        /// player opens it (at once for no time). An obstacle's removal and a port's upgrade count as
        /// completed now, as on the client: their OnUpgradeCompleted gives the xp.
        /// </summary>
        private Changes Upgrade(PlayerState player, BuildingData building, int gems, int now)
        {
            if (building == null || building.State != Normal)
                return Changes.None;
            string name = Rules.BuildingName(building.Type);
            if (!player.Pay(_state.rules.Requirements("@upgradeRequirements", name), gems, false))
                return Changes.None;
            int time = _state.rules.Get("@upgradeTime", name).AsInt;
            building.StartTime = now;
            building.FinishTime = now + time;
            if (time > 0)
                building.State = (int)XameenObject.State.underConstruction;
            else
                building.Level += 1;
            if (IsPort(building) || _state.rules.IsA(name, "obstacle"))
                _state.rules.Fire(player, name, "OnUpgradeCompleted", new Dictionary<string, string>(), true);
            return IsPort(building) ? Changes.Ports : Changes.None;
        }

        private bool IsPort(BuildingData building)
        {
            return _state.rules.IsA(Rules.BuildingName(building.Type), "port");
        }

        /// <summary>
        /// The order (orderId at index) is delivered, once due: its products (or the gems that bought
        /// the missing ones) for its money, xp and reward. A new order takes its index.
        /// </summary>
        private Changes Deliver(PlayerState player, Dictionary<string, string> arguments, int now)
        {
            int slot = player.orders.FindIndex(x => x.Id == Long(arguments, "orderId") && x.Index == Int(arguments, "index"));
            if (slot < 0)
                return Changes.None;
            OrderData order = player.orders[slot];
            if (order.FinishTime > now || !player.Pay(State.ToNames(order.Requirements), Int(arguments, "gems"), Int(arguments, "videoGemsGained") > 0))
                return Changes.None;
            player.money += order.Money;
            player.xp += order.Xp;
            foreach (KeyValuePair<string, int> reward in State.ToNames(order.Reward))
                player.Add(reward.Key, reward.Value);
            player.orderCount += 1;
            player.orders[slot] = _state.NewOrder(player, order.Index);
            return Changes.Orders;
        }

        /// <summary>
        /// The player refuses the order: a new one takes its index, due after its production time.
        /// </summary>
        private Changes DeleteOrder(PlayerState player, Dictionary<string, string> arguments, int now)
        {
            int slot = player.orders.FindIndex(x => x.Id == Long(arguments, "orderId") && x.Index == Int(arguments, "index"));
            if (slot < 0)
                return Changes.None;
            OrderData next = _state.NewOrder(player, player.orders[slot].Index);
            next.FinishTime = now + _state.OrderDelay(next);
            player.orders[slot] = next;
            return Changes.Orders;
        }

        /// <summary>
        /// One slot of a ship's order line (orderLineId) is loaded: the player's own harbor ship while
        /// it is docked, or the coop ship of the player's tribe. A slot takes the line's ProductCount
        /// items through the script's harbor event; gems bought the missing ones.
        /// </summary>
        private Changes LoadSlot(Call call, Dictionary<string, string> arguments, int now)
        {
            PlayerState player = call.player;
            long lineId = Long(arguments, "orderLineId");
            HarborShipData ship = player.harborShip;
            ShipOrderLine line = ship == null ? null : ship.ShipOrderLines.FirstOrDefault(x => x.Id == lineId);
            if (line != null)
            {
                if (now < ship.ArrivalTime || now >= ship.Deadline || !FillSlot(player, "OnHarborLoadSlot", line, arguments))
                    return Changes.None;
                PlayerRecord member = ship.LeaderBoard.TopPlayers.FirstOrDefault(x => x.Id == player.id);
                if (member != null)
                    member.Score += line.ProductCount;
                // A full ship sails off with its players; each may enroll once it could be back.
                if (ship.ShipOrderLines.All(x => x.AvailableSlots <= 0))
                {
                    foreach (PlayerState aboard in ship.LeaderBoard.TopPlayers.Select(x => _state.players[x.Id]).Where(x => x.harborShip == ship))
                    {
                        aboard.harborShip = null;
                        aboard.nextHarborEnrollAt = now + _state.HarborTravelTime(aboard);
                    }
                }
                return Changes.Ports;
            }

            ship = _state.coopShips.GetValueOrDefault(player.tribeId);
            line = ship == null ? null : ship.ShipOrderLines.FirstOrDefault(x => x.Id == lineId);
            if (line == null || !FillSlot(player, "OnCoopShipLoadSlot", line, arguments))
                return Changes.None;
            PlayerRecord loader = ship.LeaderBoard.TopPlayers.FirstOrDefault(x => x.Id == player.id);
            if (loader != null)
                loader.Score += line.ProductCount;
            call.Publish("ship/" + ship.Id, new PortData { BaseData = new BuildingData { Id = Int(arguments, "buildingId") }, CoopShipData = ship });
            if (ship.ShipOrderLines.All(x => x.AvailableSlots <= 0))
                AccomplishCoopShip(call, player.tribeId, ship);
            return Changes.None;
        }

        private bool FillSlot(PlayerState player, string @event, ShipOrderLine line, Dictionary<string, string> arguments)
        {
            if (line.AvailableSlots <= 0)
                return false;
            arguments["product"] = line.ProductType;
            arguments["count"] = line.ProductCount.ToString();
            if (!FirePaid(player, Rules.InstanceOf(@event, arguments), @event, arguments))
                return false;
            line.AvailableSlots -= 1;
            return true;
        }

        /// <summary>
        /// The tribe's coop ship is fully loaded: its proposal gains its score for the tribe, the ship
        /// leaves (the tribe may choose another) and the coop's topic hears of it (912).
        /// </summary>
        private void AccomplishCoopShip(Call call, long tribeId, HarborShipData ship)
        {
            CoopShipProposal proposal = _state.shipProposals[ship.Id];
            proposal.GainedScore = proposal.FinishScore;
            LightTribeRecord tribe = _state.coop.TribesInvolved.FirstOrDefault(x => x.Id == tribeId);
            if (tribe != null)
                tribe.Score += proposal.FinishScore;
            _state.coopShips.Remove(tribeId);
            call.Publish("coop/" + _state.coop.Id, new CoopMQTTNotification { AccomplishedShipProposal = proposal });
        }

        /// <summary>
        /// The caravansary wagon (lineIndex, wagonIndex from 1) waiting for its load is loaded: its
        /// product (or the gems that bought it) for its money and xp. When the whole line is loaded it
        /// leaves for its @lineParams arrivalTime and comes back with new wagons, each bringing a reward.
        /// </summary>
        private Changes LoadCargo(PlayerState player, BuildingData building, Dictionary<string, string> arguments, int now)
        {
            PortLineData line;
            OrderData order = Wagon(player, building, arguments, out line);
            if (order == null || line.ArrivalTime > now || order.Accomplished || order.Reward != null && order.Reward.Count > 0
                || !player.Pay(State.ToNames(order.Requirements), Int(arguments, "gems"), Int(arguments, "videoGemsGained") > 0))
                return Changes.None;
            player.money += order.Money;
            player.xp += order.Xp;
            order.Accomplished = true;
            if (line.Orders.All(x => x.Accomplished))
            {
                line.ArrivalTime = now + _state.rules.LineParams("caravansary")[line.Position - 1]["arrivalTime"].AsInt;
                line.Orders = _state.NewCargoOrders(player, line.Position, true);
            }
            return Changes.Ports;
        }

        private Changes CollectCargoReward(PlayerState player, BuildingData building, Dictionary<string, string> arguments, int now)
        {
            PortLineData line;
            OrderData order = Wagon(player, building, arguments, out line);
            if (order == null || line.ArrivalTime > now || order.Reward == null || order.Reward.Count == 0)
                return Changes.None;
            foreach (KeyValuePair<string, int> reward in State.ToNames(order.Reward))
                player.Add(reward.Key, reward.Value);
            order.Reward = new Dictionary<int, int>();
            return Changes.Ports;
        }

        private static OrderData Wagon(PlayerState player, BuildingData building, Dictionary<string, string> arguments, out PortLineData line)
        {
            line = building == null || building.Type != (int)MapElement.Type.caravansary ? null
                : player.caravanLines.FirstOrDefault(x => x.Position == Int(arguments, "lineIndex"));
            return line == null ? null : line.Orders.FirstOrDefault(x => x.Index == Int(arguments, "wagonIndex"));
        }

        /// <summary>
        /// The inviter collects the next phase reached by the player it invited: the script's
        /// @invitationGemsForInviter of that phase.
        /// </summary>
        private void CollectInviteReward(PlayerState player, PlayerState invitee)
        {
            if (invitee == null || invitee.invitedBy != player.id || invitee.invitationRewardPhase >= _state.rules.InvitationPhase(invitee.level))
                return;
            invitee.invitationRewardPhase += 1;
            player.pearl += _state.rules.Get("@invitationGemsForInviter", "player", invitee.invitationRewardPhase).AsInt;
        }
    }
}
