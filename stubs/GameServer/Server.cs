// Stand-in for the game's server: its HTTP API on 127.0.0.1, each answer computed from the request and the state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Thrift;
using Thrift.Protocol;
using Thrift.Protocol.Entities;
using Thrift.Transport;
using Reply = System.Collections.Generic.KeyValuePair<int, byte[]>;

namespace GameServer
{
    /// <summary>
    /// The game server stand-in: HTTP endpoints (form or Thrift compact bodies in, Thrift compact out,
    /// session by the "sid" cookie), the MQTT broker, and a clock that ends the coop. Tests start it
    /// in-process on free ports.
    /// </summary>
    public partial class Server : IDisposable
    {
        /// <summary>
        /// One request: its form or Thrift body, the player of its session, and what it publishes.
        /// </summary>
        private class Call
        {
            public byte[] body;
            public PlayerState player;
            public string cookie;
            public readonly List<KeyValuePair<string, byte[]>> messages = new List<KeyValuePair<string, byte[]>>();
            private Dictionary<string, string> _form;

            public Dictionary<string, string> Form
            {
                get
                {
                    if (_form == null)
                    {
                        _form = new Dictionary<string, string>();
                        foreach (string pair in System.Text.Encoding.UTF8.GetString(body).Split('&', StringSplitOptions.RemoveEmptyEntries))
                        {
                            string[] parts = pair.Split('=', 2);
                            _form[WebUtility.UrlDecode(parts[0])] = parts.Length > 1 ? WebUtility.UrlDecode(parts[1]) : string.Empty;
                        }
                    }
                    return _form;
                }
            }

            public long Long(string key)
            {
                long value;
                if (!Form.ContainsKey(key) || !long.TryParse(Form[key], out value))
                    throw new BadRequest();
                return value;
            }

            public void Publish(string topic, Thrift.TBase message)
            {
                messages.Add(new KeyValuePair<string, byte[]>(topic, Encode(message)));
            }
        }

        /// <summary>
        /// A body or form field that cannot be read: answered with 400.
        /// </summary>
        private class BadRequest : Exception
        {
        }

        private static readonly byte[] StopByte = { 0 };
        private const string TribeChange = "[TRIBE_CHANGE_NOTIFICATION]";
        private readonly Dictionary<string, Func<Call, Reply>> _routes;
        private HttpListener _listener;
        private Broker _broker;
        private State _state;
        private Timer _clock;

        public Server()
        {
            _routes = new Dictionary<string, Func<Call, Reply>>
            {
                { "player/load", Load },
                { "player/recover", Recover },
                { "event/batch", EventBatch },
                { "profile/updateKey", UpdateKey },
                { "tribe/create", TribeCreate },
                { "tribe/current", c => c.player.tribeId == 0 ? Status(404) : Ok(_state.ToTribeData(_state.tribes[c.player.tribeId])) },
                { "tribe/profileById", TribeProfile },
                { "tribe/joinrequest", TribeJoinRequest },
                { "tribe/accept", TribeAccept },
                { "tribe/kick", TribeKick },
                { "tribe/promote", c => TribeRole(c, Tribe.Role.member, Tribe.Role.Viceroy) },
                { "tribe/demote", c => TribeRole(c, Tribe.Role.Viceroy, Tribe.Role.member) },
                { "relation/search", RelationSearch },
                { "relation/friends", Friends },
                { "relation/invitees", Invitees },
                { "relation/addFriend", AddFriend },
                { "relation/removeFriend", RemoveFriend },
                { "ranking/board", RankingBoard },
                { "harbor/pull", c => Ok(new CargoData { Success = true, Ports = _state.Ports(c.player) }) },
                { "harbor/enroll", c => Enroll(c, false) },
                { "harbor/skipDelayAndEnroll", c => Enroll(c, true) },
                { "donation/requestForDonation", DonationRequestFor },
                { "donation/donateOneItem", Donate },
                { "donation/update", Donate },
                { "donation/collectById", c => Collect(c, _state.donations.GetValueOrDefault(c.Long("donationRequestId"))) },
                { "donation/collect", c => Collect(c, Current(c.player)) },
                { "donation/getCurrent", DonationCurrent },
                { "coop/current", CoopCurrent },
                { "coop/choose", CoopChoose },
                { "v1/upload", UploadLog },
            };
        }

        public int HttpPort { get; private set; }
        public int MqttPort { get; private set; }
        public string BaseUrl { get { return "http://127.0.0.1:" + HttpPort + "/"; } }

        /// <summary>
        /// Where each request is logged ("POST path -> status"); null for none.
        /// </summary>
        public TextWriter Log { get; set; }

        /// <summary>
        /// Starts the broker and the HTTP listener; a port of 0 picks a free loopback port.
        /// </summary>
        public void Start(int httpPort = 0, int mqttPort = 0)
        {
            _state = new State(new Rules(Path.Combine(AppContext.BaseDirectory, "Resources", "Texts", "script.txt")));
            MqttPort = mqttPort != 0 ? mqttPort : FreePort();
            _broker = new Broker();
            _broker.Start(MqttPort);
            for (int attempt = 0; ; attempt++)
            {
                HttpPort = httpPort != 0 ? httpPort : FreePort();
                _listener = new HttpListener();
                _listener.Prefixes.Add(BaseUrl);
                try
                {
                    _listener.Start();
                    break;
                }
                catch (HttpListenerException) when (httpPort == 0 && attempt < 5)
                {
                    // The free port was taken in between: pick another.
                }
            }
            Task.Run(Listen);
            _clock = new Timer(_ => Tick(), null, 1000, 1000);
        }

        /// <summary>
        /// Whether a client has subscribed the topic on the broker (a test publishes to it after that).
        /// </summary>
        public bool Subscribed(string topic)
        {
            return _broker.Subscribed(topic);
        }

        public void Stop()
        {
            if (_clock != null)
                _clock.Dispose();
            _clock = null;
            if (_listener != null)
                _listener.Close();
            _listener = null;
            if (_broker != null)
                _broker.Dispose();
            _broker = null;
        }

        public void Dispose()
        {
            Stop();
        }

        /// <summary>
        /// Changes the kept state under its lock, as an operator would (a test gives a player levels).
        /// </summary>
        public void Change(Action<State> change)
        {
            lock (_state)
                change(_state);
        }

        private static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private async Task Listen()
        {
            HttpListener listener = _listener;
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Serve(context));
            }
        }

        private void Serve(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath.Trim('/');
            Call call = new Call();
            Reply reply;
            try
            {
                using (MemoryStream body = new MemoryStream())
                {
                    context.Request.InputStream.CopyTo(body);
                    call.body = body.ToArray();
                }
                Func<Call, Reply> handler;
                if (!_routes.TryGetValue(path, out handler))
                {
                    reply = Status(404);
                }
                else
                {
                    lock (_state)
                    {
                        Cookie cookie = context.Request.Cookies["sid"];
                        call.player = _state.BySession(cookie == null ? null : cookie.Value);
                        if (call.player == null && path != "player/load" && path != "player/recover" && path != "v1/upload")
                        {
                            reply = Status(401);
                        }
                        else
                        {
                            if (call.player != null)
                                call.player.lastActive = State.Now;
                            reply = handler(call);
                        }
                    }
                    foreach (KeyValuePair<string, byte[]> message in call.messages)
                        _broker.Publish(message.Key, message.Value);
                }
            }
            catch (BadRequest)
            {
                reply = Status(400);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("game server: " + path + ": " + e);
                reply = Status(500);
            }
            if (Log != null)
                Log.WriteLine(context.Request.HttpMethod + " " + path + " -> " + reply.Key);
            try
            {
                if (call.cookie != null)
                    context.Response.AppendHeader("Set-Cookie", "sid=" + call.cookie + "; Path=/");
                context.Response.StatusCode = reply.Key;
                context.Response.ContentType = "application/x-thrift";
                context.Response.ContentLength64 = reply.Value.Length;
                context.Response.OutputStream.Write(reply.Value, 0, reply.Value.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
                // The client went away.
            }
        }

        private static byte[] Encode(Thrift.TBase message)
        {
            TMemoryBuffer buffer = new TMemoryBuffer();
            message.Write(new TCompactProtocol(buffer));
            return buffer.GetBuffer();
        }

        /// <summary>
        /// Reads one struct of the body and ignores what follows it.
        /// </summary>
        private static T Decode<T>(byte[] body) where T : Thrift.TBase, new()
        {
            T message = new T();
            try
            {
                message.Read(new TCompactProtocol(new TMemoryBuffer(body)));
            }
            catch (Exception)
            {
                throw new BadRequest();
            }
            return message;
        }

        private static Reply Ok(Thrift.TBase message)
        {
            return new Reply(200, Encode(message));
        }

        /// <summary>
        /// A status with a body of one Thrift STOP byte, which decodes as an empty struct.
        /// </summary>
        private static Reply Status(int code)
        {
            return new Reply(code, StopByte);
        }

        private Reply Load(Call call)
        {
            string salt;
            if (!call.Form.TryGetValue("salt", out salt) || salt.Length == 0)
                return Status(400);
            PlayerState player = _state.FindOrCreate(salt);
            call.cookie = Guid.NewGuid().ToString("N");
            _state.sessions[call.cookie] = player.id;
            string visit;
            if (!call.Form.TryGetValue("visit", out visit))
                return Ok(_state.ToLoadData(player));
            // A visit (form visit: the city owner's name) answers the owner's city, and the owner
            // is told who came with a link to visit back (inbox message 16, map visit).
            PlayerState owner = _state.players.Values.FirstOrDefault(x => x.name == visit);
            if (owner == null)
                return Status(404);
            owner.inbox.Enqueue(new InboxMessage(_state.NextId(), player.id, player.name, 16, "renlato://?mapvisit=" + Uri.EscapeDataString(player.name),
                string.Empty, player.name + " visited your city.", State.Now, State.Now + 7 * 24 * 3600));
            return Ok(_state.ToLoadData(owner));
        }

        /// <summary>
        /// A bug report's compressed log files (the body, from any device): kept under a new key,
        /// which is the answer, as UTF-8 text.
        /// </summary>
        private Reply UploadLog(Call call)
        {
            string key = Guid.NewGuid().ToString("N");
            _state.logs[key] = call.body;
            return new Reply(200, Encoding.UTF8.GetBytes(key));
        }

        /// <summary>
        /// An account by its user name (the player's name) and password (its "password" setting, set
        /// through profile/updateKey): the body is the account's salt as UTF-8 text, which the device
        /// then loads it by.
        /// </summary>
        private Reply Recover(Call call)
        {
            string user = call.Form.GetValueOrDefault("user");
            string pass = call.Form.GetValueOrDefault("pass");
            PlayerState player = _state.players.Values.FirstOrDefault(x => x.name == user && !string.IsNullOrEmpty(pass) && x.settings.GetValueOrDefault("password") == pass);
            return player == null ? Status(404) : new Reply(200, Encoding.UTF8.GetBytes(player.salt));
        }

        /// <summary>
        /// Keeps one of the player's profile settings (form key, value); LoadData.SettingsData
        /// carries them.
        /// </summary>
        private Reply UpdateKey(Call call)
        {
            string key = call.Form.GetValueOrDefault("key", string.Empty);
            if (key.Length == 0)
                return Status(400);
            call.player.settings[key] = call.Form.GetValueOrDefault("value", string.Empty);
            return Status(200);
        }

        private Reply TribeCreate(Call call)
        {
            PlayerState player = call.player;
            string name = call.Form.GetValueOrDefault("name", string.Empty).Trim();
            int gems = (int)call.Long("gems");
            if (name.Length == 0 || gems < 0)
                return Status(400);
            if (_state.tribes.Values.Any(x => string.Equals(x.name, name, StringComparison.OrdinalIgnoreCase)))
                return Status(409);
            Dictionary<string, string> none = new Dictionary<string, string>();
            bool affordable = _state.rules.Check(player, "tribe", "OnCreate", none);
            if (player.tribeId != 0 || player.pearl < gems || !affordable && gems == 0)
                return Status(403);
            // Gems bought what was missing: the event runs anyway and nothing goes below zero.
            player.pearl -= gems;
            _state.rules.Fire(player, "tribe", "OnCreate", none, true);
            player.ClampToZero();
            TribeState tribe = new TribeState
            {
                id = _state.NextId(), name = name, description = call.Form.GetValueOrDefault("description", string.Empty),
                status = (int)(call.Form.ContainsKey("status") ? call.Long("status") : 2), createdAt = State.Now, lastChangedAt = State.Now,
            };
            tribe.members.Add(player.id);
            _state.tribes[tribe.id] = tribe;
            _state.coop.TribesInvolved.Add(new LightTribeRecord { Id = tribe.id, Score = 0 });
            player.tribeId = tribe.id;
            return Ok(_state.ToTribeData(tribe));
        }

        private Reply TribeProfile(Call call)
        {
            TribeState tribe;
            if (!_state.tribes.TryGetValue(call.Long("tribeId"), out tribe))
                return Status(404);
            return Ok(_state.ToTribeData(tribe));
        }

        /// <summary>
        /// Stores the request and tells the tribe's leader (UserMQTTNotification type 1, inbox change).
        /// </summary>
        private Reply TribeJoinRequest(Call call)
        {
            TribeState tribe;
            if (!_state.tribes.TryGetValue(call.Long("tribeId"), out tribe))
                return Status(404);
            if (call.player.tribeId != 0)
                return Status(403);
            if (!tribe.joinRequests.Contains(call.player.id))
                tribe.joinRequests.Add(call.player.id);
            UserMQTTNotification notification = new UserMQTTNotification(1) { Int1 = (int)call.player.id, Str1 = call.player.name };
            call.Publish("user/" + tribe.members[0], notification);
            return Status(200);
        }

        /// <summary>
        /// The leader accepts a join request (form playerId): the player becomes a member and the
        /// tribe's chat hears that the tribe changed.
        /// </summary>
        private Reply TribeAccept(Call call)
        {
            TribeState tribe;
            long id = call.Long("playerId");
            if (!_state.tribes.TryGetValue(call.player.tribeId, out tribe) || tribe.members[0] != call.player.id)
                return Status(403);
            if (!tribe.joinRequests.Remove(id))
                return Status(404);
            PlayerState member = _state.players[id];
            if (member.tribeId != 0)
                return Status(409);
            member.tribeId = tribe.id;
            tribe.members.Add(id);
            tribe.lastChangedAt = State.Now;
            PublishTribeChange(call, tribe);
            return Ok(_state.ToTribeData(tribe));
        }

        /// <summary>
        /// A member of a lower rank leaves the tribe (form playerId), kicked by a Viceroy or the King.
        /// </summary>
        private Reply TribeKick(Call call)
        {
            long id = call.Long("playerId");
            TribeState tribe = TribeOf(call.player, id);
            if (tribe == null || RoleRank(tribe.Role(call.player.id)) <= RoleRank(tribe.Role(id)))
                return Status(403);
            tribe.members.Remove(id);
            tribe.viceroys.Remove(id);
            _state.players[id].tribeId = 0;
            return TribeChanged(call, tribe);
        }

        /// <summary>
        /// The King makes a member (form playerId) of role from one of role to: promote to Viceroy,
        /// demote to member.
        /// </summary>
        private Reply TribeRole(Call call, Tribe.Role from, Tribe.Role to)
        {
            long id = call.Long("playerId");
            TribeState tribe = TribeOf(call.player, id);
            if (tribe == null || tribe.Role(call.player.id) != Tribe.Role.King || tribe.Role(id) != from)
                return Status(403);
            if (to == Tribe.Role.Viceroy)
                tribe.viceroys.Add(id);
            else
                tribe.viceroys.Remove(id);
            return TribeChanged(call, tribe);
        }

        /// <summary>
        /// The player's tribe when the other player is another member of it, else null.
        /// </summary>
        private TribeState TribeOf(PlayerState player, long memberId)
        {
            TribeState tribe;
            if (!_state.tribes.TryGetValue(player.tribeId, out tribe) || memberId == player.id || !tribe.members.Contains(memberId))
                return null;
            return tribe;
        }

        private static int RoleRank(Tribe.Role role)
        {
            return role == Tribe.Role.King ? 2 : role == Tribe.Role.Viceroy ? 1 : 0;
        }

        /// <summary>
        /// The tribe's chat hears that it changed; the answer is the tribe as it is now.
        /// </summary>
        private Reply TribeChanged(Call call, TribeState tribe)
        {
            tribe.lastChangedAt = State.Now;
            PublishTribeChange(call, tribe);
            return Ok(_state.ToTribeData(tribe));
        }

        private void PublishTribeChange(Call call, TribeState tribe)
        {
            ChatMessageData change = new ChatMessageData { Id = Guid.NewGuid().ToString(), Player = call.player.Record(), Message = TribeChange, Timestamp = State.Now };
            call.Publish("tribe/" + tribe.id, change);
        }

        private Reply RelationSearch(Call call)
        {
            string query = call.Form.GetValueOrDefault("query", string.Empty).Trim();
            IEnumerable<PlayerState> found = query == "recentplayers"
                ? _state.players.Values.OrderByDescending(x => x.lastActive)
                : _state.players.Values.Where(x => query.Length > 0 && x.name.Contains(query, StringComparison.OrdinalIgnoreCase));
            PlayerRecordList list = new PlayerRecordList { Players = found.Where(x => x != call.player).Take(20).Select(x => x.Record()).ToList() };
            return Ok(list);
        }

        private Reply RemoveFriend(Call call)
        {
            PlayerState friend;
            if (!_state.players.TryGetValue(call.Long("friendPlayerId"), out friend))
                return Status(404);
            call.player.friends.Remove(friend.id);
            friend.friends.Remove(call.player.id);
            return Status(200);
        }

        private Reply AddFriend(Call call)
        {
            PlayerState friend;
            if (!_state.players.TryGetValue(call.Long("friendPlayerId"), out friend) || friend.id == call.player.id)
                return Status(404);
            call.player.friends.Add(friend.id);
            friend.friends.Add(call.player.id);
            return Status(200);
        }

        /// <summary>
        /// The player's friends with their xp (Score), league points and orders delivered. No gifts are
        /// kept here, so none was received.
        /// </summary>
        private Reply Friends(Call call)
        {
            List<PlayerRecord> records = call.player.friends.Select(x => _state.players[x].Record()).ToList();
            foreach (PlayerRecord record in records)
                record.LastGiftReceivedAt = 0;
            return Ok(new PlayerRecordList { Players = records });
        }

        /// <summary>
        /// The players the player invited, each with the invitation phases it reached and those the
        /// player collected: a bare compact list of InvitedPlayerRecord.
        /// </summary>
        private Reply Invitees(Call call)
        {
            List<PlayerState> invitees = _state.players.Values.Where(x => x.invitedBy == call.player.id).ToList();
            TMemoryBuffer buffer = new TMemoryBuffer();
            TCompactProtocol protocol = new TCompactProtocol(buffer);
            protocol.WriteListBegin(new TList(TType.Struct, invitees.Count));
            foreach (PlayerState invitee in invitees)
            {
                InvitedPlayerRecord record = new InvitedPlayerRecord
                {
                    Id = invitee.id, Name = invitee.name, InvitedPlayerPhase = _state.rules.InvitationPhase(invitee.level),
                    InvitationRewardCollectPhase = invitee.invitationRewardPhase,
                };
                record.Write(protocol);
            }
            protocol.WriteListEnd();
            return new Reply(200, buffer.GetBuffer());
        }

        /// <summary>
        /// A board of the players by xp, league points or likes, or of the tribes (form board, length,
        /// nears): the first length players, and the player (its tribe) with up to nears on each side.
        /// </summary>
        private Reply RankingBoard(Call call)
        {
            Func<PlayerState, int> score;
            switch (call.Form.GetValueOrDefault("board"))
            {
                case "xp": score = x => x.xp; break;
                case "league": score = x => x.leaguePoints; break;
                case "like": score = x => x.likes; break;
                case "tribe": score = null; break;
                default: return Status(404);
            }
            int length = (int)call.Long("length");
            int nears = (int)call.Long("nears");
            List<PlayerRecord> board = score == null ? TribeBoard() : _state.players.Values.OrderByDescending(score).ThenBy(x => x.id).Select((x, i) =>
            {
                PlayerRecord record = x.Record();
                record.Score = score(x);
                record.Rank = i + 1;
                return record;
            }).ToList();
            int mine = board.FindIndex(x => x.Id == (score == null ? call.player.tribeId : call.player.id));
            int first = Math.Max(0, mine - nears);
            return Ok(new RankingData { TopPlayers = board.Take(length).ToList(), NearPlayers = board.Skip(first).Take(mine - first + nears + 1).ToList() });
        }

        /// <summary>
        /// The tribes by their score (their members' xp, as TribeData holds it), each a row of the
        /// board: the tribe's id, name, level, score and rank.
        /// </summary>
        private List<PlayerRecord> TribeBoard()
        {
            return _state.tribes.Values.Select(_state.ToTribeData).OrderByDescending(x => x.Score).ThenBy(x => x.Id)
                .Select((x, i) => new PlayerRecord((int)x.Id, x.Name) { Level = x.Level, Score = (int)x.Score, Rank = i + 1 }).ToList();
        }

        /// <summary>
        /// A ship for the player's harbor (form buildingId) when it has none: once NextHarborEnrollAt
        /// has come, or before it (skip) for the gems the wait is worth (time_to_gems), which the form's
        /// gems must cover. A ship still on its way takes the player on board with its other players,
        /// else a new one comes. The answer holds the harbor's port; a refusal is a CargoData without Success.
        /// A harbor whose unlock work is done is open, though its OnOpen may come in a later batch.
        /// </summary>
        private Reply Enroll(Call call, bool skip)
        {
            PlayerState player = call.player;
            BuildingData harbor = player.Building((int)call.Long("buildingId"));
            int gems = skip ? (int)call.Long("gems") : 0;
            if (harbor == null || harbor.Type != (int)MapElement.Type.harbor || harbor.Level == 0 && (harbor.State == Normal || harbor.FinishTime > State.Now) || _state.HarborPort(player).HarborData != null)
                return Ok(new CargoData { Success = false });
            int wait = player.nextHarborEnrollAt - State.Now;
            if (wait > 0 && (!skip || gems < _state.rules.TimeToGems(wait) || gems > player.pearl))
                return Ok(new CargoData { Success = false });
            if (wait > 0)
                player.pearl -= gems;
            player.harborShip = _state.players.Values.Select(x => x.harborShip).FirstOrDefault(x => x != null && x.ArrivalTime > State.Now);
            if (player.harborShip == null)
                player.harborShip = _state.NewHarborShip(player, State.Now);
            else
                _state.Board(player.harborShip, player);
            return Ok(new CargoData { Success = true, Ports = new List<PortData> { _state.HarborPort(player) } });
        }

        /// <summary>
        /// Stores a new request of the player's and shows its card in the tribe's chat.
        /// </summary>
        private Reply DonationRequestFor(Call call)
        {
            ChatMessageData asked = Decode<ChatMessageData>(call.body);
            PlayerState player = call.player;
            if (asked.DonationRequest == null || asked.DonationRequest.MaxValue <= 0)
                return Status(400);
            DonationState last = Current(player);
            int delay = _state.rules.Get("@requestDelayTime", "tribe").AsInt;
            if (player.tribeId == 0 || last != null && State.Now < last.request.CreatedAt + delay)
                return Status(403);
            DonationRequest request = new DonationRequest(asked.DonationRequest.Product, 0, asked.DonationRequest.MaxValue, State.Now, player.Record());
            request.Id = _state.NextId();
            request.IsCollected = false;
            DonationState donation = new DonationState { request = request, tribeId = player.tribeId, cardId = asked.Id ?? Guid.NewGuid().ToString() };
            _state.donations[request.Id] = donation;
            return Ok(PublishCard(call, donation));
        }

        private ChatMessageData PublishCard(Call call, DonationState donation)
        {
            ChatMessageData card = new ChatMessageData
            {
                Id = donation.cardId, Player = donation.request.Owner, Message = string.Empty,
                DonationRequest = donation.request, Timestamp = donation.request.CreatedAt,
            };
            call.Publish("tribe/" + donation.tribeId, card);
            return card;
        }

        /// <summary>
        /// One item from the donor to a tribe mate's request; the donor's storage loses it through the
        /// script's tribe.OnDonate, as on the client.
        /// </summary>
        private Reply Donate(Call call)
        {
            ChatMessageData message = Decode<ChatMessageData>(call.body);
            if (message.DonationRequest == null)
                return Status(400);
            DonationState donation = _state.donations.GetValueOrDefault(message.DonationRequest.Id);
            if (donation == null)
                return Status(404);
            DonationRequest request = donation.request;
            PlayerState donor = call.player;
            if (donor.tribeId != donation.tribeId)
                return Status(403);
            if (request.Owner.Id == donor.id || request.IsCollected || request.CurrentValue >= request.MaxValue)
                return Status(409);
            string product = Rules.ProductName(request.Product);
            Dictionary<string, string> arguments = new Dictionary<string, string> { { "product", product }, { "count", "1" } };
            if (product != null && !_state.rules.Fire(donor, "tribe", "OnDonate", arguments))
                return Status(403);
            request.CurrentValue += 1;
            donor.donationCount += 1;
            _state.tribes[donation.tribeId].donatesNumber += 1;
            return Ok(PublishCard(call, donation));
        }

        /// <summary>
        /// The player's newest request that is not collected yet, or null.
        /// </summary>
        private DonationState Current(PlayerState player)
        {
            return _state.donations.Values.Where(x => x.request.Owner.Id == player.id && !x.request.IsCollected)
                .OrderByDescending(x => x.request.Id).FirstOrDefault();
        }

        private Reply DonationCurrent(Call call)
        {
            DonationState donation = Current(call.player);
            return donation == null ? Status(404) : Ok(donation.request);
        }

        private Reply Collect(Call call, DonationState donation)
        {
            if (donation == null)
                return Status(404);
            DonationRequest request = donation.request;
            if (request.Owner.Id != call.player.id)
                return Status(403);
            if (request.IsCollected)
                return Status(409);
            request.IsCollected = true;
            request.CollectedAt = State.Now;
            string product = Rules.ProductName(request.Product);
            if (product != null)
                call.player.storage[product] = call.player.storage.GetValueOrDefault(product) + request.CurrentValue;
            PublishCard(call, donation);
            return Ok(request);
        }

        /// <summary>
        /// The running coop, for a player whose tribe takes part in it.
        /// </summary>
        private Reply CoopCurrent(Call call)
        {
            return call.player.tribeId == 0 ? Status(404) : Ok(_state.coop);
        }

        /// <summary>
        /// The player's tribe takes a proposal: a coop ship is built from its products, and the coop's
        /// topic hears of both.
        /// </summary>
        private Reply CoopChoose(Call call)
        {
            long tribeId = call.player.tribeId;
            CoopShipProposal proposal = _state.coop.ShipProposals.FirstOrDefault(x => x.Id == call.Long("proposalId"));
            if (tribeId == 0 || State.Now >= _state.coop.EndTime || _state.coopShips.ContainsKey(tribeId))
                return Status(406);
            if (proposal == null)
                return Status(404);
            if (proposal.AssignedToTribeId != 0)
                return Status(409);
            proposal.AssignedToTribeId = (int)tribeId;
            HarborShipData ship = _state.NewCoopShip(proposal, _state.tribes[tribeId]);
            _state.coopShips[tribeId] = ship;
            CoopMQTTNotification notification = new CoopMQTTNotification { NewChosenShipProposal = proposal, NewChosenShipData = ship };
            call.Publish("coop/" + _state.coop.Id, notification);
            return Ok(ship);
        }

        /// <summary>
        /// Each second: once the coop has ended, each tribe that took part gets its reward on the
        /// coop's topic (913): its score, which its members may collect, and its members' levels.
        /// </summary>
        private void Tick()
        {
            Call call = new Call();
            lock (_state)
            {
                if (_state.coopEnded || State.Now < _state.coop.EndTime)
                    return;
                _state.coopEnded = true;
                foreach (LightTribeRecord each in _state.coop.TribesInvolved)
                {
                    List<PlayerState> members = _state.tribes[each.Id].members.Select(x => _state.players[x]).ToList();
                    foreach (PlayerState member in members)
                        member.uncollectedCoopRewardPoint = each.Score;
                    int levels = members.Sum(x => x.level);
                    CoopRewardData reward = new CoopRewardData(levels, levels / members.Count, (int)each.Score, (int)each.Id, _state.coop.Id);
                    call.Publish("coop/" + _state.coop.Id, new CoopMQTTNotification { CoopReward = reward });
                }
            }
            try
            {
                foreach (KeyValuePair<string, byte[]> message in call.messages)
                    _broker.Publish(message.Key, message.Value);
            }
            catch (Exception)
            {
                // The server is stopping.
            }
        }
    }
}
