using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The program's start: a persistent singleton that reads the settings, loads the game's data,
/// creates the managers and runs the loading states from start to loaderKilled, raising
/// StateChanged at each.
/// </summary>
public class AppController : MonoBehaviour
{
    public enum LoadingStates
    {
        start,
        loadingUser,
        loadSavedState,
        loaded,
        loaderKilled
    }

    public static AppController instance;

    /// <summary>
    /// True while another player's city is shown.
    /// </summary>
    public static bool MAP_VISIT;

    private static AppController _last;

    public static bool isCreated
    {
        get { return instance != null; }
    }

    public event Events.StateChangeHandler StateChanged;
    public event Events.DestroyEndHandler OnDestroyEnd;

    public AppConfig appConfig;
    public AssetsData assetsData;
    public bool moderatorMode;
    public bool skipTraining;

    public LoadingStates loadingState { get; private set; }

    public string baseURL
    {
        get { return appConfig.GetBaseURL(); }
    }

    public AppConfig.Connection connection
    {
        get { return appConfig.connection; }
    }

    public AppConfig.Market market
    {
        get { return appConfig.market; }
    }

    private void Awake()
    {
        Renlato.LogHelpers.Logger.Init();
        instance = this;
        DontDestroyOnLoad(gameObject);
        gameObject.AddComponent<Garvavik.Threading.Internal.MainThreadDispatchHelper>();
        gameObject.AddComponent<TimeManager>();
        gameObject.AddComponent<ImmersiveMode>();
        appConfig = AppConfig.Load(Resources.Load<TextAsset>("Texts/settings").text);
        UnityEngine.SceneManagement.SceneManager.sceneLoaded -= SceneLoadedHandler;
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += SceneLoadedHandler;
    }

    /// <summary>
    /// The loading scene holds the start object: loading it after GameManager has destroyed this one
    /// (a reload) starts the game anew with the same settings.
    /// </summary>
    private static void SceneLoadedHandler(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode mode)
    {
        if (instance != null)
            return;
        AppController next = new GameObject(_last.name).AddComponent<AppController>();
        next.appConfig = _last.appConfig;
        next.skipTraining = _last.skipTraining;
        next.moderatorMode = _last.moderatorMode;
    }

    private Task Start()
    {
        ChangeState(LoadingStates.start, 0f);
        LoadData();
        MAP_VISIT = UserManager.instance.isMapVisitMode;
        CreateManagers();
        LocalNotificationManager.Init();
        Instantiate(Resources.Load<GameObject>("Prefabs/others/LoadingPage"));

        ChangeState(LoadingStates.loadingUser, 0.25f);
        Player.instance.LoadComplete += Player_LoadCompleteHandler;
        if (string.IsNullOrEmpty(UserPrefs.GetString(UserPrefs.prefKey.salt)))
            ShowFirstPanel();
        else
            UserManager.instance.Load();
        return Task.CompletedTask;
    }

    /// <summary>
    /// What the loading scene shows a device without a player: the first panel, which starts a new
    /// game or shows the restore popup, hidden until then, in its place.
    /// </summary>
    private void ShowFirstPanel()
    {
        GameObject restore = Instantiate(Resources.Load<GameObject>("Prefabs/others/RestorePopup"));
        restore.SetActive(false);
        Instantiate(Resources.Load<GameObject>("Prefabs/others/FirstPanel")).GetComponent<FirstPanelView>().RecoveryModePanel = restore;
    }

    public void ChangeState(LoadingStates state, float progress)
    {
        loadingState = state;
        if (StateChanged != null)
            StateChanged(this, new Events.StateChangeEventArgs(state, progress));
    }

    /// <summary>
    /// The assets, texts and rules (with the tutorial's steps), all from Resources/Texts; the rules'
    /// log host (LOG_HOST) is the settings' game server.
    /// </summary>
    private void LoadData()
    {
        assetsData = AssetsData.Load(Resources.Load<TextAsset>("Texts/assets"));
        gameObject.AddComponent<Localization>().Load(Resources.Load<TextAsset>("Texts/locale_en"), Resources.Load<TextAsset>("Texts/locale_fa"));
        string rules = Resources.Load<TextAsset>("Texts/script").text + "\n" + Resources.Load<TextAsset>("Texts/training").text
            + "\nconst LOG_HOST = \"" + appConfig.GetBaseURL().TrimEnd('/') + "\";";
        new ScriptEngine().Load(new ScriptCompiler().Compile(rules));
    }

    /// <summary>
    /// What the map scene holds: the camera, the UI canvas with its managers, the game's managers,
    /// the map and the walkers. Each is added after the ones its Awake uses.
    /// </summary>
    private void CreateManagers()
    {
        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraPan>().dump = new GameObject("CameraTarget").transform;
        new GameObject("EventSystem").AddComponent<EventSystem>();

        GameObject canvas = new GameObject("Canvas");
        // An overlay canvas covers the screen: its middle is the screen's, so its parts lie at their screen points.
        canvas.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<CanvasScaler>();
        canvas.AddComponent<Navigator>();
        canvas.AddComponent<PopupManager>();
        canvas.AddComponent<ToastManager>();
        canvas.AddComponent<ToolTipManager>();

        GameObject managers = new GameObject("Managers");
        managers.AddComponent<InputManager>();
        managers.AddComponent<NetworkManager>();
        managers.AddComponent<GameManager>();
        managers.AddComponent<SoundManager>();
        managers.AddComponent<Player>();
        ScriptEngine.instance.player = Player.instance;
        managers.AddComponent<TrainingManager>().Load();
        managers.AddComponent<PurchaseManager>();
        managers.AddComponent<AdsManager>();
        managers.AddComponent<AchievementLoader>();
        managers.AddComponent<CoopManager>();
        managers.AddComponent<UserMQTTNotificationManager>();
        managers.AddComponent<ServerMessageManager>();
        managers.AddComponent<CelebrationManager>();
        managers.AddComponent<AnimatedMapElementsManager>();
        managers.AddComponent<ExtensionAnimationManager>();
        managers.AddComponent<HarborShipMovementManager>();
        managers.AddComponent<CoopShipMovementManager>();
        managers.AddComponent<LightHouseManager>();

        GameObject map = new GameObject("Map");
        map.AddComponent<TileManager2>();
        map.AddComponent<SceneManager>();
        map.AddComponent<TileTouchHandler>();
        new GameObject("Customers").AddComponent<OrderProvider>();
        new GameObject("Characters").AddComponent<MovingCharacterBuilder>();
        Instantiate(Resources.Load<GameObject>("Prefabs/others/HUD")).transform.SetParent(canvas.transform, false);
    }

    private void Player_LoadCompleteHandler(Player sender, PlayerEvent.PlayerChangesArgs args)
    {
        sender.LoadComplete -= Player_LoadCompleteHandler;
        ChangeState(LoadingStates.loadSavedState, 0.5f);
        if (!MAP_VISIT)
            NetworkManager.instance.LoadSavedEvents();
        SceneManager.instance.LoadMap(sender.loadedData);
        // The push token is sent for the loaded player, with its session.
        PushNotificationManager.instance();
        ChangeState(LoadingStates.loaded, 1f);
    }

    private void OnDestroy()
    {
        if (OnDestroyEnd != null)
            OnDestroyEnd(gameObject);
        if (instance == this)
        {
            instance = null;
            _last = this;
        }
    }
}
