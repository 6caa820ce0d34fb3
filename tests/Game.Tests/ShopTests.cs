/*
 * Drives the game through its screens against a local game server that each test starts, and
 * checks gems, money and the network events for the shop, exchanges, obstacle upgrades, rewarded
 * videos, rankings, achievements and daily rewards. Each test opens a server in a using block and
 * calls Begin to load the game and record events into _events. It then clicks and taps with the
 * Play helpers and asserts on Player.instance and on the recorded events. Tests that check what
 * the server kept wait for the pending event batches to empty, then call Begin again on the same
 * server.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

/// <summary>
/// The shop and what gems buy: purchases through the billing stand-in, the gem exchange, spending
/// gems, rewarded videos, rankings, achievements and daily rewards, run from the start.
/// </summary>
public class ShopTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so the list starts empty per test. It is not
    /// cleared within a test, so events recorded before a second Begin stay in it.
    /// </summary>
    private readonly List<Thrift.NetworkEvent> _events = new List<Thrift.NetworkEvent>();

    /// <summary>
    /// The game started on this device's player (a new one at first), on the map; the events it
    /// queues from then on are kept in _events.
    /// </summary>
    private AppController Begin(GameServer.Server server, AppConfig.Connection connection = AppConfig.Connection.LIVE)
    {
        Reset();
        AppController app = Game(server);
        app.appConfig.connection = connection;
        // The timeout of 1 is set before loading so that queued events go out in short batches;
        // the reload tests wait on those batches emptying.
        app.appConfig.network_batch_timeout = 1;
        Loaded(app);
        // Subscribing after Loaded leaves out events queued during the start, so counts such as
        // Assert.Single on OnShopOpened cover only what the test caused.
        NetworkManager.instance.EventAdded += (sender, args) => _events.Add(args.nevent);
        return app;
    }

    private static void Tap(string name)
    {
        // GameObject.Find returns null for a name not in the scene, so a wrong name throws a
        // NullReferenceException here.
        Transform target = GameObject.Find(name).transform;
        // A tap is a pressed state followed by a released one, both aimed at the target's
        // transform and position; one loop run then lets the release be handled.
        Press(new InputDevice.State { pressed = true, hit = target, hitPoint = target.position });
        Press(new InputDevice.State { hit = target, hitPoint = target.position });
        PlayerLoop.Run(1);
    }

    /// <summary>
    /// The shop opened on its building, on the tab (shop, bundles, daily rewards); the T parts of
    /// the screen.
    /// </summary>
    private static T[] OpenShopTab<T>(int tab) where T : Component
    {
        Tap("shop");
        NewPurchaseScreen screen = Object.FindObjectOfType<NewPurchaseScreen>();
        // Tab buttons are indexed in hierarchy order: 0 is the gem packs, 1 the bundles and
        // exchanges, 2 the daily rewards.
        Click(screen.GetComponentsInChildren<PurchaseTabButtonItemRenderer>()[tab].gameObject);
        // The components are read after the tab click, so the array holds the selected tab's
        // items.
        return screen.GetComponentsInChildren<T>();
    }

    private Dictionary<string, string> Sent(string type)
    {
        // Single throws when the type was sent zero times or more than once, so every lookup also
        // asserts exactly one such event.
        return _events.Single(x => x.Type == type).Parameters;
    }

    [Fact]
    public void Shop_OpensOnTheShopBuildingListsThePacksAndAnUnpaidPurchaseGrantsNothing()
    {
        using (GameServer.Server server = StartServer())
        {
            Begin(server);
            int gems = Player.instance.pearl;

            PurchaseShopViewItemRenderer[] items = OpenShopTab<PurchaseShopViewItemRenderer>(0);
            Assert.Equal(new[] { "Handful of gems", "Chest of gems" }, items.Select(x => x.title.GetComponent<Text>().text));
            Assert.Single(_events, x => x.Type == "OnShopOpened");

            // No payment was prepared with PayNextPurchase, so the click grants no gems, sends no
            // OnPurchase and leaves the shop open.
            Click(items[0].gameObject);
            Assert.Equal(gems, Player.instance.pearl);
            Assert.DoesNotContain(_events, x => x.Type == "OnPurchase");
            Assert.NotNull(Object.FindObjectOfType<NewPurchaseScreen>());
        }
    }

    [Fact]
    public void Exchange_GemsForMoneyOnTheBundlesTab()
    {
        using (GameServer.Server server = StartServer())
        {
            Begin(server);
            // Level 5 is set before the bundles tab opens, as in every test here that uses that
            // tab.
            Player.instance.level = 5;
            int gems = Player.instance.pearl;
            int money = Player.instance.money;

            // The starter bundle, then the exchanges.
            Click(OpenShopTab<PurchaseBundlesViewItemRenderer>(1)[1].gameObject);
            // Index 1 on the bundles tab is the coinsSmall exchange: accepting its popup trades 5
            // gems for 100 money.
            Click(Object.FindObjectOfType<ExchangePopup>().acceptButton.gameObject);

            Assert.Equal(gems - 5, Player.instance.pearl);
            Assert.Equal(money + 100, Player.instance.money);
            Assert.Equal("coinsSmall", Sent("OnExchange")["key"]);
        }
    }

    [Fact]
    public void SpendGems_BuyTheMissingMoneyToRemoveAnObstacle()
    {
        using (GameServer.Server server = StartServer())
        {
            Begin(server);
            int gems = Player.instance.pearl;

            // Accepting pays the missing money in gems, and the upgrade then takes all 30 + 10 =
            // 40 money, leaving 0.
            Click(OpenBuyMissingMoney().acceptButton.gameObject);

            // 10 money missing: pearl_missing_resource("money", 10, 1) = 10 * 1 / 10 + 1 gems.
            Assert.Equal(gems - 2, Player.instance.pearl);
            Assert.Equal(0, Player.instance.money);
            // The event carries the gems spent as a string, here "2".
            Assert.Equal("2", Sent("OnUpgrade")["gems"]);
        }
    }

    /// <summary>
    /// The player removes an obstacle (the stone costs 40 money, a tree 20) with 10 money missing:
    /// the popup sells the money for 2 gems, or on the turk connection for a rewarded video.
    /// </summary>
    private static BuyRequirementsPopup OpenBuyMissingMoney(string obstacle = "stone", int money = 30)
    {
        // Money is set before the tap so the confirmation finds it short. With the default 30
        // against the stone's 40, 10 is missing; the tree at 10 against 20 is also 10 short.
        Player.instance.money = money;
        Tap(obstacle);
        Click(Object.FindObjectOfType<ObstacleScreen>().upgradeButton.gameObject);
        // Each step needs its popup to be open, because FindObjectOfType returns null when none is
        // and the next click then throws.
        Click(Object.FindObjectOfType<ConfirmRequirementsPopup>().acceptButton.gameObject);
        return Object.FindObjectOfType<BuyRequirementsPopup>();
    }

    [Fact]
    public void RewardedVideo_PaysForTheMissingMoneyInPlaceOfGems()
    {
        using (GameServer.Server server = StartServer())
        {
            // On the turk connection the buy popup shows the video button; the LIVE tests buy with
            // gems instead.
            Begin(server, AppConfig.Connection.turk);
            int gems = Player.instance.pearl;

            BuyRequirementsPopup buy = OpenBuyMissingMoney();
            Assert.True(buy.tapsellButton.gameObject.activeSelf);
            Click(buy.tapsellButton.gameObject);

            Assert.Equal(gems, Player.instance.pearl);
            Assert.Equal(0, Player.instance.money);
            // The upgrade reports "0" gems because the video paid for the missing 10 money, and
            // the count of ads shown today rises to 1.
            Assert.Equal("0", Sent("OnUpgrade")["gems"]);
            Assert.Equal(1, UserPrefs.GetInt(UserPrefs.prefKey.todays_displayed_ads_count));
        }
    }

    [Fact]
    public void Rankings_OpenFromThePlayersPanelAndLoadTheBoards()
    {
        using (GameServer.Server server = StartServer())
        {
            Begin(server);

            Click(GameObject.Find("rankingButton"));
            AllRankingsScreen screen = Object.FindObjectOfType<AllRankingsScreen>();
            Assert.NotNull(screen);
            Assert.Single(_events, x => x.Type == "OnLeaderboardOpened");
            // The boards arrive from the server over time, so the loop runs until a first ranking
            // row exists, with a limit of 10.
            Assert.True(PlayerLoop.RunUntil(() => screen.GetComponentsInChildren<RankingItemRenderer>().Length > 0, 10));

            // The second rankings tab holds allLeagues, whose popup lists four leagues.
            Click(screen.GetComponentsInChildren<RankingsTabButtonItemRenderer>()[1].gameObject);
            Click(screen.allLeagues.gameObject);
            Assert.Equal(4, Object.FindObjectOfType<BoardLeaguesPopup>().GetComponentsInChildren<BoardLeaguesItemRenderer>().Length);
        }
    }

    [Fact]
    public void Achievements_ATierReachedIsToastedAndItsRewardCollectedAtTheTownHall()
    {
        using (GameServer.Server server = StartServer())
        {
            Begin(server);
            int gems = Player.instance.pearl;

            // Money of 1000 reaches the first money-maker tier; the loop waits up to 5 for the
            // toast announcing it.
            Player.instance.money = 1000;
            Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<AchievementToast>() != null, 5));

            Tap("townHall");
            // Index 1 in the town hall's achievement list is the money-maker entry.
            AchievementItemRenderer moneyMaker = Object.FindObjectOfType<AchievementPopup>().GetComponentsInChildren<AchievementItemRenderer>()[1];
            // Single also asserts that exactly one of the entry's buttons, the collect button, is
            // active.
            Button collect = moneyMaker.GetComponentsInChildren<Button>().Single(x => x.gameObject.activeInHierarchy);
            Click(collect.gameObject);

            Assert.Equal(gems + 3, Player.instance.pearl);
            Assert.Equal("achievement_money_maker", Sent("OnAchievementRewardCollect")["type"]);
            Assert.Equal("1", Sent("OnAchievementRewardCollect")["phase"]);
            // The stored state of 1 matches the phase "1" sent with the event.
            Assert.Equal(1, ProfileKeyValueManager.instance.GetAchievementState("achievement_money_maker"));

            // The server keeps the tier collected and gave the same reward.
            Assert.True(PlayerLoop.RunUntil(() => NetworkManager.instance.IsPendingEventsBatchListEmpty(), 10));
            // The wait above lets the collect reach the server first. After this reload the gem
            // total and the next key, achievement_money_maker_2, come from what the server
            // recorded.
            Begin(server);
            Assert.Equal(gems + 3, Player.instance.pearl);
            Assert.Equal("achievement_money_maker_2",
                AchievementLoader.instance.achievementsDataList[AchievementData.Type.achievement_money_maker].collectableCurrentKey);
        }
    }

    [Fact]
    public void DailyRewards_TodaysRewardIsCollectedOnce()
    {
        using (GameServer.Server server = StartServer())
        {
            Begin(server);
            int money = Player.instance.money;

            DailyRewardsItemRenderer_new[] days = OpenShopTab<DailyRewardsItemRenderer_new>(2);
            Assert.True(days[0].collectRewardButton.activeSelf);
            // On a fresh player day 0's button is active; collecting adds 20 money and closes
            // every screen.
            Click(days[0].collectRewardButton);

            Assert.Equal(money + 20, Player.instance.money);
            Assert.Single(_events, x => x.Type == "OnDailyRewardCollect");
            Assert.Empty(Navigator.instance.screens);

            days = OpenShopTab<DailyRewardsItemRenderer_new>(2);
            // Once collected, no day has an active button, and clicking day 1's item adds no
            // money.
            Assert.DoesNotContain(days, x => x.collectRewardButton.activeSelf);
            Click(days[1].gameObject);
            Assert.Equal(money + 20, Player.instance.money);

            // The server gave the same reward and keeps the day: after a restart it is still taken.
            Assert.True(PlayerLoop.RunUntil(() => NetworkManager.instance.IsPendingEventsBatchListEmpty(), 10));
            Begin(server);
            Assert.Equal(money + 20, Player.instance.money);
            // After the restart the collected day still has no active button, because the day was
            // kept by the server.
            Assert.DoesNotContain(OpenShopTab<DailyRewardsItemRenderer_new>(2), x => x.collectRewardButton.activeSelf);
        }
    }

    [Theory]
    [InlineData(7)]
    [InlineData(9)]
    public void DailyRewards_TodaysRewardIsListedAndCollectedOnACyclesLastDayAndInALaterCycle(int day)
    {
        using (GameServer.Server server = StartServer())
        {
            Begin(server);
            // Iteration 7 is a cycle's last day and 9 a day in a later cycle. Single requires
            // exactly one active collect button, and collecting moves the iteration one step, for
            // example from 7 to 8.
            Player.instance.dailyRewardIteration = day;
            int money = Player.instance.money;

            Click(OpenShopTab<DailyRewardsItemRenderer_new>(2).Single(x => x.collectRewardButton.activeSelf).collectRewardButton);
            Assert.True(Player.instance.money > money);
            Assert.Equal(day + 1, Player.instance.dailyRewardIteration);
        }
    }

    [Fact]
    public void Purchase_GrantsOnlyAPaidReplyToItsOwnRequestAndASingleUseBundleOnce()
    {
        using (GameServer.Server server = StartServer())
        {
            Begin(server);
            Player.instance.level = 5;
            int gems = Player.instance.pearl;
            int money = Player.instance.money;

            // Gems are no real-money pack: the billing is not asked.
            Assert.False(PurchaseManager.instance.Purchase(PurchaseManager.instance.packs.Single(x => x.key == "coinsSmall")));

            // Paid: 250 gems and the 0.2 bonus, reported with the store's token; the shop closes.
            UnityIAPManager.instance.PayNextPurchase();
            // Index 1 on the shop tab is gemsLarge: 250 gems with the 0.2 bonus gives 250 * 1.2 =
            // 300.
            Click(OpenShopTab<PurchaseShopViewItemRenderer>(0)[1].gameObject);
            Assert.Equal(gems + 300, Player.instance.pearl);
            Assert.Equal("gemsLarge", Sent("OnPurchase")["key"]);
            Assert.NotEmpty(Sent("OnPurchase")["purchaseToken"]);
            Assert.Empty(Navigator.instance.screens);

            // The next one is unpaid again.
            Click(OpenShopTab<PurchaseShopViewItemRenderer>(0)[1].gameObject);
            Assert.Equal(gems + 300, Player.instance.pearl);
            // PopAll closes the shop that the unpaid attempt left open, so the next OpenShopTab
            // starts from the map.
            Navigator.instance.PopAll();

            // The first bundle is clicked through its renderer's parent object, first unpaid and
            // then after PayNextPurchase.
            Click(OpenShopTab<BundleItemRenderer>(1)[0].transform.parent.gameObject);
            Assert.Equal(money, Player.instance.money);
            Navigator.instance.PopAll();
            UnityIAPManager.instance.PayNextPurchase();
            Click(OpenShopTab<BundleItemRenderer>(1)[0].transform.parent.gameObject);
            Assert.Equal(money + 500, Player.instance.money);
            Assert.Equal(gems + 330, Player.instance.pearl);
            // The paid bundle adds 500 money and 30 gems on top of the earlier 300, 330 in all.
            // Afterwards no bundle renderer is active, so it is not offered again.
            Assert.DoesNotContain(OpenShopTab<BundleItemRenderer>(1), x => x.gameObject.activeSelf);
        }
    }

    [Fact]
    public void NotEnoughGems_AnExchangeIsRefusedAndBuyingWhatIsMissingGoesToTheShop()
    {
        using (GameServer.Server server = StartServer())
        {
            Begin(server);
            Player.instance.level = 5;
            // With 4 gems, one short of the exchange's 5, the click raises the not_enough_resource
            // alert in place of the exchange popup.
            Player.instance.pearl = 4;
            int money = Player.instance.money;

            Click(OpenShopTab<ExchangeItemRenderer>(1)[0].transform.parent.gameObject);
            Assert.Null(Object.FindObjectOfType<ExchangePopup>());
            Assert.True(Alerted("not_enough_resource"));
            Assert.Equal(4, Player.instance.pearl);
            Assert.Equal(money, Player.instance.money);
            Navigator.instance.PopAll();

            // With 1 gem, under the 2 that the missing 10 money costs, accepting opens the shop
            // with no popup left.
            Player.instance.pearl = 1;
            Click(OpenBuyMissingMoney().acceptButton.gameObject);
            Assert.NotNull(Object.FindObjectOfType<NewPurchaseScreen>());
            Assert.Empty(PopupManager.instance.openPopups);
            Assert.Equal(1, Player.instance.pearl);
            // The upgrade never ran, so money stays at the 30 that OpenBuyMissingMoney set and no
            // upgrade or exchange event was sent.
            Assert.Equal(30, Player.instance.money);
            Assert.DoesNotContain(_events, x => x.Type == "OnUpgrade" || x.Type == "OnExchange");
        }
    }

    [Fact]
    public async Task RewardedVideos_AreOfferedForAFewGemsAndUpToTheDailyLimit()
    {
        using (GameServer.Server server = StartServer())
        {
            Begin(server, AppConfig.Connection.turk);
            // Today's UTC date in the yyyy-MM-dd shape of the stored date, so storing it marks the
            // ad count as today's.
            string today = System.DateTime.UtcNow.ToString("yyyy-MM-dd");

            // Three watched yesterday do not count today.
            UserPrefs.SetString(UserPrefs.prefKey.last_date_with_a_reward_video_ad_impresssion, "2000-01-01");
            UserPrefs.SetInt(UserPrefs.prefKey.todays_displayed_ads_count, 3);
            Assert.True(AdsManager.Instance.CanShowRewardVideoAd(2));
            // More than @gemsToReplaceByVideo gems are not.
            Assert.False(AdsManager.Instance.CanShowRewardVideoAd(3));

            // Two watched today: the third is the last.
            UserPrefs.SetString(UserPrefs.prefKey.last_date_with_a_reward_video_ad_impresssion, today);
            UserPrefs.SetInt(UserPrefs.prefKey.todays_displayed_ads_count, 2);
            // Starting from 2 shown today, the video paid for the stone raises the count to 3.
            Click(OpenBuyMissingMoney().tapsellButton.gameObject);
            Assert.Equal(3, UserPrefs.GetInt(UserPrefs.prefKey.todays_displayed_ads_count));
            // A second missing-money popup, for the tree with 10 money, hides the video button
            // once 3 were shown today, and the async daily check agrees.
            Assert.False(OpenBuyMissingMoney("tree", 10).tapsellButton.gameObject.activeSelf);
            Assert.False(await AdsManager.Instance.CanWatchAnyMoreRewardVideosToday());
        }
    }
}
