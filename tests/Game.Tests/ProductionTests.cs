using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>
/// Production, storage, selling and customer orders, from the start against the server stand-in.
/// </summary>
public class ProductionTests
{
    /// <summary>
    /// Inside this class, unqualified Begin calls resolve here rather than to Play.Begin, so every
    /// test gets the extra cache clearing.
    /// </summary>
    private static AppController Begin(GameServer.Server server)
    {
        // Runs the game's restart handlers and resets the loop before the cache is cleared and the
        // game is launched again.
        Reset();
        // The shared progress bars outlive PlayerLoop.Reset; the game forgets them when it restarts.
        ((Dictionary<string, GameObject>)typeof(ResourceManager).GetField("_instantiatedPrefabs",
            System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).Clear();
        // Launch sets a one-second event batch timeout and runs until the map has loaded.
        return Launch(server);
    }

    /// <summary>
    /// Waits until the events sent so far are answered, then starts again from the server's data.
    /// </summary>
    private static void Restart(GameServer.Server server)
    {
        // Fails the test unless the pending events are answered within 10 seconds, so the reload
        // reads data that includes them.
        Answered(10);
        // A further 1.5 seconds of play, longer than the one-second batch timeout Launch sets.
        Wait(1.5f);
        // The local Begin, so the prefab cache is cleared again before the reload.
        Begin(server);
    }

    /// <summary>
    /// Gives each state one frame through Press, then steps one more frame with no new input after
    /// the last state.
    /// </summary>
    private static void Frames(params InputDevice.State[] states)
    {
        foreach (InputDevice.State state in states)
            Press(state);
        PlayerLoop.Step(PlayerLoop.frameTime);
    }

    /// <summary>
    /// A pointer state over a world object: the hit is the target at its own position, and the
    /// screen position is where the main camera shows it.
    /// </summary>
    private static InputDevice.State On(Transform target, bool pressed)
    {
        return new InputDevice.State { pressed = pressed, hit = target, hitPoint = target.position, position = Camera.main.WorldToScreenPoint(target.position) };
    }

    /// <summary>
    /// Down, up and Frames' extra frame: three frames in all, without the second that Play.Tap runs
    /// after.
    /// </summary>
    private static void Tap(Transform target)
    {
        Frames(On(target, true), On(target, false));
    }

    /// <summary>
    /// Presses the product item of the open factory screen and drags it onto the factory.
    /// </summary>
    private static void DragProductOnto(int item, Factory2 factory)
    {
        // The item is taken by index from the product list of the last factory screen found, so 0
        // is the first listed product.
        GameObject product = Object.FindObjectsOfType<BaseFactoryScreen>().Last().productListUI.GetComponentsInChildren<BaseItemRenderer>()[item].gameObject;
        // The drag starts 100 pixels below the factory on screen, moves to 50 below, and is
        // released on the factory itself.
        Vector3 below = Camera.main.WorldToScreenPoint(factory.transform.position) - new Vector3(0, 100, 0);
        Frames(new InputDevice.State { pressed = true, overUI = product, position = below }, new InputDevice.State { pressed = true, position = below + new Vector3(0, 50, 0) },
            On(factory.transform, true), On(factory.transform, false));
    }

    /// <summary>
    /// A farm built as the build menu does, opened by a tap once built, then deselected.
    /// </summary>
    private static Factory2 BuildFarm()
    {
        // Searches the first five build menu pages (0 to 4) for the entry whose rules are named
        // farm; First throws if none has it.
        MenuBuildingData farm = Enumerable.Range(0, 5).SelectMany(i => MenuData.instance[i].Cast<MenuBuildingData>()).First(x => x.rules.name == "farm");
        SceneManager.instance.CreateBuilding(farm, false);
        // One frame is stepped before the construction screen is looked up.
        PlayerLoop.Step(PlayerLoop.frameTime);
        Object.FindObjectOfType<ConstructionScreen>().acceptButton.onClick.Invoke();
        // Single fails unless exactly one farm is on the map, so the tests start from a map
        // without one.
        Factory2 built = SceneManager.instance.mapElements.GetAll<Factory2>(MapElement.Type.farm).Single();
        // Waits up to 10 seconds for the opening state; the tap that follows takes the farm to
        // normal, checked after deselecting.
        Assert.True(PlayerLoop.RunUntil(() => built.state == Building.State.opening, 10));
        Tap(built.transform);
        built.DeSelect();
        Assert.Equal(Building.State.normal, built.state);
        return built;
    }

    /// <summary>
    /// Takes the last open popup whose name starts with the type's name plus "Popup", e.g.
    /// consumeGem gives consumeGemPopup; the cast throws if it isn't a T.
    /// </summary>
    private static T Popup<T>(PopupManager.PopupType type) where T : BasePopup
    {
        return (T)PopupManager.instance.openPopups.Last(p => p.name.StartsWith(type + "Popup"));
    }

    /// <summary>
    /// Clicks the slot of the queued factory screen's list.
    /// </summary>
    private static void ClickSlot(ListUI list, int index)
    {
        // A frame first, so the list shows its slot renderers before one is picked by index.
        PlayerLoop.Step(PlayerLoop.frameTime);
        Click(list.GetComponentsInChildren<FactorySlotItemRenderer>()[index].gameObject);
    }

    /// <summary>
    /// Down then up over the UI object plus Frames' extra frame; tests that also want a second of
    /// play call Play.Click by its class name.
    /// </summary>
    private static void Click(GameObject target)
    {
        Frames(new InputDevice.State { pressed = true, overUI = target }, new InputDevice.State { overUI = target });
    }

    private static void AcceptGems()
    {
        // A frame lets the gem popup open before the last one of its type is found and accepted.
        PlayerLoop.Step(PlayerLoop.frameTime);
        Popup<ConsumeGemPopup>(PopupManager.PopupType.consumeGem).acceptButton.onClick.Invoke();
    }

    [Fact]
    public void Factory_ProducesWhatIsDraggedOntoItAndTheNextDragCollectsItIntoTheWarehouse()
    {
        using (GameServer.Server server = StartServer())
        {
            Begin(server);
            Factory2 farm = BuildFarm();
            // The wheat count before production; one collection should add exactly one.
            int wheat = Player.instance.GetResourceCount(Resource.Type.wheat);

            Tap(farm.transform);
            Assert.Equal(Navigator.ScreenType.factorySingle, Navigator.instance.GetLastScreenType());
            DragProductOnto(0, farm);
            Assert.Equal(FactoryProduct.State.busy, farm.workingState);
            Assert.Equal("wheat", farm.producer.name);
            // Deselecting and tapping again reopens the busy farm, which now shows its progress
            // bar.
            farm.DeSelect();
            Tap(farm.transform);
            SingleFactoryProgressbar bar = Object.FindObjectOfType<SingleFactoryProgressbar>();
            Assert.True(bar.gameObject.activeInHierarchy);
            // The bar's maximum is expected at 10, within the 15 seconds allowed below for the
            // product to become ready.
            Assert.Equal(10, bar.slider.maxValue);

            Assert.True(PlayerLoop.RunUntil(() => farm.workingState == FactoryProduct.State.ready, 15));
            Assert.False(bar.gameObject.activeInHierarchy);
            farm.DeSelect();
            Tap(farm.transform);
            // The same drag on a ready farm collects: the farm goes back to wait, wheat rises by
            // one and xp reaches 1.
            DragProductOnto(0, farm);
            Assert.Equal(FactoryProduct.State.wait, farm.workingState);
            Assert.Equal(wheat + 1, Player.instance.GetResourceCount(Resource.Type.wheat));
            Assert.Equal(1, Player.instance.xp);

            // After the reload these values come from the server, so the collection and the xp
            // must have been sent.
            Restart(server);
            Assert.Equal(wheat + 1, Player.instance.GetResourceCount(Resource.Type.wheat));
            Assert.Equal(1, Player.instance.xp);
        }
    }

    [Fact]
    public void Factory_KeepsItsProductAcrossARestart_WorkingUntilItsTimeIsUpAndCollectedAfterTheNext()
    {
        using (GameServer.Server server = StartServer())
        {
            Begin(server);
            Factory2 farm = BuildFarm();
            int wheat = Player.instance.GetResourceCount(Resource.Type.wheat);
            Tap(farm.transform);
            DragProductOnto(0, farm);
            // Starting production leaves the wheat count unchanged; only collecting adds to it.
            Assert.Equal(wheat, Player.instance.GetResourceCount(Resource.Type.wheat));

            Restart(server);
            // The reload makes new map objects, so the farm is looked up again.
            farm = SceneManager.instance.mapElements.GetAll<Factory2>(MapElement.Type.farm).Single();
            Assert.Equal(FactoryProduct.State.busy, farm.workingState);
            Assert.Equal("wheat", farm.producer.name);
            Assert.True(PlayerLoop.RunUntil(() => farm.workingState == FactoryProduct.State.ready, 15));

            // A second reload checks that the ready state is kept as well as the busy one.
            Restart(server);
            farm = SceneManager.instance.mapElements.GetAll<Factory2>(MapElement.Type.farm).Single();
            Assert.Equal(FactoryProduct.State.ready, farm.workingState);
            Tap(farm.transform);
            DragProductOnto(0, farm);
            Assert.Equal(FactoryProduct.State.wait, farm.workingState);
            Assert.Equal(wheat + 1, Player.instance.GetResourceCount(Resource.Type.wheat));
        }
    }

    [Fact]
    public void Storage_ListsTheProductsAndSellsTheChosenAmountToTheDealerForHalfItsPrice()
    {
        using (GameServer.Server server = StartServer())
        {
            Begin(server);
            UnityEngine.UI.Text hud = Object.FindObjectOfType<StorageIndicator>().GetComponentInChildren<UnityEngine.UI.Text>();
            // The HUD shows stock over capacity; the 6 is the 4 and 2 listed below.
            Assert.Equal("6/100", hud.text);
            Tap(SceneManager.instance.mapElements.GetAll<Storage>(MapElement.Type.storage).Single().transform);
            Assert.Equal(Navigator.ScreenType.storage, Navigator.instance.GetLastScreenType());
            StorageScreen screen = Object.FindObjectOfType<StorageScreen>();
            Assert.Equal("6/100", Text(screen.capacityText));
            Assert.Equal(new[] { "4", "2" }, screen.storageList.GetComponentsInChildren<StorageItemRenderer>().Select(r => r.countText.text));

            int money = Player.instance.money;
            Click(screen.storageList.GetComponentsInChildren<StorageItemRenderer>()[0].gameObject);
            SystemSellPopup popup = Popup<SystemSellPopup>(PopupManager.PopupType.systemSell);
            // Opening the first item, wheat with 4 in stock, shows 2; one Increase makes 3, so
            // selling leaves 4 - 3 = 1 wheat, adds 6 money (2 each) and takes storage from 6 to 3.
            Assert.Equal("2", Text(popup.countText));
            popup.Increase();
            Click(popup.acceptButton.gameObject);
            Assert.Equal(1, Player.instance.GetResourceCount(Resource.Type.wheat));
            Assert.Equal(money + 6, Player.instance.money);
            Assert.Equal("3/100", hud.text);
            Assert.Equal("3/100", Text(screen.capacityText));
            Assert.Equal(new[] { "1", "2" }, screen.storageList.GetComponentsInChildren<StorageItemRenderer>().Select(r => r.countText.text));
            // Accepting also closes the popup.
            Assert.DoesNotContain(popup, PopupManager.instance.openPopups);

            Restart(server);
            Assert.Equal(1, Player.instance.GetResourceCount(Resource.Type.wheat));
            Assert.Equal(money + 6, Player.instance.money);
        }
    }

    [Fact]
    public void Customer_ServedFromStorageLeavesAndTheServersNextOrderBringsANewOne()
    {
        using (GameServer.Server server = StartServer())
        {
            Begin(server);
            List<CustomerCharacter> customers = Object.FindObjectsOfType<CustomerCharacter>().ToList();
            // The customers, ordered by their orders' index, carry exactly the player's current
            // orders.
            Assert.Equal(Player.instance.currentOrders, customers.Select(c => c.order).OrderBy(o => o.index));
            Assert.True(PlayerLoop.RunUntil(() => customers.All(c => c.charState == Character.CharState.standing), 10));

            // First throws unless at least one order can be met from the starting stock.
            CustomerCharacter customer = customers.First(c => c.order.feasible);
            Order order = customer.order;
            Tap(customer.transform);
            Assert.Equal(Navigator.ScreenType.order, Navigator.instance.GetLastScreenType());
            OrderScreen screen = Object.FindObjectOfType<OrderScreen>();
            Assert.Equal(order.money.ToString(), Text(screen.moneyText));
            Assert.Equal(order.requirements, screen.requirementsList.GetComponentsInChildren<RequirementItemRenderer>().Select(r => r.requirement));
            // Money, xp and total stock before delivery, for the differences checked below.
            int money = Player.instance.money, xp = Player.instance.xp, sum = Player.instance.storage.sum;
            Click(screen.deliverButton.gameObject);
            Assert.Equal(Navigator.ScreenType.none, Navigator.instance.GetLastScreenType());
            Assert.Equal(Character.CharState.happy, customer.charState);
            Assert.Equal(money + order.money, Player.instance.money);
            Assert.Equal(xp + order.xp, Player.instance.xp);
            // Storage falls by the summed counts of the order's requirements.
            Assert.Equal(sum - order.requirements.Sum(r => r.count), Player.instance.storage.sum);

            // A destroyed Unity object compares as false, so !customer turns true once the
            // customer has left and been destroyed.
            Assert.True(PlayerLoop.RunUntil(() => !customer, 20));
            // The server's next order takes the same index, and a new customer appears for it.
            Assert.True(PlayerLoop.RunUntil(() => Player.instance.currentOrders[order.index] != order, 10));
            Order next = Player.instance.currentOrders[order.index];
            Assert.Equal(next, Object.FindObjectsOfType<CustomerCharacter>().Single(c => c.order.index == order.index).order);

            Restart(server);
            Assert.Equal(money + order.money, Player.instance.money);
            // Only the id is compared after the reload, since the reloaded order is a new object.
            Assert.Equal(next.id, Player.instance.currentOrders[order.index].id);
        }
    }

    [Fact]
    public void Factory_LineAndStorageHoldTheirSlotsAndBoughtOnesMore_AFullWarehouseRefusesTheProduct()
    {
        using (GameServer.Server server = StartServer())
        {
            Begin(server);
            Factory2 farm = BuildFarm();
            Product wheat = farm.availableProducts[0];
            // The first Produce starts the one-slot farm; the second is refused while it works.
            Assert.True(farm.Produce(wheat));
            Assert.False(farm.Produce(wheat));

            // A one-slot factory's screen has no locked slot to tap: its queue is bought directly.
            farm.IncreaseQueue();
            // The extra queue slot costs gems, paid by accepting the popup.
            AcceptGems();
            Tap(farm.transform);
            FactoryQueuedScreen screen = Object.FindObjectOfType<FactoryQueuedScreen>();
            Assert.Equal(Navigator.ScreenType.factoryQueued, Navigator.instance.GetLastScreenType());
            DragProductOnto(0, farm);
            // The line now holds two products, with a third slot still locked.
            Assert.Equal(new[] { FactorySlot.State.full, FactorySlot.State.full, FactorySlot.State.locked }, farm.productLine.Select(x => x.state));

            // The second product finishes with the factory's one storage slot taken: it waits in the line.
            Assert.True(PlayerLoop.RunUntil(() => farm.productLine[0].state == FactorySlot.State.full && farm.productLine[0].product.state == FactoryProduct.State.ready, 25));
            // Alerted compares the localized text of the key with the texts on screen.
            Assert.True(Alerted("factory_free_storage_not_found"));

            // Fills the warehouse by adding wheat equal to its free space, e.g. 94 when 6 of 100
            // are used.
            Player.instance.AddResource(new Requirement("wheat", Player.instance.storageMaxCapacity - Player.instance.storage.sum));
            // Collecting into a full warehouse is refused, and the storage slot stays full.
            ClickSlot(screen.storageListUI, 0);
            Assert.True(Alerted("warehouse_full"));
            Assert.Equal(FactorySlot.State.full, farm.storage[0].state);

            // Buying the second storage slot lets the product waiting in the line move into it,
            // freeing the line's first slot.
            ClickSlot(screen.storageListUI, 1);
            AcceptGems();
            Assert.Equal(new[] { FactorySlot.State.full, FactorySlot.State.full, FactorySlot.State.locked }, farm.storage.Select(x => x.state));
            Assert.Equal(FactorySlot.State.free, farm.productLine[0].state);
            // 10 gems are left after both purchases; the reload checks that the server kept that
            // count.
            Assert.Equal(10, Player.instance.pearl);

            Restart(server);
            Assert.Equal(10, Player.instance.pearl);
        }
    }

    [Fact]
    public void Factory_MissingRequirementsAreOfferedForGemsAndProducedOnceBought()
    {
        using (GameServer.Server server = StartServer())
        {
            Begin(server);
            Factory2 farm = BuildFarm();
            Product sesame = farm.availableProducts[1];
            // With money set to 1, sesame's cost falls short by 1, which the popup lists as
            // money:1.
            Player.instance.money = 1;
            Assert.False(farm.Produce(sesame));
            Assert.Null(farm.producer);

            PlayerLoop.Step(PlayerLoop.frameTime);
            BuyRequirementsPopup popup = Popup<BuyRequirementsPopup>(PopupManager.PopupType.buyRequirements);
            // Each requirement is shown as name:count, joined by commas.
            Assert.Equal("money:1", string.Join(",", popup.list.data.Cast<Requirement>().Select(r => r.product.name + ":" + r.count)));
            popup.acceptButton.onClick.Invoke();
            // Accepting buys the shortfall with gems and starts production, spending the 1 money
            // and leaving 19 gems.
            Assert.Equal("sesame", farm.producer.name);
            Assert.Equal(0, Player.instance.money);
            Assert.Equal(19, Player.instance.pearl);
        }
    }

    [Fact]
    public void SellPopup_KeepsTheAmountWithinTheStockAndSellsNothingWithoutStock()
    {
        using (GameServer.Server server = StartServer())
        {
            Begin(server);
            Storage storage = SceneManager.instance.mapElements.GetAll<Storage>(MapElement.Type.storage).Single();
            Tap(storage.transform);
            // The second item, sesame, has 2 in stock.
            Click(Object.FindObjectOfType<StorageScreen>().storageList.GetComponentsInChildren<StorageItemRenderer>()[1].gameObject);
            SystemSellPopup sesame = Popup<SystemSellPopup>(PopupManager.PopupType.systemSell);
            UnityEngine.UI.Text count = sesame.countText.GetComponent<UnityEngine.UI.Text>();
            // Decrease stops at 1, and Increase stops at the stock of 2.
            sesame.Decrease();
            Assert.Equal("1", count.text);
            sesame.Increase();
            sesame.Increase();
            Assert.Equal("2", count.text);
            PopupManager.instance.RemoveAll();

            int money = Player.instance.money;
            SystemSellPopup bread = (SystemSellPopup)PopupManager.instance.Add(PopupManager.PopupType.systemSell,
                new Dictionary<string, object> { { "storage", storage }, { "requirment", new Requirement("bread", 0) } });
            bread.Increase();
            // With no stock, accepting sells nothing, keeps the popup open and queues no event.
            bread.acceptButton.onClick.Invoke();
            Assert.Equal(money, Player.instance.money);
            Assert.Contains(bread, PopupManager.instance.openPopups);
            Assert.True(NetworkManager.instance.IsPendingEventsBatchListEmpty());
        }
    }

    [Fact]
    public void SellPopup_SellsOneAfterADecreaseAndMoreAfterAnIncrease()
    {
        using (GameServer.Server server = StartServer())
        {
            Begin(server);
            Tap(SceneManager.instance.mapElements.GetAll<Storage>(MapElement.Type.storage).Single().transform);
            StorageScreen screen = Object.FindObjectOfType<StorageScreen>();
            Click(screen.storageList.GetComponentsInChildren<StorageItemRenderer>()[0].gameObject);
            // Play.Click finds the button by name and runs a second of play; from 4 wheat, the 2
            // decreased to 1 leaves 3.
            Play.Click("decreaseButton");
            Click(Popup<SystemSellPopup>(PopupManager.PopupType.systemSell).acceptButton.gameObject);
            Assert.Equal(3, Player.instance.GetResourceCount(Resource.Type.wheat));

            Click(screen.storageList.GetComponentsInChildren<StorageItemRenderer>()[0].gameObject);
            // After the Increase, all three wheat left are sold.
            Play.Click("increaseButton");
            Click(Popup<SystemSellPopup>(PopupManager.PopupType.systemSell).acceptButton.gameObject);
            Assert.Equal(0, Player.instance.GetResourceCount(Resource.Type.wheat));
        }
    }

    [Fact]
    public void Order_ThatCannotBeMetIsOfferedForGemsOrRefused_TheServersNextOrderFollowsForTheSameCustomer()
    {
        using (GameServer.Server server = StartServer())
        {
            Begin(server);
            CustomerCharacter[] customers = Object.FindObjectsOfType<CustomerCharacter>().OrderBy(c => c.order.index).ToArray();
            Assert.True(PlayerLoop.RunUntil(() => customers.All(c => c.charState == Character.CharState.standing), 10));
            // Removes the whole stock of every required product, so no order can be met.
            foreach (Requirement requirement in customers.SelectMany(c => c.order.requirements))
                Player.instance.RemoveResource(new Requirement(requirement.product.name, Player.instance.GetResourceCount(requirement.product.type)));
            int money = Player.instance.money, sum = Player.instance.storage.sum, gems = Player.instance.pearl;
            CustomerCharacter customer = customers[0];
            Order order = customer.order;
            Tap(customer.transform);
            OrderScreen screen = Object.FindObjectOfType<OrderScreen>();
            // Delivering without stock opens the buy popup; cancelling it changes nothing and
            // queues no event.
            Click(screen.deliverButton.gameObject);
            Click(Popup<BuyRequirementsPopup>(PopupManager.PopupType.buyRequirements).cancelButton.gameObject);
            Assert.Equal(money, Player.instance.money);
            Assert.Equal(sum, Player.instance.storage.sum);
            Assert.Equal(gems, Player.instance.pearl);
            Assert.True(NetworkManager.instance.IsPendingEventsBatchListEmpty());

            long id = order.id;
            // Deleting closes the screen; the server later gives the same Order object a new id at
            // the same index, back in waiting.
            Click(screen.deleteButton.gameObject);
            Assert.Equal(Navigator.ScreenType.none, Navigator.instance.GetLastScreenType());
            Assert.Equal(Order.OrderDeliveryState.deleted, order.orderDeliveryState);
            Assert.True(PlayerLoop.RunUntil(() => order.id != id, 10));
            Assert.Same(order, Player.instance.currentOrders[order.index]);
            Assert.Equal(Order.OrderDeliveryState.waiting, order.orderDeliveryState);
            // The customer stays, but tapping it now shows a progress bar rather than the order
            // screen.
            Assert.True(customer);
            Tap(customer.transform);
            Assert.NotEqual(Navigator.ScreenType.order, Navigator.instance.GetLastScreenType());
            Assert.Contains(Object.FindObjectsOfType<OrderProgressbar>(), bar => bar.gameObject.activeInHierarchy);

            // The next customer's missing products are bought with gems, and its order is delivered.
            Order bought = customers[1].order;
            Tap(customers[1].transform);
            Click(screen.deliverButton.gameObject);
            // Accepting buys the missing products with gems and delivers, so gems fall and money
            // rises by the order's money.
            Click(Popup<BuyRequirementsPopup>(PopupManager.PopupType.buyRequirements).acceptButton.gameObject);
            Assert.Equal(Character.CharState.happy, customers[1].charState);
            Assert.Equal(money + bought.money, Player.instance.money);
            Assert.True(Player.instance.pearl < gems);
            gems = Player.instance.pearl;

            // After the reload, money and gems must match what the server kept.
            Restart(server);
            Assert.Equal(money + bought.money, Player.instance.money);
            Assert.Equal(gems, Player.instance.pearl);
        }
    }
}
