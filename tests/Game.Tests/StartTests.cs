using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

/// <summary>
/// The start: the loading states against the server stand-in, from a new device to the running map.
/// </summary>
public class StartTests
{
    private static AppController Start(GameServer.Server server, List<AppController.LoadingStates> states)
    {
        PlayerLoop.Reset();
        AppController app = new GameObject("AppController").AddComponent<AppController>();
        app.appConfig.serverURL = server.BaseUrl;
        app.appConfig.brokerPort = server.MqttPort;
        app.skipTraining = true;
        app.StateChanged += (sender, args) => states.Add(args.loadingState);
        return app;
    }

    [Fact]
    public void Start_CreatesThePlayerOnTheServerAndLoadsItAgainOnTheNextStart()
    {
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "prefs.json");
        using (GameServer.Server server = new GameServer.Server())
        {
            server.Start();
            List<AppController.LoadingStates> states = new List<AppController.LoadingStates>();
            AppController app = Start(server, states);
            Assert.True(PlayerLoop.RunUntil(() => app.loadingState == AppController.LoadingStates.loaderKilled, 30));
            Assert.Equal(new[] { AppController.LoadingStates.start, AppController.LoadingStates.loadingUser,
                AppController.LoadingStates.loadSavedState, AppController.LoadingStates.loaded,
                AppController.LoadingStates.loaderKilled }, states);
            long id = Player.instance.id;
            Assert.True(id > 0);
            Assert.NotEmpty(SceneManager.instance.mapElements);

            states.Clear();
            app = Start(server, states);
            Assert.True(PlayerLoop.RunUntil(() => app.loadingState == AppController.LoadingStates.loaderKilled, 30));
            Assert.Equal(id, Player.instance.id);
        }
    }

    [Fact]
    public void Start_WithoutTheServer_OffersToReload()
    {
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "prefs.json");
        PlayerLoop.Reset();
        AppController app = new GameObject("AppController").AddComponent<AppController>();
        TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
        closed.Start();
        app.appConfig.serverURL = "http://127.0.0.1:" + ((IPEndPoint)closed.LocalEndpoint).Port + "/";
        closed.Stop();
        app.skipTraining = true;
        Assert.True(PlayerLoop.RunUntil(() => PopupManager.instance != null
            && PopupManager.instance.openPopups.Exists(p => p.name.StartsWith("noInternetConnectionPopup")), 30));
        Assert.Equal(AppController.LoadingStates.loadingUser, app.loadingState);
    }
}
