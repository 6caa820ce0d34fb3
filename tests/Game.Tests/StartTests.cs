/*
 * Checks the app's loading against a local game server: the order of loading states on a first
 * start, loading the same player again, restoring a player by name and password on a new device,
 * sending the push token only once a new game has loaded, and the reload offer when no server
 * answers. Start subscribes to StateChanged before anything runs, so the list records every state
 * from start to loaderKilled. Within a test, Reset and Game rebuild the app for each further
 * start.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

/// <summary>
/// The start: the loading states against the server stand-in, from a new device to the running map.
/// </summary>
public class StartTests
{
    private static AppController Start(GameServer.Server server, List<AppController.LoadingStates> states)
    {
        Reset();
        AppController app = Game(server);
        // The handler is attached before the first loop run, so the first state, start, is
        // recorded too.
        app.StateChanged += (sender, args) => states.Add(args.loadingState);
        return app;
    }

    [Fact]
    public void Start_CreatesThePlayerOnTheServerAndLoadsItAgainOnTheNextStart()
    {
        using (GameServer.Server server = StartServer())
        {
            List<AppController.LoadingStates> states = new List<AppController.LoadingStates>();
            Loaded(Start(server, states));
            Assert.Equal(new[] { AppController.LoadingStates.start, AppController.LoadingStates.loadingUser,
                AppController.LoadingStates.loadSavedState, AppController.LoadingStates.loaded,
                AppController.LoadingStates.loaderKilled }, states);
            long id = Player.instance.id;
            // An id above zero is the one the server gave the new player; the second start must
            // load the same id.
            Assert.True(id > 0);
            Assert.NotEmpty(SceneManager.instance.mapElements);

            // The list is cleared so the second start is recorded on its own.
            states.Clear();
            Loaded(Start(server, states));
            Assert.Equal(id, Player.instance.id);
        }
    }

    [Fact]
    public void Start_OnANewDevice_RestoresThePlayerOfTheRightUserAndPasswordFromTheFirstPanel()
    {
        using (GameServer.Server server = StartServer())
        {
            Begin(server);
            long id = Player.instance.id;
            string name = Player.instance.playerName;
            ProfileKeyValueManager.instance.updateKey("password", "secret");
            // The wait lets the password update reach the server before the game is rebuilt.
            Wait(1);

            UsePrefs();
            Reset();
            AppController app = Game(server);
            Assert.True(PlayerLoop.RunUntil(() => GameObject.Find("restoreButton") != null, 30));
            Click("restoreButton");
            Click("usernameButton");
            GameObject.Find("userField").GetComponent<InputField>().text = name;
            GameObject.Find("passField").GetComponent<InputField>().text = "wrong";
            Click("userPassPopup(Clone)/acceptButton");
            // With the wrong password the popup stays open and loading stays in loadingUser.
            Wait(1);
            Assert.NotNull(GameObject.Find("userPassPopup(Clone)"));
            Assert.Equal(AppController.LoadingStates.loadingUser, app.loadingState);

            GameObject.Find("passField").GetComponent<InputField>().text = "secret";
            Click("userPassPopup(Clone)/acceptButton");
            // The right password loads the earlier player again, with the same id.
            Assert.True(PlayerLoop.RunUntil(() => Reloaded(app), 30));
            Assert.Equal(id, Player.instance.id);
        }
    }

    [Fact]
    public void Start_OnANewDevice_SendsThePushTokenOnceThePlayerHasLoadedAndNotFromTheFirstPanel()
    {
        using (GameServer.Server server = StartServer())
        {
            // The request log is read as newline-separated lines, each checked for
            // "profile/updateKey -> 200" below.
            System.Func<string> sent = Requests(server);
            // The push SDK and its manager as a new process has them.
            System.Reflection.BindingFlags statics = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static;
            typeof(OneSignal).GetField("_registered", statics).SetValue(null, false);
            typeof(OneSignal).GetField("subscriptionObserver", statics).SetValue(null, null);
            typeof(PushNotificationManager).GetField("_instance", statics).SetValue(null, null);
            Reset();
            AppController app = Game(server);
            Assert.True(PlayerLoop.RunUntil(() => GameObject.Find("newGameButton") != null, 30));
            Wait(4);
            // On the first panel, after a wait of 4, no request has been made at all.
            Assert.Equal("", sent());

            NewGame();
            Assert.True(PlayerLoop.RunUntil(() => sent().Contains("profile/updateKey"), 10));
            Wait(1);
            Assert.Same(app, AppController.instance);
            // AppController.instance is still the same app, and exactly one updateKey request
            // succeeded.
            Assert.Single(sent().Split('\n'), x => x.Contains("profile/updateKey -> 200"));
            // The server's record of the player must hold a non-empty push token.
            server.Change(s => Assert.NotEmpty(s.players[Player.instance.id].settings["push.token"]));
        }
    }

    [Fact]
    public void Start_WithoutTheServer_OffersToReload()
    {
        UsePrefs();
        Reset();
        AppController app = new GameObject("AppController").AddComponent<AppController>();
        TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
        // Port 0 lets the OS pick a free loopback port; once the listener stops, nothing listens
        // there and connections are refused.
        closed.Start();
        app.appConfig.serverURL = "http://127.0.0.1:" + ((IPEndPoint)closed.LocalEndpoint).Port + "/";
        closed.Stop();
        app.skipTraining = true;
        NewGame();
        Assert.True(PlayerLoop.RunUntil(() => PopupManager.instance != null
            && PopupManager.instance.openPopups.Exists(p => p.name.StartsWith("noInternetConnectionPopup")), 30));
        // The no-connection popup opens while loading is still in loadingUser.
        Assert.Equal(AppController.LoadingStates.loadingUser, app.loadingState);
    }
}
