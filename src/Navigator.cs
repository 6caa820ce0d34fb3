using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Opens and closes the game's screens as a stack. Each screen type has one instance, made from the
/// prefab Prefabs/screens/&lt;type&gt;Screen on first use and kept under the UI canvas; a push slides it
/// in over the screens below, a pop slides it out and deactivates it. A shared overlay lies under the
/// top screen and closes it when clicked.
/// </summary>
public class Navigator : NorletraObject
{
    public enum ScreenType
    {
        none,
        allrankings,
        caravansary,
        club,
        construction,
        coopship,
        decoration,
        editmode,
        factoryQueued,
        factorySingle,
        harbor,
        menu,
        obstacle,
        order,
        purchase,
        residency,
        settings,
        storage,
        tradeCenter,
        tribe
    }

    private const float transitionTime = 0.3f;

    private static Navigator _instance;

    public event ScreenEvent.ScreenEventHandler OnPush;
    public event ScreenEvent.ScreenEventHandler OnPop;

    /// <summary>
    /// The open screens, the top one last.
    /// </summary>
    public List<BaseScreen> screens { get; private set; } = new List<BaseScreen>();

    private readonly Dictionary<ScreenType, BaseScreen> _instances = new Dictionary<ScreenType, BaseScreen>();
    private Transform _screensLayer;
    private GameObject _overlay;

    void Awake()
    {
        _screensLayer = new GameObject("Screens").transform;
        _screensLayer.SetParent(_transform, false);

        _overlay = new GameObject("Overlay");
        _overlay.tag = "Overlay";
        _overlay.AddComponent<Image>();
        _overlay.AddComponent<Button>().onClick.AddListener(OverlayClicked);
        _overlay.transform.SetParent(_screensLayer, false);
        _overlay.SetActive(false);
    }

    public void Push(ScreenType type, ScreenArgs args = null)
    {
        BaseScreen screen = GetScreen(type);

        // Listeners hear of the push before the screen opens, so an open screen can react to
        // another one coming over it.
        if (OnPush != null)
        {
            OnPush(this, new ScreenEvent.Args(type, screen));
        }

        // Pushing the top screen again only gives it the new owner and payload.
        if (screens.Count > 0 && screens[screens.Count - 1] == screen)
        {
            screen.Set(args);
            return;
        }

        screens.Remove(screen);
        screens.Add(screen);
        screen.opened = true;

        if (!screen.gameObject.activeSelf)
        {
            screen.transform.position = screen.reservedPosition - new Vector3(0f, Screen.height, 0f);
            screen.gameObject.SetActive(true);
        }
        ShowOverlayUnderTop();
        screen.Open(args);

        iTween.MoveTo(screen.gameObject, iTween.Hash(
            "y", screen.reservedPosition.y,
            "time", transitionTime,
            "easetype", iTween.EaseType.easeOutExpo,
            "oncomplete", "OnPushTransitionCompleted"));
    }

    /// <summary>
    /// Closes the top screen; it leaves the stack at once and deactivates when it has slid out.
    /// </summary>
    public void Pop()
    {
        if (screens.Count == 0)
        {
            return;
        }

        BaseScreen screen = screens[screens.Count - 1];
        screens.RemoveAt(screens.Count - 1);
        screen.opened = false;
        screen.StartClosing();
        ShowOverlayUnderTop();

        iTween.MoveTo(screen.gameObject, iTween.Hash(
            "y", screen.reservedPosition.y - Screen.height,
            "time", transitionTime,
            "easetype", iTween.EaseType.easeOutExpo,
            "oncomplete", "OnPopTransitionCompleted"));

        if (OnPop != null)
        {
            OnPop(this, new ScreenEvent.Args(screen.type, screen));
        }
    }

    public void PopAll()
    {
        while (screens.Count > 0)
        {
            Pop();
        }
    }

    /// <summary>
    /// A click on the overlay, or a screen closing itself: the top screen goes.
    /// </summary>
    public void OverlayClicked()
    {
        Pop();
    }

    public bool IsAnyScreenOpen()
    {
        return screens.Count > 0;
    }

    public ScreenType GetLastScreenType()
    {
        return screens.Count > 0 ? screens[screens.Count - 1].type : ScreenType.none;
    }

    /// <summary>
    /// A link with mapvisit=&lt;name&gt; reloads the game on that player's city, sending the events
    /// gathered so far first.
    /// </summary>
    public void GoToMapByURL(Dictionary<string, string> parameters)
    {
        string mapVisitName;
        if (parameters.TryGetValue("mapvisit", out mapVisitName))
        {
            _gameManager.VisitMap(mapVisitName, true);
        }
    }

    private BaseScreen GetScreen(ScreenType type)
    {
        BaseScreen screen;
        if (!_instances.TryGetValue(type, out screen) || screen == null)
        {
            GameObject view = ResourceManager.InstantiatePrefab(type + "Screen", ResourceManager.PrefabType.screens);
            view.transform.SetParent(_screensLayer, false);
            view.SetActive(false);
            screen = view.GetComponent<BaseScreen>();
            screen.type = type;
            screen.reservedPosition = view.transform.position;
            _instances[type] = screen;
        }
        return screen;
    }

    /// <summary>
    /// The overlay sits just under the top screen, unless that screen wants none.
    /// </summary>
    private void ShowOverlayUnderTop()
    {
        if (screens.Count == 0)
        {
            _overlay.SetActive(false);
            return;
        }

        BaseScreen top = screens[screens.Count - 1];
        _overlay.SetActive(top.overlayMode != BaseScreen.OverlayMode.none);
        _overlay.transform.SetAsLastSibling();
        top.transform.SetAsLastSibling();
    }

    public static Navigator instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<Navigator>();
            }
            return _instance;
        }
    }
}
