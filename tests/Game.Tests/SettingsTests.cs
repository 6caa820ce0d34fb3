/*
 * Plays the game on a Device against a local GameServer.Server to exercise settings, account
 * recovery, the bug report, notifications, server messages, links and map visits, mostly by
 * clicking scene objects found by path. Device counts every start of the game, its own first
 * launch plus each later scene load, and Loaded waits for a new AppController and for the server
 * to have answered tribe/current and coop/current more times than there were starts before. A test
 * therefore captures AppController.instance before the action that reloads and passes it to
 * Loaded. Post and Other act as a second device over HttpClient and read Thrift compact-protocol
 * replies, so another player exists for visits, messages and tribe requests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Text;
using Thrift.Protocol;
using Thrift.Transport;
using UnityEngine;
using Scene = UnityEngine.SceneManagement.Scene;
using LoadSceneMode = UnityEngine.SceneManagement.LoadSceneMode;
using Scenes = UnityEngine.SceneManagement.SceneManager;
using UnityEngine.UI;
using Xunit;
using static Play;

/// <summary>
/// Settings, account recovery, the bug report, notifications, server messages, links and visits.
/// </summary>
public class SettingsTests
{
    /// <summary>
    /// A device running the game against a server stand-in; when the game reloads its scene, the
    /// scene's start object comes again, as in the engine.
    /// </summary>
    private sealed class Device : IDisposable
    {
        /// <summary>
        /// Each Device owns its server, which Dispose disposes along with the game.
        /// </summary>
        public readonly GameServer.Server server = new GameServer.Server();
        /// <summary>
        /// Yields the text of the requests the server has answered so far; Loaded searches it for
        /// the paths each start requests last.
        /// </summary>
        private readonly Func<string> _answered;
        /// <summary>
        /// Number of game starts so far; Loaded needs more tribe and coop answers than this.
        /// </summary>
        private int _starts;

        public Device()
        {
            // UsePrefs comes before the game is launched, so the first start already runs on those
            // prefs.
            UsePrefs();
            _answered = Requests(server);
            server.Start();
            // Clears any world an earlier test left before this Device subscribes and launches.
            Reset();
            Scenes.sceneLoaded += SceneLoaded;
            // The first launch is counted here; later starts are counted in SceneLoaded.
            _starts++;
            Game(server);
            NewGame();
            // Passing null lets any loaded controller count as new for the first launch.
            Assert.True(Loaded(null));
        }

        /// <summary>
        /// A reload: the game creates its start object again.
        /// </summary>
        private void SceneLoaded(Scene scene, LoadSceneMode mode)
        {
            _starts++;
        }

        /// <summary>
        /// Runs until a game other than the old one has loaded and the server has answered what
        /// each start asks for last (the tribe and the coop).
        /// </summary>
        public bool Loaded(AppController old)
        {
            return PlayerLoop.RunUntil(() => Reloaded(old)
                && _answered().Split("tribe/current").Length > _starts && _answered().Split("coop/current").Length > _starts, 30);
        }

        public void Dispose()
        {
            // Unsubscribing first keeps this handler from outliving the Device and counting starts
            // in a later test.
            Scenes.sceneLoaded -= SceneLoaded;
            Reset();
            server.Dispose();
        }
    }

    private static void Click(string path)
    {
        GameObject button = GameObject.Find(path);
        Assert.True(button != null, "no " + path);
        Click(button);
    }

    private static void Click(GameObject button)
    {
        // A press followed by a release over the same object forms one click; half a simulated
        // second then lets the game handle it.
        InputDevice.Enqueue(new InputDevice.State { pressed = true, overUI = button });
        InputDevice.Enqueue(new InputDevice.State { overUI = button });
        PlayerLoop.Run(0.5f);
    }

    /// <summary>
    /// Opens the settings screen from the HUD on a tab: 0 contact us, 1 settings, 2 profile.
    /// </summary>
    private static SettingsScreen OpenSettings(int tab)
    {
        Click("SettingsButton");
        SettingsScreen settings = UnityEngine.Object.FindObjectOfType<SettingsScreen>();
        // Tabs are chosen by their order among the screen's tab renderers: 0, 1 or 2 as the
        // summary above lists.
        Click(settings.GetComponentsInChildren<SettingsTabButtonItemRenderer>()[tab].gameObject);
        return settings;
    }

    /// <summary>
    /// Another device's form request to the server stand-in, on that client's session.
    /// </summary>
    private static byte[] Post(HttpClient client, GameServer.Server server, string path, string form)
    {
        // Blocks on the result; a failing status fails the test with the path as its message.
        HttpResponseMessage response = client.PostAsync(server.BaseUrl + path, new StringContent(form, Encoding.UTF8, "application/x-www-form-urlencoded")).Result;
        Assert.True(response.IsSuccessStatusCode, path);
        return response.Content.ReadAsByteArrayAsync().Result;
    }

    /// <summary>
    /// Another player, on another device: that player's name.
    /// </summary>
    private static string Other(HttpClient client, GameServer.Server server)
    {
        Thrift.LoadData data = new Thrift.LoadData();
        // The reply is a Thrift LoadData in compact protocol, and its Name is the name other tests
        // use to find this player.
        data.Read(new TCompactProtocol(new TMemoryBuffer(Post(client, server, "player/load", "salt=other"))));
        return data.Name;
    }

    [Fact]
    public void Settings_SwitchTheLanguageAndTheSoundsKeptOverTheReloadAndOpenTheLinks()
    {
        using (Device device = new Device())
        {
            Click("SettingsButton");
            Assert.Equal(Navigator.ScreenType.settings, Navigator.instance.GetLastScreenType());
            // Turns effects off and switches the language; the language change asks for
            // confirmation and accepting it reloads the game.
            Click("sfxButton");
            Click("languageButton");
            AppController old = AppController.instance;
            Click("simpleConfirmPopup(Clone)/acceptButton");
            Assert.True(device.Loaded(old));
            // After the reload the language is Persian, effects stay off and music stays on, so
            // all three settings survived.
            Assert.Equal(Localization.Locales.fa_IR, Localization.instance.locale);
            Assert.Equal(0, SoundManager.instance.sfxSoundsEnabled);
            Assert.Equal(1, SoundManager.instance.backgroundMusicEnabled);

            // The FAQ link is the site URL plus faq with the language part l=fa appended.
            OpenSettings(0).NavigateToConfigURLsWithLanguagePart("faq");
            Assert.Equal(AppController.instance.appConfig.siteURL + "faq?l=fa", Application.openedURLs.Last());

            // Music switched off reads off where the loading page looks for it.
            Navigator.instance.PopAll();
            Click("SettingsButton");
            Click("musicButton");
            // The pref is read with a default of 1, so 0 proves music off was written rather than
            // missing.
            Assert.Equal(0, UserPrefs.GetInt(UserPrefs.prefKey.bckg_music_enabled, 1));
        }
    }

    [Fact]
    public void AccountRecovery_OnAnotherDeviceRestoresTheAccountOfTheRightUserAndPasswordOnly()
    {
        using (Device device = new Device())
        {
            long id = Player.instance.id;
            string name = Player.instance.playerName;
            // Gives the account a password; the wait lets it reach the server before the device
            // changes.
            ProfileKeyValueManager.instance.updateKey("password", "secret");
            Wait(1);

            // Another device: a new player, until the account is recovered.
            UsePrefs();
            AppController old = AppController.instance;
            GameManager.instance.Reload();
            NewGame();
            Assert.True(device.Loaded(old));
            Assert.NotEqual(id, Player.instance.id);

            OpenSettings(2);
            // The profile tab's button opens the popup with user and password fields.
            Click("_button");
            GameObject.Find("userField").GetComponent<InputField>().text = name;
            GameObject.Find("passField").GetComponent<InputField>().text = "wrong";
            Click("userPassPopup(Clone)/acceptButton");
            Wait(1);
            // A wrong password shows the localized failure message and leaves this device on the
            // new player.
            Assert.Equal(Localization.instance.GetString("recovery_failed"), GameObject.Find("LogManager/middle").GetComponent<Text>().text);
            Assert.NotEqual(id, Player.instance.id);

            // The popup stays open after a failure, so the same field takes the right password.
            GameObject.Find("passField").GetComponent<InputField>().text = "secret";
            old = AppController.instance;
            Click("userPassPopup(Clone)/acceptButton");
            Assert.True(device.Loaded(old));
            // The right password reloads the game into the original account.
            Assert.Equal(id, Player.instance.id);
        }
    }

    [Fact]
    public void BugReport_UploadsTheWrittenLogsAndOpensTheReportWithTheKeyOrWithTheFailure()
    {
        // The server stands in for the rules script's log host (LOG_HOST), which the settings name.
        using (Device device = new Device())
        {
            // The current log file, which the upload is expected to include.
            string file = Path.Combine(Renlato.LogHelpers.LoggerConfig.LogFilePath, Renlato.LogHelpers.LoggerConfig.CurrentLogFileName);
            string loaded = "[Info] OK NetworkResult, URL: " + device.server.BaseUrl + "player/load";
            // Waits until the log holds the player/load line, so the archive can be checked for it
            // later.
            Assert.True(PlayerLoop.RunUntil(() => File.Exists(file) && File.ReadAllText(file).Contains(loaded), 20));
            SettingsScreen settings = OpenSettings(0);
            Click(settings.BugReportButton.gameObject);
            // The button is disabled while the upload runs and becomes interactable again once it
            // ends, with the report URL opened.
            Assert.True(PlayerLoop.RunUntil(() => settings.BugReportButton.interactable, 20));
            string url = Application.openedURLs.Last();
            // A successful upload opens the report with a logKey and the Success status.
            Assert.StartsWith(AppController.instance.appConfig.GetBugReportURL() + "?logKey=", url);
            Assert.EndsWith("&logUploadStatus=Success", url);
            // Exactly one gz archive must exist, and decompressed it contains the load line.
            string archive = Directory.GetFiles(Renlato.LogHelpers.LoggerConfig.LogFilePath, "*.gz").Single();
            using (GZipStream log = new GZipStream(File.OpenRead(archive), CompressionMode.Decompress))
                Assert.Contains(loaded, new StreamReader(log).ReadToEnd());

            // With the server stopped the upload fails, and the report URL carries pid instead of
            // logKey and the UploadFailed status.
            device.server.Stop();
            Click(settings.BugReportButton.gameObject);
            Assert.True(PlayerLoop.RunUntil(() => settings.BugReportButton.interactable, 20));
            Assert.StartsWith(AppController.instance.appConfig.GetBugReportURL() + "?pid=", Application.openedURLs.Last());
            Assert.EndsWith("&logUploadStatus=UploadFailed", Application.openedURLs.Last());
        }
    }

    [Fact]
    public void Notifications_PausingSchedulesTheRemindersAndAJoinRequestMarksTheLeadersInbox()
    {
        using (Device device = new Device())
        {
            Assert.NotNull(GameObject.Find("PushNotificationManager"));
            // Clears the recorded Java calls so only those made by the pause are checked.
            AndroidJavaObject.calls.Clear();
            PlayerLoop.Pause(true);
            // Keeps the last comma-separated argument of each send call, the delay, including the
            // closing parenthesis.
            IEnumerable<string> delays = AndroidJavaObject.calls.Where(c => c.Contains(".send(")).Select(c => c.Split(", ").Last());
            // Pausing schedules exactly three reminders, in this order and with these delays.
            Assert.Equal(new[] { "86400)", "259200)", "604800)" }, delays);
            PlayerLoop.Pause(false);
            // Resuming ends with removeAll, clearing the scheduled reminders.
            Assert.EndsWith(".removeAll()", AndroidJavaObject.calls.Last());

            // Once the player's topic is subscribed, another player asks to join the player's tribe:
            // the server tells the leader over its broker and the HUD's inbox shows its mark, hidden
            // at first as the prefab holds it.
            GameObject mark = UnityEngine.Object.FindObjectOfType<InboxIndicator>().notification;
            Assert.False(mark.activeSelf);
            // Waits for the user topic to be subscribed, so the broker message sent later has a
            // listener.
            Assert.True(PlayerLoop.RunUntil(() => device.server.Subscribed("user/" + Player.instance.id), 30));
            using (HttpClient leader = new HttpClient())
            using (HttpClient joiner = new HttpClient())
            {
                // Loading with this device's salt makes the leader client act as this same player.
                Post(leader, device.server, "player/load", "salt=" + UserPrefs.GetString(UserPrefs.prefKey.salt));
                Thrift.TribeData tribe = new Thrift.TribeData();
                // Creates a tribe led by this player; the TribeData reply supplies the id the
                // joiner needs.
                tribe.Read(new TCompactProtocol(new TMemoryBuffer(Post(leader, device.server, "tribe/create", "name=Tribe&gems=20"))));
                // A different salt makes the joiner a separate player who asks to join.
                Post(joiner, device.server, "player/load", "salt=joiner");
                Post(joiner, device.server, "tribe/joinrequest", "tribeId=" + tribe.Id);
            }
            // The inbox mark turns active once the join request's notification arrives.
            Assert.True(PlayerLoop.RunUntil(() => mark.activeSelf, 30));
        }
    }

    [Fact]
    public void ServerMessage_AVisitorsMessageInTheEventReplyOpensThePopupAndItsLinkVisitsTheVisitor()
    {
        using (Device device = new Device())
        using (HttpClient other = new HttpClient())
        {
            string visitor = Other(other, device.server);
            // The other player loads while visiting this player's city, which leaves a message for
            // this player.
            Post(other, device.server, "player/load", "salt=other&visit=" + Player.instance.playerName);
            // The event's reply carries the visitor's message, which opens the popup polled for
            // below.
            NetworkManager.instance.AddEvent("OnLeaderboardOpened", null, true);
            Assert.True(PlayerLoop.RunUntil(() => PopupManager.instance.openPopups.Count > 0, 10));
            ServerMessagePopup popup = (ServerMessagePopup)PopupManager.instance.openPopups[0];
            // The sender shown in the popup is the visitor's name.
            Assert.Equal(visitor, popup.messageRenderer.senderText.GetComponent<Text>().text);

            AppController old = AppController.instance;
            // The popup's action reloads the game into visit mode, showing the visitor's city
            // under the visitor's name.
            Click("serverMessagePopup(Clone)/actionButton");
            Assert.True(device.Loaded(old));
            Assert.True(AppController.MAP_VISIT);
            Assert.Equal(visitor, Player.instance.playerName);
        }
    }

    [Fact]
    public void Visit_ShowsTheOtherCityWithItsOwnersPanelAndComesBack()
    {
        using (Device device = new Device())
        using (HttpClient other = new HttpClient())
        {
            string owner = Other(other, device.server);
            long id = Player.instance.id;
            AppController old = AppController.instance;
            // VisitMap reloads into the other city; its CityOwner label shows that owner and the
            // settings button is absent.
            GameManager.instance.VisitMap(owner, true);
            Assert.True(device.Loaded(old));
            Assert.True(AppController.MAP_VISIT);
            Assert.Equal(owner, GameObject.Find("CityOwner/playerName").GetComponent<Text>().text);
            Assert.Null(GameObject.Find("SettingsButton"));

            old = AppController.instance;
            // A plain reload returns home: visit mode off, the same player id, and the settings
            // button back.
            GameManager.instance.Reload();
            Assert.True(device.Loaded(old));
            Assert.False(AppController.MAP_VISIT);
            Assert.Equal(id, Player.instance.id);
            Assert.Equal(Player.instance.playerName, GameObject.Find("CityOwner/playerName").GetComponent<Text>().text);
            Assert.NotNull(GameObject.Find("SettingsButton"));
        }
    }

    [Fact]
    public void Visit_FromARankingRowsVisitButtonAndTheHomeButtonBringsThePlayerBackForGood()
    {
        using (Device device = new Device())
        using (HttpClient other = new HttpClient())
        {
            string owner = Other(other, device.server);
            long id = Player.instance.id;
            Click("rankingButton");
            RankingItemRenderer row = null;
            // Ranking rows arrive after a request, so the test polls until the other player's row
            // exists, keeping it through the assignment inside the lambda.
            Assert.True(PlayerLoop.RunUntil(() => (row = UnityEngine.Object.FindObjectsOfType<RankingItemRenderer>().FirstOrDefault(r => r.GetPlayerRecord().Name == owner)) != null, 10));
            Click(row.gameObject);
            AppController old = AppController.instance;
            // Picks the button whose text is the localized visit label; Single fails unless
            // exactly one matches.
            Click(UnityEngine.Object.FindObjectsOfType<ListButtonRenderer>().Single(b => b.textLocalization.GetComponent<Text>().text == Localization.instance.GetString("button_text_visitMap")).gameObject);
            Assert.True(device.Loaded(old));
            Assert.True(AppController.MAP_VISIT);
            Assert.Equal(owner, Player.instance.playerName);

            old = AppController.instance;
            // The home button reloads into the player's own city, leaves visit mode and is itself
            // gone afterwards.
            Click("HomeButton");
            Assert.True(device.Loaded(old));
            Assert.False(UserManager.instance.isMapVisitMode);
            Assert.Equal(id, Player.instance.id);
            Assert.Null(GameObject.Find("HomeButton"));
        }
    }

    [Fact]
    public void ServerMessage_WaitsUntilTheOpenScreenCloses()
    {
        using (Device device = new Device())
        using (HttpClient other = new HttpClient())
        {
            Post(other, device.server, "player/load", "salt=other&visit=" + Player.instance.playerName);
            // The settings screen is open, so the message has to wait.
            Click("SettingsButton");
            NetworkManager.instance.AddEvent("OnLeaderboardOpened", null, true);
            Wait(2);
            // A second message while the screen is still busy waits the same way, once.
            Post(other, device.server, "player/load", "salt=other&visit=" + Player.instance.playerName);
            NetworkManager.instance.AddEvent("OnLeaderboardOpened", null, true);
            Wait(2);
            // After two messages and four simulated seconds, no popup has appeared over the open
            // screen.
            Assert.Empty(PopupManager.instance.openPopups);

            Navigator.instance.Pop();
            // Closing the screen lets the held message open within five seconds.
            Assert.True(PlayerLoop.RunUntil(() => PopupManager.instance.openPopups.Count > 0, 5));
            Assert.IsType<ServerMessagePopup>(PopupManager.instance.openPopups[0]);
            PopupManager.instance.RemoveLast();
            // Once the first popup is removed no second one appears, even after three seconds.
            Wait(3);
            Assert.Empty(PopupManager.instance.openPopups);
        }
    }

    [Fact]
    public void Links_OpenTheirScreenOrPopupButNotALockedBuildingsAndOthersGoToTheBrowser()
    {
        using (Device device = new Device())
        {
            // A link comes in an announcement of the event reply; its popup's action opens it.
            long id = Player.instance.id;
            // Change edits the server's state directly, queuing an inbox message whose link opens
            // the settings modal.
            device.server.Change(state => state.players[id].inbox.Enqueue(new Thrift.InboxMessage(1, 0, "", 1, "renlato://?modal=settings", "", "News", 0, 0)));
            NetworkManager.instance.AddEvent("OnLeaderboardOpened", null, true);
            Assert.True(PlayerLoop.RunUntil(() => PopupManager.instance.openPopups.Count > 0, 10));
            Click("serverMessagePopup(Clone)/actionButton");
            PlayerLoop.Run(0.5f);
            // Following the link opens the settings screen.
            Assert.Equal(Navigator.ScreenType.settings, Navigator.instance.GetLastScreenType());
            Navigator.instance.PopAll();
            PlayerLoop.Run(0.5f);

            // The invitation modal opens the club screen.
            GUIUtils.OpenURL("renlato://?modal=invitation");
            PlayerLoop.Run(0.5f);
            Assert.Equal(Navigator.ScreenType.club, Navigator.instance.GetLastScreenType());
            Navigator.instance.PopAll();
            PlayerLoop.Run(0.5f);

            // The popup parameter opens a simple confirm popup at once, its title taken from the
            // app_name key.
            GUIUtils.OpenURL("renlato://?popup=simpleConfirm&title=app_name");
            SimpleConfirmPopup popup = (SimpleConfirmPopup)PopupManager.instance.openPopups.Single();
            Assert.Equal(Localization.instance.GetString("app_name"), popup.titleText.GetComponent<Text>().text);

            GUIUtils.OpenURL("renlato://?screen=harbor");
            PlayerLoop.Run(0.5f);
            // The harbor is still locked, so no screen opens and the top log line shows its name
            // and unlock level.
            Assert.Empty(Navigator.instance.screens);
            Building harbor = (Building)SceneManager.instance.mapElements.Find(x => x.typeString == "harbor");
            Assert.Equal(Localization.instance.GetString("locked_building_with_name", Localization.instance.GetString("harbor"), harbor.unlockLevel.ToString()),
                GameObject.Find("LogManager/top").GetComponent<Text>().text);

            GUIUtils.OpenURL("http://127.0.0.1/news");
            // A link outside the game's own scheme goes to the browser, recorded in openedURLs.
            Assert.Equal("http://127.0.0.1/news", Application.openedURLs.Last());
        }
    }

    [Fact]
    public void UserNotifications_AMapLikeReachesTheListenersAndAnUnreadableOneIsDropped()
    {
        using (Device device = new Device())
        {
            List<int> received = new List<int>();
            // Records the type of each notification the static event delivers.
            ChatEvent.UsreGeneralNotificationReceived listener = (sender, args) => received.Add(args.data.Type);
            UserMQTTNotificationManager.GeneralNotificationReceived += listener;
            UserMQTTNotificationManager manager = UnityEngine.Object.FindObjectOfType<UserMQTTNotificationManager>();
            TMemoryBuffer buffer = new TMemoryBuffer();
            new Thrift.UserMQTTNotification((int)UserMQTTNotificationManager.UserMQTTNotifType.mapLike).Write(new TCompactProtocol(buffer));
            // A serialized mapLike notification reaches the listener, while the unreadable payload
            // after it is dropped without adding anything.
            manager.OnUserGeneralNotificationReceived(new MQTTnet.MqttApplicationMessage { Payload = buffer.GetBuffer() });
            manager.OnUserGeneralNotificationReceived(new MQTTnet.MqttApplicationMessage { Payload = new byte[] { 0x2a, 0x2a } });
            // The event is static, so the listener is removed before the Device is disposed.
            UserMQTTNotificationManager.GeneralNotificationReceived -= listener;
            Assert.Equal(new[] { (int)UserMQTTNotificationManager.UserMQTTNotifType.mapLike }, received);
        }
    }
}
