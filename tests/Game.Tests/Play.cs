using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

/// <summary>
/// What the tests share to play the game against the server stand-in: its start, the input of the
/// host and what the screen shows.
/// </summary>
internal static class Play
{
    /// <summary>
    /// The player's prefs in a new place, as on a new device.
    /// </summary>
    public static void UsePrefs()
    {
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "prefs.json");
    }

    /// <summary>
    /// A new device and a server stand-in started for it.
    /// </summary>
    public static GameServer.Server StartServer()
    {
        UsePrefs();
        GameServer.Server server = new GameServer.Server();
        server.Start();
        return server;
    }

    /// <summary>
    /// The game's start object, on the server stand-in; it starts loading with the next frames.
    /// </summary>
    public static AppController Game(GameServer.Server server, bool skipTraining = true)
    {
        AppController app = new GameObject("AppController").AddComponent<AppController>();
        app.appConfig.serverURL = server.BaseUrl;
        app.appConfig.brokerPort = server.MqttPort;
        app.skipTraining = skipTraining;
        return app;
    }

    /// <summary>
    /// Runs the game until it has loaded the map, through "new game" on the first panel of a device
    /// without a player.
    /// </summary>
    public static AppController Loaded(AppController app)
    {
        Assert.True(PlayerLoop.RunUntil(() => app.loadingState == AppController.LoadingStates.loaderKilled || GameObject.Find("newGameButton") != null, 30));
        if (app.loadingState != AppController.LoadingStates.loaderKilled)
            NewGame();
        Assert.True(PlayerLoop.RunUntil(() => app.loadingState == AppController.LoadingStates.loaderKilled, 30));
        return app;
    }

    /// <summary>
    /// Whether a game other than the old one (a reload's or a restored account's) has loaded.
    /// </summary>
    public static bool Reloaded(AppController old)
    {
        return AppController.instance != null && AppController.instance != old
            && AppController.instance.loadingState == AppController.LoadingStates.loaderKilled;
    }

    /// <summary>
    /// The server's log of the requests it answered from now on, read under the lock its writes take.
    /// </summary>
    public static System.Func<string> Requests(GameServer.Server server)
    {
        StringWriter requests = new StringWriter();
        TextWriter log = TextWriter.Synchronized(requests);
        server.Log = log;
        return () => { lock (log) return requests.ToString(); };
    }

    /// <summary>
    /// "New game" on the first panel, once the game shows it.
    /// </summary>
    public static void NewGame()
    {
        Assert.True(PlayerLoop.RunUntil(() => GameObject.Find("newGameButton") != null, 30));
        Click("newGameButton", 0);
    }

    /// <summary>
    /// The game loaded on the server stand-in, sending its events each second.
    /// </summary>
    public static AppController Launch(GameServer.Server server, bool skipTraining = true)
    {
        AppController app = Game(server, skipTraining);
        app.appConfig.network_batch_timeout = 1;
        return Loaded(app);
    }

    /// <summary>
    /// Ends the game before as the game's restart ends it: PlayerLoop.Reset keeps the program's
    /// statics, so their holders hear of a restart first (the pooled views are let go).
    /// </summary>
    public static void Reset()
    {
        if (GameManager.instance != null)
            ((System.Delegate)typeof(GameManager).GetField("OnGameRestarted", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(GameManager.instance))?.DynamicInvoke();
        PlayerLoop.Reset();
    }

    /// <summary>
    /// A new start of the game, without the objects of the one before.
    /// </summary>
    public static AppController Begin(GameServer.Server server)
    {
        Reset();
        return Launch(server);
    }

    /// <summary>
    /// Starts the game's player, gives it on the server what play would have (a level, a tribe,
    /// likes) and starts the game again to load it.
    /// </summary>
    public static void Begin(GameServer.Server server, System.Action<GameServer.PlayerState> given)
    {
        Begin(server);
        server.Change(s => given(s.players[Player.instance.id]));
        Begin(server);
    }

    /// <summary>
    /// Runs the game until the events sent so far are answered.
    /// </summary>
    public static void Answered(float seconds)
    {
        Assert.True(PlayerLoop.RunUntil(() => NetworkManager.instance.IsPendingEventsBatchListEmpty(), seconds));
    }

    /// <summary>
    /// Runs the game in real time for that long.
    /// </summary>
    public static void Wait(float seconds)
    {
        PlayerLoop.RunUntil(() => false, seconds);
    }

    /// <summary>
    /// One frame with the device in that state, as the host sends input.
    /// </summary>
    public static void Press(InputDevice.State state)
    {
        InputDevice.Enqueue(state);
        PlayerLoop.Step(PlayerLoop.frameTime);
    }

    /// <summary>
    /// A touch on the map object, down then up, and the game run for the wait.
    /// </summary>
    public static void Tap(string name, float wait = 1)
    {
        Tap(GameObject.Find(name).transform, wait);
    }

    public static void Tap(Transform target, float wait = 1)
    {
        Vector3 point = Camera.main.WorldToScreenPoint(target.position);
        Press(new InputDevice.State { pressed = true, hit = target, hitPoint = target.position, position = point });
        Press(new InputDevice.State { hit = target, hitPoint = target.position, position = point });
        PlayerLoop.Run(wait);
    }

    /// <summary>
    /// A click on the UI object, down then up, and the game run for the wait.
    /// </summary>
    public static void Click(string name, float wait = 1)
    {
        Click(GameObject.Find(name), wait);
    }

    public static void Click(Component button, float wait = 1)
    {
        Click(button.gameObject, wait);
    }

    public static void Click(GameObject button, float wait = 1)
    {
        Press(new InputDevice.State { pressed = true, overUI = button });
        Press(new InputDevice.State { overUI = button });
        PlayerLoop.Run(wait);
    }

    public static void Key(KeyCode key)
    {
        Press(new InputDevice.State { key = key });
        Press(new InputDevice.State());
    }

    public static string Text(Component holder)
    {
        return holder.GetComponent<UnityEngine.UI.Text>().text;
    }

    /// <summary>
    /// Whether a text on the screen shows the message of the key.
    /// </summary>
    public static bool Alerted(string key)
    {
        string message = Localization.instance.GetString(key);
        return Object.FindObjectsOfType<UnityEngine.UI.Text>().Any(x => x.gameObject.activeInHierarchy && x.text == message);
    }

    /// <summary>
    /// A server that answers every request with one status code (with body, and a one-byte body) and
    /// counts the requests.
    /// </summary>
    public class FixedAnswer : System.IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        public int requests;
        public readonly string url;

        public FixedAnswer(HttpStatusCode code, bool body = false)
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
                    if (body)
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
}
