/*
 * Drives the map through the same input a player uses, against a GameServer.Server, and checks
 * tiles, building states, money, gems and the events sent. Each test opens its server with Serve,
 * which resets the map's static input state before starting the game. Helpers then click UI
 * buttons, feed InputDevice states to the map and step PlayerLoop so timers, animations and
 * requests advance. Sent subscribes to NetworkManager.EventAdded, so it records only events added
 * after it is called. Restart waits for the server before starting again, so checks after it see
 * what the server kept.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

/// <summary>
/// The map against the server stand-in: building from the menu's items, edit mode, upgrades and
/// removals, and walkers on the roads.
/// </summary>
public class MapTests
{
    /// <summary>
    /// EDIT_MODE and the previewed and displaced elements are static, so they outlive the previous
    /// test or restart; they are reset before Play.Begin so a new start is not in edit mode and
    /// holds no leftover preview.
    /// </summary>
    private static void Begin(GameServer.Server server)
    {
        // The map's input as a new process has it.
        Building.EDIT_MODE = false;
        TileTouchHandler.PREVIEWED_ELEMENT = null;
        TileTouchHandler.ClearDisplacedElement();
        Play.Begin(server);
    }

    /// <summary>
    /// Every test in this class starts here, so each one gets a new server and a started game with
    /// the map state reset.
    /// </summary>
    private static GameServer.Server Serve()
    {
        GameServer.Server server = StartServer();
        Begin(server);
        return server;
    }

    /// <summary>
    /// Starts the game again once the server has every event.
    /// </summary>
    private static void Restart(GameServer.Server server)
    {
        // The waits come before Begin: a restart before the last events reach the server would
        // load a state without them.
        Answered(20);
        Wait(1);
        Begin(server);
    }

    private static void Click(Component button)
    {
        Play.Click(button, 0);
    }

    /// <summary>
    /// The pointer on the element at that point; it keeps its place on the screen while the camera
    /// moves.
    /// </summary>
    private static void Point(MapElement element, Vector3 point, bool pressed)
    {
        // The screen position is made from the point's x and z, so points apart on the ground are
        // apart on the screen too; hit and hitPoint name the element directly, so no raycast
        // chooses it.
        Press(new InputDevice.State { pressed = pressed, hit = element.transform, hitPoint = point, position = new Vector3(point.x, point.z, 0f) });
    }

    private static void Tap(MapElement element)
    {
        // A press then a release at the element's own position: nothing moves, so it reads as a
        // tap and not a drag.
        Point(element, element.transform.position, true);
        Point(element, element.transform.position, false);
    }

    /// <summary>
    /// A long press on the element (a preview needs none), then a drag of it, the finger on the
    /// middle of the tile its first tile goes to.
    /// </summary>
    private static void Drag(MapElement element, int x, int z, bool hold = true)
    {
        Vector3 from = element.transform.position;
        // GetCenterPosition with a size of 1 by 1 gives the middle of tile (x, z), where the
        // finger is released.
        Vector3 to = TileManager2.instance.GetCenterPosition(TileManager2.instance.GetTile(x, z).globalPosition, new IntVector2(1, 1));
        // With hold, 15 presses on the same spot make the long press that picks up a placed
        // building; a preview needs only one.
        for (int i = 0; i < (hold ? 15 : 1); i++)
            Point(element, from, true);
        // A small step of 0.1 in x and z starts the drag from the pressed spot before the jump to
        // the target; the release there ends it.
        Point(element, from + new Vector3(0.1f, 0f, 0.1f), true);
        Point(element, to, true);
        Point(element, to, false);
    }

    private static List<Thrift.NetworkEvent> Sent()
    {
        List<Thrift.NetworkEvent> sent = new List<Thrift.NetworkEvent>();
        // The list fills from EventAdded from now on; events added before Sent is called are not
        // in it.
        NetworkManager.instance.EventAdded += (NetworkManager sender, NetEvent.NetworkEventAddedArgs args) => sent.Add(args.nevent);
        return sent;
    }

    /// <summary>
    /// The HUD's menu button, the category's button, then the building's item in the sub menu.
    /// </summary>
    private static Building Preview(MenuData.Category category, MapElement.Type type)
    {
        Click(GameObject.Find("Menu").GetComponent<Button>());
        // The category's button is found by the enum name plus "s", e.g. agricultural gives
        // "agriculturals".
        Click(Shown<MenuMainView>().transform.Find(category + "s"));
        ListUI items = Shown<MenuSubView>().transform.Find("buildingsList").GetComponent<ListUI>();
        // The renderer's index is the item's place in the list's data, found by matching the
        // building type.
        Click(items.GetRenderer(items.data.Cast<MenuBuildingData>().ToList().FindIndex(x => x.rules.type == type)));
        // After a second the clicked item has become the map's previewed element; when the game
        // made none, as for an item above the player's level, the cast gives null.
        PlayerLoop.Run(1);
        return (Building)TileTouchHandler.PREVIEWED_ELEMENT;
    }

    private static T Shown<T>() where T : Component
    {
        PlayerLoop.Run(0.5f);
        // Half a second lets screens open first; the first active instance is returned, or null
        // when none is shown.
        return Object.FindObjectsOfType<T>().FirstOrDefault(x => x.gameObject.activeInHierarchy);
    }

    private static Building At(int x, int z)
    {
        // An empty tile gives null.
        return (Building)TileManager2.instance.GetTile(x, z).mapElement;
    }

    [Fact]
    public void BuildANewBuilding_PaysItsCostAndIsUnderConstructionUntilOpened()
    {
        using (GameServer.Server server = Serve())
        {
            int money = Player.instance.money;
            Building farm = Preview(MenuData.Category.agricultural, MapElement.Type.farm);
            Assert.Equal(Building.State.preview, farm.state);
            // Dragging a preview needs no long press; its first tile goes to (30, 4).
            Drag(farm, 30, 4, false);

            Click(Shown<ConstructionScreen>().acceptButton);
            Assert.Equal(Building.State.underConstruction, farm.state);
            // Accepting takes the cost of 20 at once, before any time passes.
            Assert.Equal(money - 20, Player.instance.money);
            // The farm covers more than one tile: its first is (30, 4) and (31, 5) belongs to it
            // too.
            Assert.Same(farm, At(31, 5));
            // Its bar shows the time left while it is selected.
            Tap(farm);
            UnderConstructionProgressBar bar = Shown<UnderConstructionProgressBar>();
            // Two texts are accepted since part of a second may already have passed when the bar
            // is read.
            Assert.Contains(bar.remainingTimeText.text, new[] { "0:05", "0:04" });
            // After 6 s the building time is over: the bar hides and the farm waits in opening
            // until a tap makes it normal.
            PlayerLoop.Run(6);
            Assert.False(bar.gameObject.activeSelf);
            Assert.Equal(Building.State.opening, farm.state);
            Tap(farm);
            Assert.Equal(Building.State.normal, farm.state);

            // The money stays 20 lower after the restart, so the server kept the payment.
            Restart(server);
            Assert.Equal("farm", At(30, 4).typeString);
            Assert.Equal(1, At(30, 4).level);
            Assert.Equal(money - 20, Player.instance.money);
        }
    }

    [Fact]
    public void Construct_RefusesTakenTilesAndBuysWhatTheMoneyLacksWithGems()
    {
        using (GameServer.Server server = Serve())
        {
            List<Thrift.NetworkEvent> sent = Sent();
            Building farm = Preview(MenuData.Category.agricultural, MapElement.Type.farm);
            Building townHall = SceneManager.instance.mapElements.OfType<TownHall>().First();
            // The tile under the town hall is taken, so dropping the farm there and accepting must
            // leave it a preview.
            TileData taken = TileManager2.instance.GetTile(townHall.transform.position);
            Drag(farm, taken.x, taken.z, false);
            ConstructionScreen screen = Shown<ConstructionScreen>();
            Click(screen.acceptButton);
            Assert.Equal(Building.State.preview, farm.state);
            Assert.Same(townHall, taken.mapElement);

            Drag(farm, 30, 4, false);
            // A player with too little money.
            Player.instance.money = 5;
            int gems = Player.instance.pearl;
            Click(screen.acceptButton);
            Assert.Equal(Building.State.preview, farm.state);
            // Nothing is sent while the popup waits for an answer.
            Assert.Empty(sent);
            BuyRequirementsPopup popup = Shown<BuyRequirementsPopup>();
            Click(popup.acceptButton);
            Assert.Equal(Building.State.underConstruction, farm.state);
            Assert.True(Player.instance.pearl < gems);
            Assert.Equal(0, Player.instance.money);
            // All 5 money is spent, and the OnConstruct event carries the gems spent as text,
            // which must equal the drop in pearl.
            Assert.Equal((gems - Player.instance.pearl).ToString(), sent.Single(x => x.Type == "OnConstruct").Parameters["gems"]);
        }
    }

    [Fact]
    public void EditMode_ALongPressPicksUpABuildingToMoveAndTurn()
    {
        using (GameServer.Server server = Serve())
        {
            List<Thrift.NetworkEvent> sent = Sent();
            Building storage = SceneManager.instance.mapElements.OfType<Storage>().First();
            List<TileData> before = TileManager2.instance.GetTiles(storage);
            // With hold, the long press on a placed building turns on edit mode and the rest of
            // the drag moves it to (30, 4).
            Drag(storage, 30, 4);
            Assert.True(Building.EDIT_MODE);
            EditModeScreen screen = Shown<EditModeScreen>();
            // A storage can be turned, but its delete button is hidden.
            Assert.True(screen.rotationButton.gameObject.activeSelf);
            Assert.False(screen.deleteButton.gameObject.activeSelf);
            Click(screen.rotationButton);
            Click(screen.acceptButton);

            Assert.False(Building.EDIT_MODE);
            Assert.All(before, t => Assert.Null(t.mapElement));
            Assert.All(TileManager2.instance.GetTiles(storage), t => Assert.Same(storage, t.mapElement));
            // Exactly a move and the rotation, in that order, both sent only on accept.
            Assert.Equal(new[] { "OnMove", "OnUpdateVariation" }, sent.Select(x => x.Type));
            Restart(server);
            Assert.Equal("storage", At(30, 4).typeString);
        }
    }

    [Fact]
    public void EditMode_ABuildingDroppedOnAnotherGoesBackToItsTiles()
    {
        using (GameServer.Server server = Serve())
        {
            List<Thrift.NetworkEvent> sent = Sent();
            Building storage = SceneManager.instance.mapElements.OfType<Storage>().First();
            Building shop = SceneManager.instance.mapElements.OfType<Shop>().First();
            List<TileData> before = TileManager2.instance.GetTiles(storage);
            TileData shopTile = TileManager2.instance.GetTile(shop.transform.position);
            // Dropping the storage on the shop's tile makes it overlap the shop.
            Drag(storage, shopTile.x, shopTile.z);
            Click(Shown<EditModeScreen>().acceptButton);

            Assert.All(before, t => Assert.Same(storage, t.mapElement));
            Assert.Same(shop, shopTile.mapElement);
            // No event is sent, since nothing moved.
            Assert.Empty(sent);
        }
    }

    [Fact]
    public void Menu_AnItemAboveTheLevelIsNotPlacedAndTheShopButtonSwapsTheMenuForTheStore()
    {
        using (GameServer.Server server = Serve())
        {
            // The house needs a higher level than the start (the residency test raises it to 3),
            // so no preview is made and the menu stays the last screen.
            Assert.Null(Preview(MenuData.Category.residential, MapElement.Type.house));
            Assert.Equal(Navigator.ScreenType.menu, Navigator.instance.GetLastScreenType());
            Click(GameObject.Find("Overlay").GetComponent<Button>());
            Click(GameObject.Find("Menu").GetComponent<Button>());
            Click(Shown<MenuMainView>().shop);
            Shown<NewPurchaseScreen>();
            // Only the store's screen is left on the navigator: the shop button replaces the menu
            // rather than stacking on it.
            Assert.Equal("purchaseScreen(Clone)", Assert.Single(Navigator.instance.screens).name);
        }
    }

    [Fact]
    public void EditMode_ADecorationChangesItsFloorAndIsDeleted()
    {
        using (GameServer.Server server = Serve())
        {
            List<Thrift.NetworkEvent> sent = Sent();
            Building flower = Preview(MenuData.Category.decoration, MapElement.Type.boxFlower);
            // A decoration's preview puts the map in edit mode at once.
            Assert.True(Building.EDIT_MODE);
            Drag(flower, 30, 4, false);
            Click(Shown<ConstructionScreen>().acceptButton);
            // It is normal straight after accept, with no construction time, unlike the farm.
            Assert.Equal(Building.State.normal, flower.state);
            Click(Shown<EditModeScreen>().acceptButton);

            Drag(flower, 31, 4);
            EditModeScreen screen = Shown<EditModeScreen>();
            Click(screen.floorButton);
            Assert.True(screen.deleteButton.gameObject.activeSelf);
            Click(screen.deleteButton);
            Click(screen.acceptButton);
            Assert.Null(At(30, 4));
            Assert.Null(At(31, 4));
            // == null is true for a destroyed object, so this shows the decoration was destroyed.
            Assert.True(flower == null);
            Assert.Equal(0, Player.instance.buildingCount.Count(MapElement.Type.boxFlower));
            // No OnMove appears: the move to (31, 4) and the deletion are accepted in the same
            // edit, so only placing, the floor change and the deletion are sent.
            Assert.Equal(new[] { "OnConstruct", "OnUpdateVariation", "OnDestroyBuilding" }, sent.Select(x => x.Type));
        }
    }

    [Fact]
    public void RemoveAnObstacle_PaysAndTakesItsTimeThenFreesItsTiles()
    {
        using (GameServer.Server server = Serve())
        {
            int money = Player.instance.money;
            int xp = Player.instance.xp;
            Obstacle bush = SceneManager.instance.obstaclesList.First(x => x.typeString == "bush");
            TileData tile = TileManager2.instance.GetTile(bush.transform.position);
            Tap(bush);
            Click(Shown<ObstacleScreen>().upgradeButton);
            Click(Shown<ConfirmRequirementsPopup>().acceptButton);
            // Removing the bush costs 10 money and gives 1 xp at once, then runs a timed removal
            // like a construction.
            Assert.Equal(money - 10, Player.instance.money);
            Assert.Equal(xp + 1, Player.instance.xp);
            Assert.Equal(Building.State.underConstruction, bush.state);
            // After 6 s a tap ends the removal, and the extra half second gives the bush time to
            // be destroyed.
            PlayerLoop.Run(6);
            Tap(bush);
            PlayerLoop.Run(0.5f);

            Assert.True(bush == null);
            Assert.Null(tile.mapElement);
            // The tile is still empty and the money still lower after the restart, so the server
            // kept the removal.
            Restart(server);
            Assert.Null(tile.mapElement);
            Assert.Equal(money - 10, Player.instance.money);
        }
    }

    [Fact]
    public void ResidencyScreen_StepsToTheNextHouseInUse()
    {
        using (GameServer.Server server = Serve())
        {
            // Level 3 lets the house item be placed.
            Player.instance.level = 3;
            Building first = Preview(MenuData.Category.residential, MapElement.Type.house);
            Drag(first, 30, 4, false);
            Click(Shown<ConstructionScreen>().acceptButton);
            Building second = Preview(MenuData.Category.residential, MapElement.Type.house);
            Drag(second, 33, 4, false);
            Click(Shown<ConstructionScreen>().acceptButton);
            // 21 s covers both houses' building time, and the two taps open them.
            PlayerLoop.Run(21);
            Tap(first);
            Tap(second);

            Tap(first);
            Shown<ResidencyScreen>();
            // With the first house selected, the next button moves the selection to the second
            // house.
            Click(GameObject.Find("nextButton").GetComponent<Button>());
            Assert.True(second.selected);
            Assert.False(first.selected);
        }
    }

    [Fact]
    public void Outline_ShowsOnATappedHouseAndNeitherBuildingItNorAReloadThrows()
    {
        List<string> thrown = new List<string>();
        // The handler may run on other threads, hence the lock; only exceptions are kept, and they
        // become the failure message.
        Application.LogCallback log = (condition, stackTrace, type) => { if (type == LogType.Exception) lock (thrown) thrown.Add(condition); };
        using (GameServer.Server server = Serve())
        {
            // Subscribed after Serve, so exceptions thrown while the game first starts are not
            // counted.
            Application.logMessageReceivedThreaded += log;
            try
            {
                Player.instance.level = 3;
                Building house = Preview(MenuData.Category.residential, MapElement.Type.house);
                Drag(house, 30, 4, false);
                Click(Shown<ConstructionScreen>().acceptButton);
                Tap(house);
                PlayerLoop.Run(0.5f);
                OutlineDecorator outline = house.GetComponentInChildren<OutlineDecorator>();
                Assert.True(outline != null && outline.gameObject.activeSelf);

                AppController old = AppController.instance;
                GameManager.instance.Reload();
                // Up to 30 s for the reload, given the AppController from before it.
                Assert.True(PlayerLoop.RunUntil(() => Reloaded(old), 30));
                Assert.True(thrown.Count == 0, string.Join("\n", thrown));
            }
            finally
            {
                // Removed in finally so a failing assert does not leave the handler on the static
                // event for later tests.
                Application.logMessageReceivedThreaded -= log;
            }
        }
    }

    [Fact]
    public void ALockedBuildingIsNotOfferedForUnlocking()
    {
        using (GameServer.Server server = Serve())
        {
            Building caravansary = SceneManager.instance.mapElements.OfType<Caravansary>().First();
            Assert.True(caravansary.locked);
            Tap(caravansary);
            // Tapping the locked caravansary opens no ObstacleScreen, so Shown finds none.
            Assert.Null(Shown<ObstacleScreen>());
        }
    }

    [Fact]
    public void WalkersKeepToTheRoadsAndCreaturesCrossTheMap()
    {
        using (GameServer.Server server = Serve())
        {
            // Any CharacterMover that is not a customer's.
            CharacterMover walker = Object.FindObjectsOfType<CharacterMover>().First(x => !(x is CustomerMover));
            List<Vector3> seen = new List<Vector3>();
            // Steps frame by frame through 20 s of game time, recording the walker's position
            // after each frame.
            for (float t = 0; t < 20; t += PlayerLoop.frameTime)
            {
                PlayerLoop.Step(PlayerLoop.frameTime);
                seen.Add(walker.transform.position);
            }
            // More than 10 different positions show the walker moved, and every recorded position
            // must be on a road tile.
            Assert.True(seen.Distinct().Count() > 10);
            Assert.All(seen, p => Assert.True(MapElement.IsRoadBlock(TileManager2.instance.GetTile(p))));

            AnimatedMapElement creature = Object.FindObjectOfType<AnimatedMapElement>();
            Vector3 start = creature.transform.position;
            PlayerLoop.Run(1);
            // The creature moves within a second.
            Assert.NotEqual(start, creature.transform.position);
            // The slowest takes the longest of its paths in under 90 s.
            PlayerLoop.Run(90);
            // After 90 s more the creature has finished and been destroyed.
            Assert.True(creature == null);
        }
    }

    [Fact]
    public void Paths_RunOnRoadTilesOnly()
    {
        using (GameServer.Server server = Serve())
        {
            TileManager2 tiles = TileManager2.instance;
            Building townHall = SceneManager.instance.mapElements.OfType<TownHall>().First();
            TileData start = tiles.GetTile(2, 10);
            // From tile (2, 10) to the first road tile found in row z = 11.
            TileData end = tiles.tiles.First(t => MapElement.IsRoadBlock(t) && t.z == 11);
            List<TileData> path = new PathFinder().FindPath(start, end);
            Assert.Same(end, path.Last());
            Assert.All(path, t => Assert.True(MapElement.IsRoadBlock(t)));
            // Each step moves one tile along x or z: neighbours are at distance 1, so no diagonal
            // moves or skipped tiles.
            Assert.All(path.Zip(path.Skip(1), (a, b) => System.Math.Abs(a.x - b.x) + System.Math.Abs(a.z - b.z)), d => Assert.Equal(1, d));

            // An end that cannot be reached, here the town hall's tile or (20, 30), gives an empty
            // list and not null.
            Assert.Empty(new PathFinder().FindPath(start, tiles.GetTile(townHall.transform.position)));
            Assert.Empty(new PathFinder().FindPath(start, tiles.GetTile(20, 30)));
        }
    }
}
