/*
 * Every test builds its player through Player, which clears the prefs and any broker connection
 * left from an earlier test, starts a fresh Server and calls Begin twice: once so the game makes
 * the player and its id is known, then again after the server's state has been changed for the
 * test. Each test then drives the game with Tap and Click and checks two sides: the game's own
 * Player.instance at once, and the server's PlayerState through Read, where Until and
 * PlayerLoop.RunUntil give the game time to send its requests. The using block disposes the server
 * at the end of each test.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GameServer;
using Thrift;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

/// <summary>
/// Harbor, caravansary, coop event and trade center, played against the server stand-in.
/// </summary>
public class HarborTests
{
    /// <summary>
    /// A new run of the program has no broker connection yet; the one made once a run still goes to
    /// an earlier test's broker.
    /// </summary>
    private static void NewRun()
    {
        // The handler instance is kept in a private static field, so it is reached through
        // reflection; when it is set, its connection is asked to disconnect and the field is
        // cleared, so the next run makes a new handler and a new connection to this test's broker.
        FieldInfo handler = typeof(ChatWatchdogHandler).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic);
        if (handler.GetValue(null) != null)
        {
            // The connection field may hold null, hence the null-conditional call below.
            FieldInfo connection = typeof(ChatWatchdogHandler).GetField("_mqttManager", BindingFlags.Instance | BindingFlags.NonPublic);
            ((MQTTManager)connection.GetValue(handler.GetValue(null)))?.RequestToDisconnectAsync();
            handler.SetValue(null, null);
        }
    }

    /// <summary>
    /// A new player who has come to the level, with the caravansary and the harbor open; more
    /// changes the server's player before the game loads it again.
    /// </summary>
    private static Server Player(int level, System.Action<State, PlayerState> more = null)
    {
        UsePrefs();
        NewRun();
        Server server = new Server();
        server.Start();
        Begin(server);
        // The id exists only after the first Begin, so the changes below must come after it.
        long id = global::Player.instance.id;
        server.Change(s =>
        {
            PlayerState player = s.players[id];
            // The xp is the rules' maximum for the level below the one asked, which LevelUp then
            // raises; for Player(4) that is MaxXp of a level 3 player.
            player.xp = s.rules.MaxXp(new PlayerState { level = level - 1 });
            s.LevelUp(player);
            // Both buildings are opened for every player before more runs, so a test's own changes
            // can still override them.
            player.Building(MapElement.Type.caravansary).Level = 1;
            player.Building(MapElement.Type.harbor).Level = 1;
            if (more != null)
                more(s, player);
        });
        // The second Begin loads the changed player into the game.
        Begin(server);
        return server;
    }

    /// <summary>
    /// The player leads a tribe of its own, which takes part in the running coop.
    /// </summary>
    private static void InATribe(State s, PlayerState player)
    {
        // The tribe takes a fresh id from the state and a name built from the player's id, so two
        // tribes made in one test get different names.
        TribeState tribe = new TribeState { id = s.NextId(), name = "crew" + player.id, description = string.Empty, status = 2 };
        tribe.members.Add(player.id);
        s.tribes[tribe.id] = tribe;
        // Listing the tribe with a score of 0 is what makes it take part in the running coop.
        s.coop.TribesInvolved.Add(new LightTribeRecord { Id = tribe.id, Score = 0 });
        player.tribeId = tribe.id;
    }

    private static T Read<T>(Server server, System.Func<PlayerState, T> read)
    {
        // The reader runs inside Change and hands its result out through the captured variable, so
        // any read of the server's player goes through the same call the tests use for writes.
        T value = default(T);
        server.Change(s => value = read(s.players[global::Player.instance.id]));
        return value;
    }

    /// <summary>
    /// Runs the game until the server's player agrees.
    /// </summary>
    private static void Until(Server server, System.Func<PlayerState, bool> condition)
    {
        // The condition is read from the server again at each check of RunUntil, with 20 as the
        // limit; the test fails if the server's player has not agreed by then.
        Assert.True(PlayerLoop.RunUntil(() => Read(server, condition), 20));
    }

    private static void Tap(string name)
    {
        // Every tap and click in these tests passes the same 0.5 value to Play.
        Play.Tap(name, 0.5f);
    }

    private static void Click(Component target)
    {
        Play.Click(target, 0.5f);
    }

    private static T Popup<T>() where T : BasePopup
    {
        // The newest popup is the last one open; the cast throws if a popup of another type is on
        // top, which fails the test.
        return (T)PopupManager.instance.openPopups.Last();
    }

    private static T Screen<T>() where T : BaseScreen
    {
        // As with popups, the screen on top is the last one and the cast checks its type.
        return (T)Navigator.instance.screens.Last();
    }

    private static Harbor harbor
    {
        // Looked up again on each use, so a test always sees the map's current harbor object.
        get { return SceneManager.instance.mapElements.Get<Harbor>(MapElement.Type.harbor); }
    }

    /// <summary>
    /// The caravansary screen's row of the first line.
    /// </summary>
    private static PortLineItemRenderer FirstLine()
    {
        return (PortLineItemRenderer)Screen<CaravansaryScreen>().linesListUI.GetRenderer(0);
    }

    [Fact]
    public void Caravansary_CollectsTheRewardOfAWagonBackAndLoadsAnother()
    {
        using (Server server = Player(4, (s, player) =>
        {
            // Order 0 is made to reward exactly one fatir, and the storage is filled with order
            // 1's requirements so that order can be loaded.
            PortLineData line = s.CaravanPort(player).Lines[0];
            line.Orders[0].Reward = State.ToIds(new Dictionary<string, int> { { "fatir", 1 } });
            foreach (KeyValuePair<string, int> need in State.ToNames(line.Orders[1].Requirements))
                player.storage[need.Key] = need.Value;
        }))
        {
            Tap("caravansary");
            // Collecting the reward of order 0 shows in the game's storage at once, before the
            // server has been told.
            Click(FirstLine().ordersList.GetRenderer(0));
            Assert.Equal(1, global::Player.instance.GetResourceCount(Resource.Type.fatir));
            Until(server, p => p.storage.GetValueOrDefault("fatir") == 1);

            int money = global::Player.instance.money;
            Click(FirstLine().ordersList.GetRenderer(1));
            // Loading order 1 needs the confirm popup's accept; the money it earns must match the
            // server's once the order is accomplished there.
            Click(Popup<PortConfirmPopup>().acceptButton);
            Assert.True(global::Player.instance.money > money);
            Until(server, p => p.caravanLines[0].Orders[1].Accomplished);
            Assert.Equal(global::Player.instance.money, Read(server, p => p.money));
        }
    }

    [Fact]
    public void Caravansary_TheLastWagonBoughtWithGemsSendsTheLineOffAndTheServersWagonsReplaceIt()
    {
        using (Server server = Player(4, (s, player) =>
        {
            PortLineData line = s.CaravanPort(player).Lines[0];
            // With orders 0 and 1 done and order 2's requirements at zero, order 2 is the last
            // wagon and the player lacks all it needs.
            line.Orders[0].Accomplished = line.Orders[1].Accomplished = true;
            foreach (KeyValuePair<string, int> need in State.ToNames(line.Orders[2].Requirements))
                player.storage[need.Key] = 0;
        }))
        {
            Tap("caravansary");
            // The line is taken from the order data before the clicks, since the list's rows may
            // be rebuilt later.
            PortLine line = FirstLine().ordersList.data.Cast<PortOrder>().First().owner;
            Click(FirstLine().ordersList.GetRenderer(2));
            Click(Popup<PortConfirmPopup>().acceptButton);
            Assert.Equal(PortOrder.State.loading, ((PortOrder)line.orders[2]).state);

            // Accepting the purchase pays gems for the missing requirements; the line then waits
            // while the server sends new wagons, each coming and each with rewards.
            Click(Popup<BuyRequirementsPopup>().acceptButton);
            Assert.True(PlayerLoop.RunUntil(() => line.waiting, 10));
            Assert.All(FirstLine().ordersList.data.Cast<PortOrder>(), x => Assert.Equal(PortOrder.State.coming, x.state));
            Assert.All(line.orders.Cast<PortOrder>(), x => Assert.NotEmpty(x.rewards));
            // A new player holds 20 gems, as another harbor test checks, so fewer means the
            // purchase was paid.
            Assert.True(global::Player.instance.pearl < 20);
            Assert.Equal(global::Player.instance.pearl, Read(server, p => p.pearl));
        }
    }

    [Fact]
    public void Harbor_LoadsASlotOfTheDockedShip()
    {
        using (Server server = Player(5, (s, player) =>
        {
            player.harborShip = s.NewHarborShip(player, State.Now - 60);
            ShipOrderLine line = player.harborShip.ShipOrderLines[0];
            player.storage[line.ProductType] = line.ProductCount;
        }))
        {
            Tap("harbor");
            HarborShipLoadItemRenderer slot = (HarborShipLoadItemRenderer)Screen<HarborScreen>().linesListUI.GetRenderer(0);
            string product = slot.shipLine.ProductType;
            Click(slot.loadButton);
            Assert.Equal(0, global::Player.instance.GetResourceCount(Resource.GetType(product)));
            Until(server, p => p.harborShip.ShipOrderLines[0].AvailableSlots == 2);
            Assert.Equal(0, Read(server, p => p.storage[product]));
        }
    }

    [Fact]
    public void Harbor_ASlotWithoutItsProductIsLoadedOnlyOnceGemsBoughtIt()
    {
        using (Server server = Player(5, (s, player) =>
        {
            player.harborShip = s.NewHarborShip(player, State.Now - 60);
            player.storage[player.harborShip.ShipOrderLines[0].ProductType] = 0;
        }))
        {
            Tap("harbor");
            HarborShipLoadItemRenderer slot = (HarborShipLoadItemRenderer)Screen<HarborScreen>().linesListUI.GetRenderer(0);
            Click(slot.loadButton);
            BuyRequirementsPopup popup = Popup<BuyRequirementsPopup>();
            // Until the purchase is accepted nothing changes: the slot still has its 3 free slots
            // and the player its 20 gems.
            Assert.Equal(3, slot.shipLine.AvailableSlots);
            Assert.Equal(20, global::Player.instance.pearl);

            Click(popup.acceptButton);
            Assert.True(global::Player.instance.pearl < 20);
            Until(server, p => p.harborShip.ShipOrderLines[0].AvailableSlots == 2);
            Assert.Equal(global::Player.instance.pearl, Read(server, p => p.pearl));
        }
    }

    [Fact]
    public void Harbor_TheLastSlotSendsTheShipOffAndThePopupWaitsForTheNext()
    {
        using (Server server = Player(5, (s, player) =>
        {
            player.harborShip = s.NewHarborShip(player, State.Now - 60);
            player.harborShip.ShipOrderLines.ForEach(x => x.AvailableSlots = 0);
            ShipOrderLine line = player.harborShip.ShipOrderLines[0];
            line.AvailableSlots = 1;
            player.storage[line.ProductType] = line.ProductCount;
        }))
        {
            Tap("harbor");
            Click(((HarborShipLoadItemRenderer)Screen<HarborScreen>().linesListUI.GetRenderer(0)).loadButton);
            Until(server, p => p.harborShip == null);
            // Once the ship has gone, the screen closes and the harbor popup opens, offering to
            // skip the wait for the next ship.
            Assert.True(PlayerLoop.RunUntil(() => PopupManager.instance.openPopups.Count > 0, 10));
            Assert.False(Navigator.instance.IsAnyScreenOpen());
            Assert.Equal(Ship.State.noShipWaiting, harbor.harborShip.state);
            Assert.True(Popup<HarborPopup>().finishReachButton.gameObject.activeSelf);
        }
    }

    [Fact]
    public void Harbor_ACancelledShipIsConfirmedAndTheNextEnrollsAndOpensTheScreen()
    {
        using (Server server = Player(5, (s, player) =>
        {
            player.harborShip = s.NewHarborShip(player, State.Now - 60);
            player.harborShip.IsCancelled = true;
        }))
        {
            Tap("harbor");
            HarborPopup popup = Popup<HarborPopup>();
            // A cancelled ship hides accept until its cancellation is confirmed with the button
            // found by name.
            Assert.False(popup.acceptButton.gameObject.activeSelf);
            Click(popup.transform.Find("cancelConfirmBtn").GetComponent<Button>());
            Until(server, p => p.harborShip == null);
            // Accept shows again only after the server has cleared the ship, and then it enrolls
            // the next one and opens the harbor screen.
            Assert.True(PlayerLoop.RunUntil(() => popup.acceptButton.gameObject.activeSelf, 10));

            Click(popup.acceptButton);
            Assert.True(PlayerLoop.RunUntil(() => Navigator.instance.GetLastScreenType() == Navigator.ScreenType.harbor, 10));
            Assert.Empty(PopupManager.instance.openPopups);
            Assert.Equal(Ship.State.enrolledShipComing, harbor.harborShip.state);
        }
    }

    [Fact]
    public void Harbor_AShipPastItsDeadlineHasLeftAndAcceptEnrollsTheNext()
    {
        using (Server server = Player(5, (s, player) =>
        {
            player.harborShip = s.NewHarborShip(player, State.Now - 60);
            // The deadline falls 3 seconds ahead, well inside the limit of 10 given to RunUntil,
            // so the ship leaves while the game runs.
            player.harborShip.Deadline = State.Now + 3;
        }))
        {
            Assert.True(PlayerLoop.RunUntil(() => harbor.harborShip.state == Ship.State.shipDeadlinePassed, 10));
            Tap("harbor");
            Click(Popup<HarborPopup>().acceptButton);
            Assert.True(PlayerLoop.RunUntil(() => Navigator.instance.GetLastScreenType() == Navigator.ScreenType.harbor, 10));
            Assert.Equal(Ship.State.enrolledShipComing, harbor.harborShip.state);
        }
    }

    [Fact]
    public void Harbor_SkipsTheWaitForItsNextShipWithGems()
    {
        // The next ship may enroll only 570 seconds from now, so accept is hidden and only the gem
        // button can end the wait.
        using (Server server = Player(5, (s, player) => player.nextHarborEnrollAt = State.Now + 570))
        {
            Tap("harbor");
            HarborPopup popup = Popup<HarborPopup>();
            Assert.False(popup.acceptButton.gameObject.activeSelf);
            Click(popup.finishReachButton);
            Click(Popup<ConsumeGemPopup>().acceptButton);
            Assert.True(PlayerLoop.RunUntil(() => Navigator.instance.GetLastScreenType() == Navigator.ScreenType.harbor, 10));
            // time_to_gems of the 570 seconds left, or of a few less.
            Assert.Equal(20 - 10, global::Player.instance.pearl);
            Assert.Equal(global::Player.instance.pearl, Read(server, p => p.pearl));
        }
    }

    [Fact]
    public void Harbor_AChatLineTypedByOnePlayerOnTheShipReachesAnother()
    {
        using (Server server = Player(5, (s, player) => player.harborShip = s.NewHarborShip(player, State.Now - 60)))
        using (SocialTests.Peer mate = new SocialTests.Peer(server, "mate"))
        {
            Tap("harbor");
            HarborChatBox box = Screen<HarborScreen>().chatBox;
            string topic = "harbor/" + harbor.harborShip.shipData.Id;
            // The mate speaks only once the game has subscribed to the ship's topic, so its line
            // cannot reach the broker before the game listens.
            Assert.True(PlayerLoop.RunUntil(() => server.Subscribed(topic), 10));
            mate.Listen(topic);

            mate.Say(topic, "Who brings the wheat?");
            Assert.True(PlayerLoop.RunUntil(() => box.GetComponentsInChildren<ChatBox.MessageCell>().Any(c => c.messageText.text == "Who brings the wheat?"), 10));
            box.messageInput.text = "I do";
            Click(box.sendButton);
            // The typed line must reach the mate carrying the game player's id as its sender.
            Assert.True(PlayerLoop.RunUntil(() => mate.Lines(topic).Any(m => m.Message == "I do" && m.Player.Id == global::Player.instance.id), 10));
        }
    }

    [Fact]
    public void Coop_ChoosesAShipLoadsItAndSeesTheRankingAndItsScore()
    {
        using (Server server = Player(6, InATribe))
        {
            // The lighthouse can be tapped only while the coop is running; its object is found by
            // the name its clone gets.
            Assert.True(PlayerLoop.RunUntil(() => CoopManager.instance.GetCoopState() == CoopManager.CoopState.DuringTheEvent, 10));
            Tap("LightHousePrefab(Clone)");
            CoopEventView view = Object.FindObjectOfType<CoopEventView>();
            Click(view.shipsList.GetRenderer(0));
            // Choosing ship 0 gives the harbor's coop ship its data once the server has accepted
            // the choice.
            Assert.True(PlayerLoop.RunUntil(() => harbor.coopShip.shipData != null, 10));

            // The ship sails in; each load shows on its ranking, as the ship's topic tells it.
            PlayerLoop.Run(10);
            Tap("CoopShipPrefab(Clone)");
            HarborScreen screen = Screen<HarborScreen>();
            Assert.Equal(Navigator.ScreenType.coopship, Navigator.instance.GetLastScreenType());
            CoopShipLoadItemRenderer slot = (CoopShipLoadItemRenderer)screen.linesListUI.GetRenderer(0);
            Click(slot.loadButton);
            ListUI ranking = screen.GetComponent<CoopShipRanking>().list;
            // After one load the ranking has one entry, the player's, with 2 points.
            Assert.True(PlayerLoop.RunUntil(() => ranking.data != null && ranking.data.Count == 1 && ((CoopShipRankingItemData)ranking.data[0]).point == 2, 10));

            // The full ship sails off with its score for the tribe.
            Click(slot.loadButton);
            // The second load fills the ship; the tribe's coop score reaches 100 and the coop ship
            // is cleared.
            Assert.True(PlayerLoop.RunUntil(() => CoopManager.instance.coop.coopPoint == 100, 10));
            Assert.Null(harbor.coopShip.shipData);
            Tap("LightHousePrefab(Clone)");
            Assert.Equal("100", view.rewardProgressbar.score.text);
        }
    }

    [Fact]
    public void Coop_AProposalAnotherTribeTookFirstIsRefusedAndShownAsTheirs()
    {
        using (Server server = Player(6, InATribe))
        {
            Assert.True(PlayerLoop.RunUntil(() => CoopManager.instance.GetCoopState() == CoopManager.CoopState.DuringTheEvent, 10));
            Tap("LightHousePrefab(Clone)");
            CoopEventView view = Object.FindObjectOfType<CoopEventView>();
            // The view first shows proposal 0 as free; the server then gives it to a rival tribe
            // without the game being told.
            Assert.False(((CoopShipItemRenderer)view.shipsList.GetRenderer(0)).isReserved);

            long rivals = 0;
            server.Change(s =>
            {
                PlayerState other = s.FindOrCreate("rival");
                InATribe(s, other);
                rivals = other.tribeId;
                s.coop.ShipProposals[0].AssignedToTribeId = (int)rivals;
            });
            Click(view.shipsList.GetRenderer(0));
            // The game's choice is refused with an alert, and the view then shows the proposal as
            // reserved by the rival tribe, with no ship for the player.
            Assert.True(PlayerLoop.RunUntil(() => Alerted("coop_ship_already_chosen"), 10));
            Assert.True(PlayerLoop.RunUntil(() => view.shipsList.GetRenderer(0) is CoopShipItemRenderer taken && taken.isReserved, 10));
            Assert.Equal(rivals, CoopManager.instance.coop.data.ShipProposals[0].AssignedToTribeId);
            Assert.Null(harbor.coopShip.shipData);
        }
    }

    [Fact]
    public void Coop_TheStateFollowsTheClockFromTheStartToTheEnd()
    {
        using (Server server = Player(6, (s, player) =>
        {
            InATribe(s, player);
            // The coop starts 3 seconds ahead and ends 2 seconds later, so every change happens
            // within the limit of 15.
            s.coop.StartTime = State.Now + 3;
            s.coop.EndTime = State.Now + 5;
        }))
        {
            List<CoopManager.CoopState> states = new List<CoopManager.CoopState>();
            // The handler is added only after the game has loaded, so earlier states may be
            // missing or repeated; only the last three are compared, in order.
            CoopManager.instance.OnCoopStateChange += states.Add;
            Assert.True(PlayerLoop.RunUntil(() => states.Contains(CoopManager.CoopState.WaitingForCollectReward), 15));
            Assert.Equal(new[] { CoopManager.CoopState.WaitingForStart, CoopManager.CoopState.DuringTheEvent,
                CoopManager.CoopState.WaitingForCollectReward }, states.Skip(states.Count - 3));
        }
    }

    [Fact]
    public void TradeCenter_OpeningItsFirstLevelIsCelebrated()
    {
        using (Server server = Player(3, (s, player) =>
        {
            BuildingData tradeCenter = player.Building(MapElement.Type.tradeCenter);
            // The building's work ended 10 seconds ago, so tapping it finishes the work, shows the
            // mentor popup and raises it to level 1 on the server.
            tradeCenter.State = (int)XameenObject.State.underConstruction;
            tradeCenter.StartTime = State.Now - 30;
            tradeCenter.FinishTime = State.Now - 10;
        }))
        {
            Tap("tradeCenter");
            Assert.True(PlayerLoop.RunUntil(() => PopupManager.instance.openPopups.Count > 0, 5));
            Assert.IsType<SimpleMentorPopup>(Popup<BasePopup>());
            Until(server, p => p.Building(MapElement.Type.tradeCenter).Level == 1);
        }
    }

    /// <summary>
    /// The map's trade center opened and in use.
    /// </summary>
    private static void WithTradeCenter(State s, PlayerState player)
    {
        // Level 1 is enough for the trade center to be open and in use.
        player.Building(MapElement.Type.tradeCenter).Level = 1;
    }

    [Fact]
    public void TradeCenter_ItsScreenListsTheOffersAndTakingOnePaysItsCostAndGivesItsOutcome()
    {
        using (Server server = Player(3, WithTradeCenter))
        {
            Tap("tradeCenter");
            ListUI offers = Screen<TradeCenterScreen>().offersList;
            // The screen lists the two offers in order, wheat first.
            Assert.Equal(new[] { "wheatOffer", "gemOffer" }, offers.data.Cast<StorePack>().Select(x => x.key));
            int money = global::Player.instance.money;
            int wheat = global::Player.instance.GetResourceCount(Resource.Type.wheat);

            Click(offers.GetRenderer(0));
            // The wheat offer costs 30 money and gives 10 wheat; its button then hides, and the
            // server marks the offer collected.
            Assert.Equal(money - 30, global::Player.instance.money);
            Assert.Equal(wheat + 10, global::Player.instance.GetResourceCount(Resource.Type.wheat));
            Assert.False(((TradeCenterItemRenderer)offers.GetRenderer(0)).button.activeSelf);
            Until(server, p => p.money == money - 30 && p.storage["wheat"] == wheat + 10 && p.settings.GetValueOrDefault("wheatOffer") == "collected");
        }
    }

    [Fact]
    public void TradeCenter_AnOfferCollectedOrTooExpensiveIsNotTaken()
    {
        using (Server server = Player(3, (s, player) =>
        {
            WithTradeCenter(s, player);
            // The wheat offer is marked collected on the server before the game loads.
            player.settings["wheatOffer"] = "collected";
        }))
        {
            Tap("tradeCenter");
            ListUI offers = Screen<TradeCenterScreen>().offersList;
            int money = global::Player.instance.money;
            int gems = global::Player.instance.pearl;

            // The collected offer does nothing and raises no alert; the gem offer costs more than
            // the player holds and raises not_enough_resource.
            Click(offers.GetRenderer(0));
            Assert.False(Alerted("not_enough_resource"));
            Click(offers.GetRenderer(1));
            Assert.True(Alerted("not_enough_resource"));
            // The first entry's key reads collected, and neither money nor gems have changed.
            Assert.Equal(new[] { "collected", "gemOffer" }, offers.data.Cast<StorePack>().Select(x => x.key));
            Assert.Equal(money, global::Player.instance.money);
            Assert.Equal(gems, global::Player.instance.pearl);
        }
    }
}
