using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

/// <summary>
/// The tribe, its chat and donations, the club's friends and invitations, and the profile: the game
/// against the server stand-in, with a second player that talks to the server and its broker itself.
/// </summary>
public class SocialTests
{
    /// <summary>
    /// A second player: its own session over HTTP and its own broker client, which keeps what it hears.
    /// Its calls run off the game's loop, whose thread they would otherwise wait on.
    /// </summary>
    internal class Peer : System.IDisposable
    {
        private readonly System.Net.Http.HttpClient _http;
        /// <summary>
        /// Base address of the server; request paths are appended to it directly.
        /// </summary>
        private readonly string _url;
        private readonly MQTTnet.Client.IMqttClient _mqtt;
        /// <summary>
        /// Filled once from the player/load reply; its Id and Name identify this peer in chat
        /// lines, in server state lookups and in searches.
        /// </summary>
        public readonly Thrift.LoadData data;
        /// <summary>
        /// Every broker message on any subscribed topic, with its topic and raw payload; a
        /// concurrent queue because the client's handler adds to it off the test thread while tests
        /// read it.
        /// </summary>
        public readonly ConcurrentQueue<KeyValuePair<string, byte[]>> heard = new ConcurrentQueue<KeyValuePair<string, byte[]>>();

        public Peer(GameServer.Server server, string salt)
        {
            _url = server.BaseUrl;
            // The cookie container carries the cookies the server sets across this peer's
            // requests, keeping its session apart from the game's and from other peers'.
            _http = new System.Net.Http.HttpClient(new System.Net.Http.HttpClientHandler { CookieContainer = new System.Net.CookieContainer() });
            // Loads the player before the broker client exists. The salt makes each peer a
            // distinct player and is reused as its MQTT client id, so peers in one test are given
            // different salts. Only the reply body is read; its status is not checked.
            data = Read(new Thrift.LoadData(), Post("player/load", "salt=" + salt).Value);
            _mqtt = new MQTTnet.MqttFactory().CreateMqttClient();
            // Attached before connecting; it queues every message received whatever the topic, so
            // Lines and the tests filter by topic afterwards.
            _mqtt.ApplicationMessageReceived += (sender, e) => heard.Enqueue(new KeyValuePair<string, byte[]>(e.ApplicationMessage.Topic, e.ApplicationMessage.Payload));
            Task.Run(() => _mqtt.ConnectAsync(new MQTTnet.Client.MqttClientOptionsBuilder().WithClientId(salt).WithTcpServer("127.0.0.1", server.MqttPort).Build())).Wait();
        }

        /// <summary>
        /// Form posts: the string is sent as raw UTF-8 bytes, with no encoding of its values, as in
        /// "name=" + name.
        /// </summary>
        public KeyValuePair<int, byte[]> Post(string path, string form)
        {
            return Post(path, System.Text.Encoding.UTF8.GetBytes(form));
        }

        /// <summary>
        /// Thrift posts: the body is the compact encoding made by Write.
        /// </summary>
        public KeyValuePair<int, byte[]> Post(string path, Thrift.TBase body)
        {
            return Post(path, Write(body));
        }

        /// <summary>
        /// Returns the status code and the whole reply body. A non-success status does not throw,
        /// which lets tests assert codes such as 409.
        /// </summary>
        private KeyValuePair<int, byte[]> Post(string path, byte[] body)
        {
            // Run on the thread pool and waited with Result, so the awaits never resume on the
            // calling thread.
            return Task.Run(async () =>
            {
                System.Net.Http.HttpResponseMessage response = await _http.PostAsync(_url + path, new System.Net.Http.ByteArrayContent(body));
                return new KeyValuePair<int, byte[]>((int)response.StatusCode, await response.Content.ReadAsByteArrayAsync());
            }).Result;
        }

        /// <summary>
        /// Creates a tribe led by this peer, paying no gems; the reply is decoded as TribeData
        /// whatever its status.
        /// </summary>
        public Thrift.TribeData CreateTribe(string name)
        {
            return Read(new Thrift.TribeData(), Post("tribe/create", "name=" + name + "&description=x&gems=0").Value);
        }

        public void Listen(string topic)
        {
            // Blocks until the subscribe call completes; from then on messages on the topic land
            // in heard.
            Task.Run(() => MQTTnet.Client.MqttClientExtensions.SubscribeAsync(_mqtt, topic, MQTTnet.Protocol.MqttQualityOfServiceLevel.AtLeastOnce)).Wait();
        }

        public void Say(string topic, string text)
        {
            // A new Guid per line keeps ids distinct; the sender is this peer's loaded id and
            // name, so the game shows the peer as the author.
            Thrift.ChatMessageData message = new Thrift.ChatMessageData
            {
                Id = System.Guid.NewGuid().ToString(), Player = new Thrift.PlayerRecord((int)data.Id, data.Name), Message = text,
            };
            // Publishes the compact-encoded line and blocks until the publish call completes. If
            // the peer listens on the same topic, it may hear its own line too.
            Task.Run(() => _mqtt.PublishAsync(new[] { new MQTTnet.MqttApplicationMessage { Topic = topic, Payload = Write(message) } })).Wait();
        }

        /// <summary>
        /// The chat lines heard on the topic.
        /// </summary>
        public IEnumerable<Thrift.ChatMessageData> Lines(string topic)
        {
            // Lazy: each enumeration walks a moment-in-time snapshot of the queue, so polling this
            // inside RunUntil sees lines heard since the last poll.
            return heard.Where(x => x.Key == topic).Select(x => Read(new Thrift.ChatMessageData(), x.Value));
        }

        /// <summary>
        /// Fills the given instance from compact-protocol bytes and returns that same instance, so
        /// the caller picks the type by the instance it passes.
        /// </summary>
        public static T Read<T>(T message, byte[] bytes) where T : Thrift.TBase
        {
            message.Read(new Thrift.Protocol.TCompactProtocol(new Thrift.Transport.TMemoryBuffer(bytes)));
            return message;
        }

        /// <summary>
        /// Compact protocol, matching Read.
        /// </summary>
        private static byte[] Write(Thrift.TBase message)
        {
            Thrift.Transport.TMemoryBuffer buffer = new Thrift.Transport.TMemoryBuffer();
            message.Write(new Thrift.Protocol.TCompactProtocol(buffer));
            return buffer.GetBuffer();
        }

        public void Dispose()
        {
            // The broker client is disposed before the HTTP client; both are closed when each
            // test's using block ends.
            _mqtt.Dispose();
            _http.Dispose();
        }
    }

    /// <summary>
    /// The game keeps its broker connection, its chat rooms and the player's last donation request
    /// for the life of the process; each test stands for a new run of the game against its own server.
    /// </summary>
    private static GameServer.Server Fresh()
    {
        // Clears the private static _instance of both holders by reflection. If that field were
        // renamed, GetField would return null and this line would throw.
        foreach (System.Type type in new[] { typeof(ChatWatchdogHandler), typeof(TribeChatController) })
            type.GetField("_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        // The last donation request also lives for the whole process; the donation tests read it
        // after making a new request and must not see an earlier test's.
        DonationRequestManager.lastDoantionRequestOfCurrentPlayer = null;
        return StartServer();
    }

    /// <summary>
    /// What the server keeps, read under its lock.
    /// </summary>
    private static T Kept<T>(GameServer.Server server, System.Func<GameServer.State, T> read)
    {
        T value = default(T);
        // Change runs the lambda under the server's lock, and the captured local carries the
        // result out. The invitation test calls this on each poll while waiting for the server's
        // pearl count.
        server.Change(s => value = read(s));
        return value;
    }

    private static GameServer.PlayerState Me(GameServer.State state)
    {
        // Looks the player up by the id the loaded game holds, so this works only after Begin has
        // loaded the game.
        return state.players[Player.instance.id];
    }

    /// <summary>
    /// Hides Play.Click inside this class: members of the class win over the static import. Every
    /// Click here takes a Component and runs 0.5 seconds after the release; Play.Click has to be
    /// named in full.
    /// </summary>
    private static void Click(Component button)
    {
        Play.Click(button, 0.5f);
    }

    /// <summary>
    /// Unlike Play.Tap, this runs no frames after the release; callers wait with RunUntil instead.
    /// Both presses hit the element's transform at its projected screen point.
    /// </summary>
    private static void Tap(MapElement element)
    {
        Vector3 point = element.transform.position;
        Press(new InputDevice.State { pressed = true, hit = element.transform, hitPoint = point, position = Camera.main.WorldToScreenPoint(point) });
        Press(new InputDevice.State { hit = element.transform, hitPoint = point, position = Camera.main.WorldToScreenPoint(point) });
    }

    private static T Popup<T>() where T : BasePopup
    {
        // The most recently opened popup of that type; Last throws if none is open, failing the
        // test at the step that expected it.
        return PopupManager.instance.openPopups.OfType<T>().Last();
    }

    private static string Alert()
    {
        // The game's top log line, where refusals and confirmations show; tests compare it with
        // localized messages.
        return LogManager.instance.transform.Find("top").GetComponent<Text>().text;
    }

    private static string Text(Component view, string child)
    {
        // Transform.Find with a plain name looks only at direct children.
        return view.transform.Find(child).GetComponent<Text>().text;
    }

    private static string Locale(string key, params object[] args)
    {
        // Formats through the game's localization, so assertions follow the active language's
        // strings rather than literals.
        return Localization.instance.GetString(key, args);
    }

    /// <summary>
    /// Fills the tribe screen's create view and asks to create the tribe; the cost popup opens.
    /// </summary>
    private static TribeCreateView AskToCreate(string name)
    {
        TribeCreateView view = Object.FindObjectOfType<TribeCreateView>();
        // Texts are set directly on the input fields rather than typed; the name may be empty,
        // which triggers the check made on the client.
        view.transform.Find("nameInput").GetComponent<InputField>().text = name;
        view.transform.Find("descriptionInput").GetComponent<InputField>().text = "By the river";
        Click(view.transform.Find("creatButton"));
        // Returned so tests can read its guideMessage child after the attempt.
        return view;
    }

    /// <summary>
    /// The game's player, of level 3, in a tribe the peer leads.
    /// </summary>
    private static Thrift.TribeData InPeersTribe(GameServer.Server server, Peer peer, System.Action<GameServer.PlayerState> given = null)
    {
        // The peer's tribe exists before the game loads, so the player can be put into it on the
        // server.
        Thrift.TribeData tribe = peer.CreateTribe("Owls");
        // The first load creates the game's player on the server, which gives Player.instance.id
        // for the change below.
        Begin(server);
        server.Change(s =>
        {
            // Level 3 is the level that the join test's refusal names. Membership is set on both
            // sides: the player's tribeId and the tribe's member list.
            Me(s).level = 3;
            Me(s).tribeId = tribe.Id;
            s.tribes[tribe.Id].members.Add(Player.instance.id);
            if (given != null)
                given(Me(s));
        });
        // A second load makes the game read the new membership; RunUntil then waits for the tribe
        // to arrive.
        Begin(server);
        Assert.True(PlayerLoop.RunUntil(() => Player.instance.hasTribe(), 10));
        return tribe;
    }

    /// <summary>
    /// The tribe screen of a member, from the HUD's tribe button: it shows the tribe's chat.
    /// </summary>
    private static TribeChatView OpenTribeChat()
    {
        // Uses this class's 0.5 second Click; the chat view is looked up afterwards and is null if
        // the screen did not open.
        Click(Object.FindObjectOfType<TribeButton>());
        return Object.FindObjectOfType<TribeChatView>();
    }

    /// <summary>
    /// The chat's one donation card.
    /// </summary>
    private static ChatBox.MessageCell Card()
    {
        // Single fails the test if no active cell, or more than one, shows a donation card.
        return Object.FindObjectsOfType<ChatBox.MessageCell>().Single(c => c.gameObject.activeInHierarchy && c.donationCard.activeSelf);
    }

    /// <summary>
    /// The names of the rows a friend list view shows.
    /// </summary>
    private static List<string> Rows(FriendListView view)
    {
        // An unset recycler list counts as no rows; every entry is cast to PlayerRecord.
        return (view.friendsRecycler.list.data ?? new System.Collections.ArrayList()).Cast<Thrift.PlayerRecord>().Select(x => x.Name).ToList();
    }

    /// <summary>
    /// The other tribe's profile in the rankings screen (its ranking button is the city owner's panel's),
    /// shown as the button list of the tribe's ranking row shows it, with the server's profile of the
    /// tribe: the server stand-in keeps no tribe board to list the tribe's row.
    /// </summary>
    private static OtherTribeProfileView OpenTribeProfile(Peer peer, long tribeId)
    {
        Click(GameObject.Find("rankingButton").GetComponent<Button>());
        OtherTribeProfileView view = Object.FindObjectOfType<AllRankingsScreen>().otherTribeProfileView;
        // Activated by hand before SetData and fed the raw reply body the peer fetched.
        view.gameObject.SetActive(true);
        view.SetData(peer.Post("tribe/profileById", "tribeId=" + tribeId).Value);
        return view;
    }

    /// <summary>
    /// Level 3 lets the tribe button open creation. After the cost is accepted, client and server
    /// must agree: the tribe is named, the create view is closed, the chat is shown and money is 0
    /// on both sides. The player must also be King of the server's only tribe; Single holds because
    /// Fresh gave a new server.
    /// </summary>
    [Fact]
    public void TribeCreate_FromTheTribeButton_PaysItsCostAndMakesThePlayerItsKing()
    {
        using (GameServer.Server server = Fresh())
        {
            Begin(server, me => me.level = 3);
            Click(Object.FindObjectOfType<TribeButton>());
            AskToCreate("Wolves");
            Click(Popup<ConfirmRequirementsPopup>().acceptButton);

            Assert.True(PlayerLoop.RunUntil(() => Player.instance.hasTribe(), 10));
            Assert.Equal("Wolves", Player.instance.tribe.tribeData.Name);
            Assert.Null(Object.FindObjectOfType<TribeCreateView>());
            Assert.True(Object.FindObjectOfType<TribeChatView>().chatBox.gameObject.activeInHierarchy);
            Assert.Equal(0, Player.instance.money);
            server.Change(s =>
            {
                Assert.Equal(Tribe.Role.King, s.tribes.Values.Single().Role(Player.instance.id));
                Assert.Equal(0, Me(s).money);
            });
        }
    }

    [Fact]
    public void TribeProfile_OfAnotherTribe_IsShownAndAJoinRequestReachesItsLeader()
    {
        using (GameServer.Server server = Fresh())
        using (Peer leader = new Peer(server, "leader"))
        {
            Thrift.TribeData owls = leader.CreateTribe("Owls");
            // The leader listens on its user topic before the game acts, so the join request's
            // notice is heard.
            leader.Listen("user/" + leader.data.Id);
            Begin(server, me => me.level = 3);

            OtherTribeProfileView profile = OpenTribeProfile(leader, owls.Id);
            Assert.Equal("Owls", Text(profile, "tribeName"));
            // "1/15" counts the leader alone against the 15 cap that the full-tribe test reaches.
            Assert.Equal("1/15", Text(profile, "memberCount"));
            Click(profile.joinButton);

            Assert.True(PlayerLoop.RunUntil(() => leader.heard.Any(x => x.Key == "user/" + leader.data.Id), 10));
            // Single requires the join notice to be the only message heard; Int1 carries the
            // requester's id.
            Thrift.UserMQTTNotification notice = Peer.Read(new Thrift.UserMQTTNotification(), leader.heard.Single().Value);
            Assert.Equal(Player.instance.id, notice.Int1);
            Assert.Equal(Locale("requestTribeMembership_is_sent_message", "Owls"), Alert());
            server.Change(s => Assert.Equal(new List<long> { Player.instance.id }, s.tribes[owls.Id].joinRequests));
        }
    }

    [Fact]
    public void TribeChat_ALineTypedInOneClientReachesTheOther()
    {
        using (GameServer.Server server = Fresh())
        using (Peer mate = new Peer(server, "mate"))
        {
            string topic = "tribe/" + InPeersTribe(server, mate).Id;
            TribeChatBox box = OpenTribeChat().chatBox;
            // The mate listens after the chat opens. The wait below matches on both the text and
            // the game player's id, so none of the mate's own lines can satisfy it.
            mate.Listen(topic);

            mate.Say(topic, "Anyone has wheat?");
            Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectsOfType<ChatBox.MessageCell>().Any(c => c.messageText.text == "Anyone has wheat?"), 10));
            // The mate's line is the only cell, and its sender name comes from the peer's loaded
            // name.
            ChatBox.MessageCell cell = Object.FindObjectsOfType<ChatBox.MessageCell>().Single();
            Assert.Equal(mate.data.Name, cell.senderName.text);

            box.messageInput.text = "I have some";
            Click(box.sendButton);
            Assert.True(PlayerLoop.RunUntil(() => mate.Lines(topic).Any(m => m.Message == "I have some" && m.Player.Id == Player.instance.id), 10));
        }
    }

    /// <summary>
    /// A promotion reloads the tribe: the player gains authority, and the reloaded chat list starts
    /// empty. After the kick, a wait of one second gives the game time to leave the room before the
    /// king speaks. The list staying empty afterwards shows that the line was not received.
    /// </summary>
    [Fact]
    public void TribeChange_ReloadsTheTribe_APromotionShowsAndAKickLeavesTheRoom()
    {
        using (GameServer.Server server = Fresh())
        using (Peer king = new Peer(server, "king"))
        {
            string topic = "tribe/" + InPeersTribe(server, king).Id;
            OpenTribeChat();

            Assert.Equal(200, king.Post("tribe/promote", "playerId=" + Player.instance.id).Key);
            Assert.True(PlayerLoop.RunUntil(() => Player.instance.iAmTribeAuthority, 10));
            Assert.Empty(TribeChatController.instance.chatList);

            Assert.Equal(200, king.Post("tribe/kick", "playerId=" + Player.instance.id).Key);
            Assert.True(PlayerLoop.RunUntil(() => !Player.instance.hasTribe(), 10));
            Wait(1);
            king.Say(topic, "Bye");
            Wait(1);
            Assert.Empty(TribeChatController.instance.chatList);
        }
    }

    /// <summary>
    /// The owner asks for wheat through the request popup, picking the row by the wheat
    /// requirement's index in the popup's data. The owner's own card hides the donate button. The
    /// mate donates one item over HTTP, using the request read from the process-wide holder. The
    /// owner then sees 1/10 and collects, and client and server show the owner's wheat at 5 and the
    /// mate's at 3.
    /// </summary>
    [Fact]
    public void Donations_AMemberDonatesToTheRequestAndItsOwnerCollectsIntoStorage()
    {
        using (GameServer.Server server = Fresh())
        using (Peer mate = new Peer(server, "mate"))
        {
            InPeersTribe(server, mate);
            TribeChatView view = OpenTribeChat();
            Click(view.donationRequestButton);
            DonateRequestPopup popup = Popup<DonateRequestPopup>();
            Click(popup.list.GetRenderer(popup.list.data.Cast<Requirement>().ToList().FindIndex(r => r.product.name == "wheat")));
            Click(popup.acceptButton);
            Assert.True(PlayerLoop.RunUntil(() => TribeChatController.instance.chatList.Exists(m => m.DonationRequest != null), 10));
            Thrift.DonationRequest request = DonationRequestManager.lastDoantionRequestOfCurrentPlayer;
            Assert.Equal(10, request.MaxValue);
            Assert.False(Card().donateButton.gameObject.activeSelf);

            Assert.Equal(200, mate.Post("donation/donateOneItem", new Thrift.ChatMessageData { Message = string.Empty, DonationRequest = request }).Key);
            Assert.True(PlayerLoop.RunUntil(() => Card().collectButton.gameObject.activeSelf, 10));
            Assert.Equal("1/10", Card().donationProgress.text);
            Click(Card().collectButton);

            Assert.True(PlayerLoop.RunUntil(() => DonationRequestManager.lastDoantionRequestOfCurrentPlayer.IsCollected, 10));
            Assert.Equal(5, Player.instance.storage.Count(Resource.Type.wheat));
            server.Change(s =>
            {
                Assert.Equal(5, Me(s).storage["wheat"]);
                Assert.Equal(3, s.players[mate.data.Id].storage["wheat"]);
            });
        }
    }

    /// <summary>
    /// The mate posts its own request over HTTP with the id "card", and the request in the server's
    /// reply is used for the mate's refused donation (409). The player holds 1 wheat, so the first
    /// donate takes it: wheat goes from 1 to 0 and progress to 1/10. The second finds none, shows
    /// donation_not_enough_product and leaves 1/10, and the server's count stays 0.
    /// </summary>
    [Fact]
    public void Donation_ToOnesOwnRequestIsRefused_AndAGiftNeedsTheProduct()
    {
        using (GameServer.Server server = Fresh())
        using (Peer mate = new Peer(server, "mate"))
        {
            InPeersTribe(server, mate, me => me.storage["wheat"] = 1);
            OpenTribeChat();
            Thrift.ChatMessageData asked = new Thrift.ChatMessageData
            {
                Id = "card", Message = string.Empty,
                DonationRequest = new Thrift.DonationRequest((int)Resource.Type.wheat, 0, 10, 0, new Thrift.PlayerRecord((int)mate.data.Id, mate.data.Name)),
            };
            Thrift.DonationRequest request = Peer.Read(new Thrift.ChatMessageData(), mate.Post("donation/requestForDonation", asked).Value).DonationRequest;
            Assert.True(PlayerLoop.RunUntil(() => TribeChatController.instance.chatList.Exists(m => m.Id == "card"), 10));
            Assert.Equal(409, mate.Post("donation/donateOneItem", new Thrift.ChatMessageData { Message = string.Empty, DonationRequest = request }).Key);

            Click(Card().donateButton);
            Assert.True(PlayerLoop.RunUntil(() => Card().donationProgress.text == "1/10", 10));
            Assert.Equal(0, Player.instance.storage.Count(Resource.Type.wheat));
            Click(Card().donateButton);
            Wait(1);
            Assert.Equal(Locale("donation_not_enough_product"), Alert());
            Assert.Equal("1/10", Card().donationProgress.text);
            server.Change(s => Assert.Equal(0, Me(s).storage["wheat"]));
        }
    }

    /// <summary>
    /// The friend adds the game's player after the game has loaded, and the club lists it. Removing
    /// it clears the client list at once and, after a second, the friend's list on the server too.
    /// Discovery then lists the friend among recent players, and a search by name returns exactly
    /// that one row.
    /// </summary>
    [Fact]
    public void Friends_TheClubListsFriendsAndRecentPlayersAndRemovesAFriend()
    {
        using (GameServer.Server server = Fresh())
        using (Peer friend = new Peer(server, "friend"))
        {
            Begin(server);
            Assert.Equal(200, friend.Post("relation/addFriend", "friendPlayerId=" + Player.instance.id).Key);
            Club club = SceneManager.instance.mapElements.Get<Club>(MapElement.Type.club);
            Tap(club);
            Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<SortableFriendListItemRenderer>() != null, 10));
            SortableFriendListItemRenderer row = Object.FindObjectOfType<SortableFriendListItemRenderer>();
            Assert.Equal(friend.data.Name, Text(row, "playerName"));

            Click(row.removeButton);
            Click(Popup<SimpleConfirmPopup>().acceptButton);
            Assert.Empty(Rows(Object.FindObjectOfType<AllFriendListView>()));
            Wait(1);
            server.Change(s => Assert.Empty(s.players[friend.data.Id].friends));

            // The tab is chosen by indexing the found tab renderers with the list type's value.
            Click(Object.FindObjectsOfType<ClubTabButtonItemRenderer>()[(int)FriendListView.Type.discovery]);
            DiscoverFriendListView discover = Object.FindObjectOfType<DiscoverFriendListView>();
            Assert.True(PlayerLoop.RunUntil(() => Rows(discover).Contains(friend.data.Name), 10));
            Assert.Equal(Locale("recent_players_search_result_message"), Text(discover, "guideMessage"));
            discover.input.text = friend.data.Name;
            Click(discover.searchButton);
            Assert.True(PlayerLoop.RunUntil(() => Text(discover, "guideMessage") == Locale("search_result_message", 1), 10));
            Assert.Equal(new List<string> { friend.data.Name }, Rows(discover));
        }
    }

    /// <summary>
    /// The search button must be interactable before use. A result row opens a tooltip with exactly
    /// three buttons: profile, visit map and add friend, in that order. The third adds the searched
    /// player, who then shows in the all friends tab and in the player's friends on the server.
    /// </summary>
    [Fact]
    public void Rows_ASearchResultShowsItsButtonsAndAddFriendMakesItAFriend()
    {
        using (GameServer.Server server = Fresh())
        using (Peer other = new Peer(server, "other"))
        {
            Begin(server);
            Tap(SceneManager.instance.mapElements.Get<Club>(MapElement.Type.club));
            Click(Object.FindObjectsOfType<ClubTabButtonItemRenderer>()[(int)FriendListView.Type.discovery]);
            DiscoverFriendListView discover = Object.FindObjectOfType<DiscoverFriendListView>();
            Assert.True(PlayerLoop.RunUntil(() => discover.searchButton.interactable, 10));
            discover.input.text = other.data.Name;
            Click(discover.searchButton);
            Assert.True(PlayerLoop.RunUntil(() => Text(discover, "guideMessage") == Locale("search_result_message", 1)
                && discover.GetComponentInChildren<FriendListItemRenderer>() != null, 10));

            Click(discover.GetComponentInChildren<FriendListItemRenderer>());
            ListButtonRenderer[] buttons = Object.FindObjectOfType<ButtonListTooltip>().GetComponentsInChildren<ListButtonRenderer>();
            Assert.Equal(new[] { Locale("button_text_playerProfileView"), Locale("button_text_visitMap"), Locale("button_text_addFriend") },
                buttons.Select(b => Text(b, "textLocalization")));
            Click(buttons[2]);
            Click(Object.FindObjectsOfType<ClubTabButtonItemRenderer>()[(int)FriendListView.Type.allFriends]);
            Assert.True(PlayerLoop.RunUntil(() => Rows(Object.FindObjectOfType<AllFriendListView>()).Contains(other.data.Name), 10));
            server.Change(s => Assert.Contains(other.data.Id, Me(s).friends));
        }
    }

    /// <summary>
    /// The log is hooked before loading, so all requests count. An empty query shows
    /// empty_inputfield_error, and a second later only one relation/search line is logged, so the
    /// empty query added no request. An unknown name shows no_one_found_message and no rows.
    /// </summary>
    [Fact]
    public void Search_AnEmptyQueryAsksForANameAndAnUnknownNameFindsNobody()
    {
        using (GameServer.Server server = Fresh())
        {
            System.Func<string> log = Requests(server);
            Begin(server);
            Tap(SceneManager.instance.mapElements.Get<Club>(MapElement.Type.club));
            Click(Object.FindObjectsOfType<ClubTabButtonItemRenderer>()[(int)FriendListView.Type.discovery]);
            DiscoverFriendListView discover = Object.FindObjectOfType<DiscoverFriendListView>();
            Assert.True(PlayerLoop.RunUntil(() => discover.searchButton.interactable, 10));

            Click(discover.searchButton);
            Assert.Equal(Locale("empty_inputfield_error"), Text(discover, "guideMessage"));
            Wait(1);
            Assert.Single(log().Split('\n'), line => line.Contains("relation/search"));

            discover.input.text = "nobody";
            Click(discover.searchButton);
            Assert.True(PlayerLoop.RunUntil(() => Text(discover, "guideMessage") == Locale("no_one_found_message"), 10));
            Assert.Empty(Rows(discover));
        }
    }

    /// <summary>
    /// The invitee is marked as invited by the player, at level 5, before the club opens. The code
    /// shown must equal the server's. Sharing records an Android call that carries the code as
    /// intent text; the calls are cleared first so only this share counts. Pearls read 20 after the
    /// second reward button and 25 after the first, a difference of 5. The server's pearls then
    /// reach 25 and the invitee's reward phase is 1.
    /// </summary>
    [Fact]
    public void Invitations_TheCodeIsSharedAndAnInviteesRewardIsCollected()
    {
        using (GameServer.Server server = Fresh())
        using (Peer invitee = new Peer(server, "invitee"))
        {
            Begin(server);
            server.Change(s =>
            {
                s.players[invitee.data.Id].invitedBy = Player.instance.id;
                s.players[invitee.data.Id].level = 5;
            });
            Tap(SceneManager.instance.mapElements.Get<Club>(MapElement.Type.club));
            Click(Object.FindObjectsOfType<ClubTabButtonItemRenderer>()[(int)FriendListView.Type.invitedFriends]);
            InvitedFriendListView view = Object.FindObjectOfType<InvitedFriendListView>();
            int code = Kept(server, s => s.ToLoadData(Me(s)).InvitationCode);
            Assert.Equal(Locale("your_invitation_code", code), Text(view, "invitaionCodeMessage"));

            AndroidJavaObject.calls.Clear();
            Click(view.inviteButton);
            Assert.Contains(AndroidJavaObject.calls, call => call.Contains("android.intent.extra.TEXT") && call.Contains(code.ToString()));

            Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<InviteeListItemRenderer>() != null, 10));
            InviteeButtonRenderer[] rewards = Object.FindObjectOfType<InviteeListItemRenderer>().GetComponentsInChildren<InviteeButtonRenderer>();
            Click(rewards[1].button);
            Assert.Equal(20, Player.instance.pearl);
            Click(rewards[0].button);
            Assert.Equal(25, Player.instance.pearl);
            Assert.True(rewards[0].collectedMark.activeSelf);
            Assert.True(PlayerLoop.RunUntil(() => Kept(server, s => Me(s).pearl) == 25, 10));
            server.Change(s => Assert.Equal(1, s.players[invitee.data.Id].invitationRewardPhase));
        }
    }

    [Fact]
    public void Profile_TheProfileButtonOpensThePopupAndTheHudCountsTheLikes()
    {
        using (GameServer.Server server = Fresh())
        {
            // The likes given on the server show as "4" on the HUD; StartsWith lets the popup's
            // object name carry a suffix.
            Begin(server, me => me.likes = 4);
            Assert.Equal("4", Text(Object.FindObjectOfType<LikeIndicator>(), "indicatorText"));
            Click(GameObject.Find("viewProfileButton").GetComponent<Button>());
            Assert.Contains(PopupManager.instance.openPopups, popup => popup.name.StartsWith("playerProfilePopup"));
        }
    }

    [Fact]
    public void TribeCreate_AnEmptyFieldOrATakenNameIsRefusedWithAGuide()
    {
        using (GameServer.Server server = Fresh())
        using (Peer other = new Peer(server, "other"))
        {
            // The log starts before the peer creates Owls. The three tribe/create lines are
            // therefore the peer's, the refused "owls" and "Larks", which shows the empty name
            // never reached the server.
            System.Func<string> log = Requests(server);
            other.CreateTribe("Owls");
            Begin(server, me => me.level = 3);
            Click(Object.FindObjectOfType<TribeButton>());
            Text guide = AskToCreate(string.Empty).transform.Find("guideMessage").GetComponent<Text>();
            Assert.True(guide.gameObject.activeSelf);
            Assert.Equal(Locale("tribe_screen_create_empty_name_field_alert"), guide.text);
            Assert.Empty(PopupManager.instance.openPopups.OfType<ConfirmRequirementsPopup>());

            // The lower-case "owls" is refused as taken, and money stays at 200.
            AskToCreate("owls");
            Click(Popup<ConfirmRequirementsPopup>().acceptButton);
            Assert.True(PlayerLoop.RunUntil(() => guide.gameObject.activeSelf, 10));
            Assert.Equal(Locale("tribe_screen_create_repetitive_name_field_alert"), guide.text);
            Assert.False(Player.instance.hasTribe());
            Assert.Equal(200, Player.instance.money);

            // A second try opens the cost popup again; accepting it asks once.
            AskToCreate("Larks");
            Click(Popup<ConfirmRequirementsPopup>().acceptButton);
            Assert.True(PlayerLoop.RunUntil(() => Player.instance.hasTribe(), 10));
            Wait(1);
            Assert.False(guide.gameObject.activeSelf);
            Assert.Equal(3, log().Split('\n').Count(line => line.Contains("tribe/create")));
        }
    }

    [Fact]
    public void TribeJoin_IsNotAskedBelowTheUnlockLevelNorOfAFullTribe()
    {
        using (GameServer.Server server = Fresh())
        using (Peer leader = new Peer(server, "leader"))
        {
            Thrift.TribeData owls = leader.CreateTribe("Owls");
            Begin(server);
            // At the default level, the join is refused with a message naming level 3.
            Click(OpenTribeProfile(leader, owls.Id).joinButton);
            Assert.Equal(Locale("tribe_not_available", 3), Alert());

            server.Change(s =>
            {
                // The loop adds MaxMemberCount(1) - 1 members. With the leader, that makes the
                // 15/15 shown below, so 14 are added.
                for (int i = 1; i < Tribe.MaxMemberCount(1); i++)
                    s.tribes[owls.Id].members.Add(s.FindOrCreate("member" + i).id);
                Me(s).level = 3;
            });
            Begin(server);
            OtherTribeProfileView profile = OpenTribeProfile(leader, owls.Id);
            Assert.Equal("15/15", Text(profile, "memberCount"));
            // At level 3 the join is refused because the tribe is full, and a second later the
            // server holds no join request.
            Click(profile.joinButton);
            Assert.Equal(Locale("tribe_limit_reached"), Alert());
            Wait(1);
            server.Change(s => Assert.Empty(s.tribes[owls.Id].joinRequests));
        }
    }
}
