/*
 * Plays the new-player tutorial and the level-up popups with training on, by taps and clicks. It
 * checks the current step key, which map objects show a training arrow, the open screens and
 * popups, and whether input is locked. Begin rebuilds and loads the game on the same server, so
 * calling it again in a test checks what a restart resumes. The level-up tests mark tute_step as
 * finished and call Begin a second time before acting.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

/// <summary>
/// The tutorial of a new player and the level-ups, with training on (no skipTraining), against the
/// server stand-in.
/// </summary>
public class TutorialTests
{
    private static void Begin(GameServer.Server server)
    {
        Reset();
        // The false argument to Game keeps training on.
        Loaded(Game(server, false));
        // In real time, so that the requests of the start are answered before the test goes on.
        Wait(1);
    }

    private static string Step
    {
        get { return TrainingManager.instance.GetCurrentStepKey(); }
    }

    /// <summary>
    /// The map objects showing a training arrow (a customer's is on its order balloon).
    /// </summary>
    private static string[] Arrows()
    {
        // The listed name is the object's own when it is a map element and its parent's otherwise,
        // so the arrow on a customer's order balloon lists the customer.
        return Object.FindObjectsOfType<TrainingFocusListener>().Where(l => l.arrowExists)
            .Select(l => l.GetComponent<MapElement>() ? l.name : l.transform.parent.name).ToArray();
    }

    private static string[] Screens()
    {
        return Navigator.instance.screens.Select(s => s.name).ToArray();
    }

    /// <summary>
    /// How many popups of that type are open (a request of an earlier test may open another one).
    /// </summary>
    private static int Open<T>()
    {
        // OfType counts only popups of type T among those open.
        return PopupManager.instance.openPopups.OfType<T>().Count();
    }

    private static string MentorTitle()
    {
        return Object.FindObjectOfType<SimpleMentorPopup>().titleText.GetComponent<Text>().text;
    }

    [Fact]
    public void Tutorial_LeadsANewPlayerStepByStepAndItsEndUnlocksInput()
    {
        using (GameServer.Server server = StartServer())
        {
            Begin(server);
            Assert.True(TrainingManager.instance.locked);
            Assert.Equal("Welcome!", MentorTitle());

            Click("okButton");
            // After Welcome each step points at one object: first the storage, then the farmer.
            Assert.Equal(new[] { "storage" }, Arrows());
            Tap("storage");
            Assert.Equal(new[] { "farmer" }, Arrows());
            Tap("farmer");
            Assert.Equal("fill_order_dialog", Step);
            Click("okButton");
            Assert.Equal("Time to build", MentorTitle());
            Click("okButton");

            // The farm step leaves the player free: the build menu's farms, the farm's item, placed
            // under an arrow; accepting builds it.
            Assert.False(TrainingManager.instance.locked);
            Click("Menu");
            Click("agriculturals");
            Click("buildingsList/item_0/MenuItemRenderer(Clone)");
            Assert.Equal(new[] { "farm" }, Arrows());
            int money = Player.instance.money;
            Click("acceptButton");
            // Accepting the placement takes the farm's 20 money and leaves the farm under
            // construction.
            Assert.Equal(money - 20, Player.instance.money);
            Assert.Equal(Building.State.underConstruction, GameObject.Find("farm").GetComponent<Building>().state);
            Assert.Equal("collect_farm_dialog", Step);
            Click("okButton");

            Assert.False(TrainingManager.instance.locked);
            // The finished tutorial is stored in tute_step, so after the next Begin there is no
            // step and no mentor popup.
            Assert.Equal("finished", UserPrefs.GetString(UserPrefs.prefKey.tute_step));
            Assert.True(GameObject.Find("Menu").GetComponent<Button>().enabled);

            Begin(server);
            Assert.Equal(string.Empty, Step);
            Assert.Equal(0, Open<SimpleMentorPopup>());
        }
    }

    [Fact]
    public void Levelup_XpOfAnOrderPastTheMaximumShowsTheNextLevelThenTheLevelsTrainingAndTheHudFollows()
    {
        using (GameServer.Server server = StartServer())
        {
            Begin(server);
            UserPrefs.SetString(UserPrefs.prefKey.tute_step, "finished");
            // With tute_step finished the second start runs no tutorial: the HUD reads 200 money,
            // 20 gems and level 1, and houses are not yet available.
            Begin(server);
            Assert.Equal("200", GameObject.Find("Money/indicatorText").GetComponent<Text>().text);
            Assert.Equal("20", GameObject.Find("Gems/indicatorText").GetComponent<Text>().text);
            Assert.Equal("1", GameObject.Find("Level/indicatorText").GetComponent<Text>().text);
            Assert.False(MenuData.instance[(int)MenuData.Category.residential].Cast<MenuBuildingData>().First(b => b.rules.type == MapElement.Type.house).availabled);

            // Deliver a feasible order through its customer's order screen.
            Player.instance.xp = Player.instance.maxXp - 1;
            int levelupsEnded = 0;
            TrainingManager.instance.OnLevelupEnds += () => levelupsEnded++;
            // The loop waits for the first customer with a feasible order to be standing before
            // the tap opens its order screen.
            CustomerCharacter customer = Object.FindObjectsOfType<CustomerCharacter>().First(c => c.order.feasible);
            Assert.True(PlayerLoop.RunUntil(() => customer.charState == Character.CharState.standing, 10));
            Tap(customer.transform);
            Click("deliverButton");
            // Four loop runs let the delivery's XP pass the maximum, raise the level to 2 and open
            // the next-level popup.
            PlayerLoop.Run(4);

            Assert.Equal(2, Player.instance.level);
            NextLevelInfoPopup popup = PopupManager.instance.openPopups.OfType<NextLevelInfoPopup>().Single();
            Assert.Contains(popup.buildingList.data.Cast<BuildingsRules>(), b => b.type == MapElement.Type.tradeCenter);
            Assert.Equal("2", GameObject.Find("Level/indicatorText").GetComponent<Text>().text);

            Click("okButton");
            Assert.Equal(1, levelupsEnded);
            // Closing the popup ends one level-up, and then the mentor announces houses, which the
            // menu now makes available.
            Assert.Equal("Houses unlocked", MentorTitle());
            Assert.True(MenuData.instance[(int)MenuData.Category.residential].Cast<MenuBuildingData>().First(b => b.rules.type == MapElement.Type.house).availabled);
            Click("okButton");
            Assert.Equal(0, Open<SimpleMentorPopup>());
            Assert.False(TrainingManager.instance.locked);
        }
    }

    [Fact]
    public void LockedStep_RefusesOtherTapsButtonsAndTheBackKey()
    {
        using (GameServer.Server server = StartServer())
        {
            Begin(server);
            // After Welcome the step is point_storage and locked: taps on other objects, the menu
            // and the back key leave no screen or confirm popup open.
            Click("okButton");
            Tap("shop");
            Tap("rancher");
            Click("Menu");
            Key(KeyCode.Escape);
            Assert.Empty(Screens());
            Assert.Equal(0, Open<SimpleConfirmPopup>());
            Assert.Equal("point_storage", Step);

            Tap("storage");
            Key(KeyCode.Escape);
            // The storage screen stays open after Escape.
            Assert.Equal(new[] { "storageScreen(Clone)" }, Screens());
            Tap("rancher");
            // After the tap on rancher the step is point_delivery_first, and tapping the farmer
            // moves it on to fill_order_dialog.
            Assert.Equal("point_delivery_first", Step);
            Tap("farmer");
            Assert.Equal("fill_order_dialog", Step);
        }
    }

    [Fact]
    public void Restart_ResumesTheStepOrTheStepItsLoadSkipNames()
    {
        using (GameServer.Server server = StartServer())
        {
            Begin(server);
            Click("okButton");
            Begin(server);
            // A restart after Welcome resumes point_storage locked, with the storage arrow and no
            // mentor popup.
            Assert.Equal("point_storage", Step);
            Assert.True(TrainingManager.instance.locked);
            Assert.Equal(0, Open<SimpleMentorPopup>());
            Assert.Equal(new[] { "storage" }, Arrows());

            Tap("storage");
            Tap("farmer");
            Assert.Equal("fill_order_dialog", Step);
            Begin(server);
            // A restart at fill_order_dialog resumes at point_delivery_first with the farmer's
            // arrow.
            Assert.Equal("point_delivery_first", Step);
            Assert.Equal(new[] { "farmer" }, Arrows());
        }
    }

    [Fact]
    public void Levelups_TwoLevelsAtOnceShowOneAtATimeWithTheLevelsTrainingBetween()
    {
        using (GameServer.Server server = StartServer())
        {
            Begin(server);
            UserPrefs.SetString(UserPrefs.prefKey.tute_step, "finished");
            Begin(server);
            int levelupsEnded = 0;
            TrainingManager.instance.OnLevelupEnds += () => levelupsEnded++;

            // 160 XP from level 1 gives two levels at once: one NextLevelInfoPopup shows at a
            // time, the houses mentor comes between them, and the counter reads 1 after the mentor
            // closes and 2 after the second popup.
            Player.instance.xp += 160;
            PlayerLoop.Run(1);
            Assert.Equal(3, Player.instance.level);
            Assert.Equal(1, Open<NextLevelInfoPopup>());
            Click("okButton");
            Assert.Equal("Houses unlocked", MentorTitle());
            Assert.Equal(0, Open<NextLevelInfoPopup>());
            Click("okButton");
            Assert.Equal(1, levelupsEnded);
            Assert.Equal(1, Open<NextLevelInfoPopup>());
            Click("okButton");
            Assert.Equal(2, levelupsEnded);
            Assert.Equal(0, Open<NextLevelInfoPopup>() + Open<SimpleMentorPopup>());
        }
    }
}
