using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.EventSystems;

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
        instance = this;
        DontDestroyOnLoad(gameObject);
        gameObject.AddComponent<TimeManager>();
        appConfig = AppConfig.Load(Resources.Load<TextAsset>("Texts/settings").text);
    }

    private Task Start()
    {
        ChangeState(LoadingStates.start, 0f);
        LoadData();
        MAP_VISIT = UserManager.instance.isMapVisitMode;
        CreateManagers();
        Instantiate(Resources.Load<GameObject>("Prefabs/others/LoadingPage"));

        ChangeState(LoadingStates.loadingUser, 0.25f);
        Player.instance.LoadComplete += Player_LoadCompleteHandler;
        UserManager.instance.Load();
        return Task.CompletedTask;
    }

    public void ChangeState(LoadingStates state, float progress)
    {
        loadingState = state;
        if (StateChanged != null)
            StateChanged(this, new Events.StateChangeEventArgs(state, progress));
    }

    /// <summary>
    /// The assets, texts and rules, all from Resources/Texts.
    /// </summary>
    private void LoadData()
    {
        assetsData = AssetsData.Load(Resources.Load<TextAsset>("Texts/assets"));
        gameObject.AddComponent<Localization>().Load(Resources.Load<TextAsset>("Texts/locale_en"), Resources.Load<TextAsset>("Texts/locale_fa"));
        new ScriptEngine().Load(new ScriptCompiler().Compile(Resources.Load<TextAsset>("Texts/script").text));
    }

    /// <summary>
    /// What the map scene holds: the camera, the UI's event system and the managers.
    /// </summary>
    private void CreateManagers()
    {
        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraPan>();
        new GameObject("EventSystem").AddComponent<EventSystem>();
        GameObject managers = new GameObject("Managers");
        managers.AddComponent<InputManager>();
        managers.AddComponent<NetworkManager>();
        managers.AddComponent<GameManager>();
        managers.AddComponent<Player>();
        GameObject map = new GameObject("Map");
        map.AddComponent<TileManager2>();
        map.AddComponent<SceneManager>();
        map.AddComponent<TileTouchHandler>();
        ScriptEngine.instance.player = Player.instance;
    }

    private void Player_LoadCompleteHandler(Player sender, PlayerEvent.PlayerChangesArgs args)
    {
        sender.LoadComplete -= Player_LoadCompleteHandler;
        ChangeState(LoadingStates.loadSavedState, 0.5f);
        if (!MAP_VISIT)
            NetworkManager.instance.LoadSavedEvents();
        SceneManager.instance.LoadMap(sender.loadedData);
        ChangeState(LoadingStates.loaded, 1f);
    }

    private void OnDestroy()
    {
        if (OnDestroyEnd != null)
            OnDestroyEnd(gameObject);
        if (instance == this)
            instance = null;
    }
}
