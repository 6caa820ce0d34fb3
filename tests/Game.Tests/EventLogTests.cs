using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

/// <summary>
/// The event log: play reported to the server in batches, and requests with their retries.
/// </summary>
public class EventLogTests
{
    private static AppController Begin(GameServer.Server server)
    {
        PlayerLoop.Reset();
        AppController app = new GameObject("AppController").AddComponent<AppController>();
        app.appConfig.serverURL = server.BaseUrl;
        app.appConfig.brokerPort = server.MqttPort;
        app.appConfig.network_batch_timeout = 1;
        app.skipTraining = true;
        Assert.True(PlayerLoop.RunUntil(() => app.loadingState == AppController.LoadingStates.loaderKilled, 30));
        return app;
    }

    private static void UsePrefs()
    {
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "prefs.json");
    }

    [Fact]
    public void Events_AreSentOnTheCountdownAndAnEventAppliedBeforeARestartIsNotAppliedAgain()
    {
        UsePrefs();
        using (GameServer.Server server = new GameServer.Server())
        {
            server.Start();
            Begin(server);
            int money = Player.instance.money;
            NetworkReceivedArgs received = new NetworkReceivedArgs();
            NetworkManager.instance.EventsReceived += (sender, args) => received.data = args.data;

            NetworkManager.instance.AddEvent("OnDailyRewardCollect", new Dictionary<string, string>());
            string unsent = UserPrefs.GetString(UserPrefs.prefKey.events);
            Assert.True(PlayerLoop.RunUntil(() => received.data != null, 20));
            Assert.True(received.data.ServerTime > 0);
            Assert.True(NetworkManager.instance.IsPendingEventsBatchListEmpty());

            // As if the game had stopped after sending but before the answer: the event is still saved.
            UserPrefs.SetString(UserPrefs.prefKey.events, unsent);
            Begin(server);
            PlayerLoop.RunUntil(() => false, 2);
            Begin(server);
            Assert.Equal(money + 20, Player.instance.money);
        }
    }

    private class NetworkReceivedArgs
    {
        public Thrift.NetworkResultData data;
    }

    /// <summary>
    /// A server that answers every request with one status code and counts the requests.
    /// </summary>
    private class FixedAnswer : System.IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        public int requests;
        public readonly string url;

        public FixedAnswer(HttpStatusCode code)
        {
            System.Net.Sockets.TcpListener free = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            free.Start();
            url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
            free.Stop();
            _listener.Prefixes.Add(url);
            _listener.Start();
            Task.Run(async () =>
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext context = await _listener.GetContextAsync();
                    System.Threading.Interlocked.Increment(ref requests);
                    context.Response.StatusCode = (int)code;
                    context.Response.OutputStream.WriteByte(0);
                    context.Response.Close();
                }
            });
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }

    [Fact]
    public void Requests_RetryServerErrorsThenOfferToReloadButHandLogicalErrorsBackAtOnce()
    {
        UsePrefs();
        using (GameServer.Server server = new GameServer.Server())
        using (FixedAnswer failing = new FixedAnswer(HttpStatusCode.InternalServerError))
        using (FixedAnswer conflict = new FixedAnswer(HttpStatusCode.Conflict))
        {
            server.Start();
            AppController app = Begin(server);

            List<NetworkResult> answers = new List<NetworkResult>();
            Task<NetworkResult> refused = new Request(conflict.url + "tribe/create", new byte[0], answers.Add, null, Request.RequestType.POST).SendRequestAsync();
            Assert.True(PlayerLoop.RunUntil(() => refused.IsCompleted, 10));
            Assert.Equal(NetworkResult.NetworkResultStatus.LogicalError, refused.Result.status);
            Assert.Single(answers);
            Assert.Equal(1, conflict.requests);
            Assert.Empty(PopupManager.instance.openPopups);

            List<NetworkResult> failures = new List<NetworkResult>();
            Task<NetworkResult> failed = new Request(failing.url + "event/batch", new byte[0], null, failures.Add, Request.RequestType.POST).SendRequestAsync();
            Assert.True(PlayerLoop.RunUntil(() => failed.IsCompleted && PopupManager.instance.openPopups.Count > 0, 20));
            Assert.True(failed.IsFaulted);
            Assert.Equal(app.appConfig.network_retry_count, failing.requests);
            Assert.Single(failures);
            Assert.StartsWith("noInternetConnectionPopup", PopupManager.instance.openPopups[0].name);
        }
    }
}
