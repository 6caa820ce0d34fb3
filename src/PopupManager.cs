using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Opens and closes the game's popups over the screens. Each popup type has one instance at a time,
/// made from the prefab Prefabs/popups/&lt;type&gt;Popup when it opens; the popups open last lie on top.
/// A popup grows in when added and shrinks away when removed with animation, and is told it is
/// closed and destroyed once it has gone: the next opening is a new popup, as its callers, who
/// subscribe to each popup they open, expect.
/// </summary>
public class PopupManager : NorletraObject
{
    public enum PopupType
    {
        none,
        achievement,
        buyRequirements,
        confirmGem,
        confirmList,
        confirmRequirements,
        consumeGem,
        donateRequest,
        exchange,
        factoryTraining,
        harbor,
        leagues,
        nextLevelInfo,
        noInternetConnection,
        playerProfile,
        port,
        rankingHelp,
        serverMessage,
        simpleConfirm,
        simpleMentor,
        systemSell,
        userPass
    }

    private const float transitionTime = 0.25f;
    private const float overlayAlpha = 0.6f;

    private static PopupManager _instance;

    /// <summary>
    /// Raised for each popup once it has been removed and closed.
    /// </summary>
    public event PopupEvent.PopupEventHandler Removed;

    /// <summary>
    /// The open popups, the top one last.
    /// </summary>
    public List<BasePopup> openPopups { get; private set; } = new List<BasePopup>();

    private readonly Dictionary<PopupType, BasePopup> _instances = new Dictionary<PopupType, BasePopup>();
    private Transform _popupsLayer;

    void Awake()
    {
        _popupsLayer = new GameObject("Popups").transform;
        _popupsLayer.SetParent(_transform, false);
    }

    /// <summary>
    /// Opens the popup of this type on top with the data (most take a Dictionary bundle) and returns
    /// it. A popup of this type that is already open is opened again with the new data.
    /// </summary>
    public BasePopup Add(PopupType type, object data = null)
    {
        BasePopup popup = GetPopup(type);
        openPopups.Remove(popup);
        openPopups.Add(popup);

        popup.gameObject.SetActive(true);
        popup.transform.SetAsLastSibling();
        popup.Open(data);

        popup.content.transform.localScale = Vector3.zero;
        iTween.ScaleTo(popup.content, iTween.Hash(
            "x", 1f, "y", 1f, "z", 1f,
            "time", transitionTime,
            "easetype", iTween.EaseType.easeOutBack,
            "oncomplete", "OnAddTransitionCompleted",
            "oncompletetarget", popup.gameObject));
        FadeOverlay(popup, 0f, overlayAlpha);

        return popup;
    }

    /// <summary>
    /// The gem popup that buys what the requirements lack; its accept args carry the gems spent.
    /// </summary>
    public BaseConfirmPopup AddBuyRequirements(Requirements requirements)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data["overlayEnabled"] = true;
        data["title"] = "gem_use_header";
        data["buttonText"] = "consume_gem_button";
        data["requirements"] = requirements;
        return (BaseConfirmPopup)Add(PopupType.buyRequirements, data);
    }

    /// <summary>
    /// Closes the open popup of this type: it leaves openPopups at once and is closed when it has
    /// shrunk away. Nothing happens when no popup of the type is open.
    /// </summary>
    public void RemoveWithAnimation(PopupType type)
    {
        BasePopup popup = openPopups.FindLast(p => p.type == type);
        if (popup == null)
        {
            return;
        }

        openPopups.Remove(popup);
        // Adding the popup again before this ends replaces the shrink, so it is not closed then.
        iTween.ScaleTo(popup.content, iTween.Hash(
            "x", 0f, "y", 0f, "z", 0f,
            "time", transitionTime,
            "easetype", iTween.EaseType.easeInSine,
            "oncomplete", "Popup_RemoveTransitionCompleted",
            "oncompletetarget", gameObject,
            "oncompleteparams", popup));
        FadeOverlay(popup, overlayAlpha, 0f);
    }

    /// <summary>
    /// Closes the top popup with animation (the back key).
    /// </summary>
    public void RemoveLast()
    {
        if (openPopups.Count > 0)
        {
            RemoveWithAnimation(openPopups[openPopups.Count - 1].type);
        }
    }

    /// <summary>
    /// Closes every open popup at once, the top one first.
    /// </summary>
    public void RemoveAll()
    {
        BasePopup[] closing = openPopups.ToArray();
        openPopups.Clear();
        for (int i = closing.Length - 1; i >= 0; i--)
        {
            iTween.Stop(closing[i].content);
            Close(closing[i]);
        }
    }

    private void Popup_RemoveTransitionCompleted(BasePopup popup)
    {
        Close(popup);
    }

    private void Close(BasePopup popup)
    {
        popup.gameObject.SetActive(false);
        _instances.Remove(popup.type);
        popup.Closed();
        if (Removed != null)
        {
            Removed(this, new PopupEvent.Args(popup.type, popup));
        }
        Destroy(popup.gameObject);
    }

    /// <summary>
    /// The overlay is faded only when it has an image to fade; BasePopup.Popup_OverlayAlpha needs one.
    /// </summary>
    private void FadeOverlay(BasePopup popup, float from, float to)
    {
        if (popup.overlay == null || popup.overlay.GetComponent<Image>() == null)
        {
            return;
        }

        iTween.Stop(popup.gameObject, "value");
        iTween.ValueTo(popup.gameObject, iTween.Hash(
            "from", from,
            "to", to,
            "time", transitionTime,
            "onupdate", "Popup_OverlayAlpha"));
    }

    private BasePopup GetPopup(PopupType type)
    {
        BasePopup popup;
        if (!_instances.TryGetValue(type, out popup) || popup == null)
        {
            GameObject view = ResourceManager.InstantiatePrefab(type + "Popup", ResourceManager.PrefabType.popups);
            view.transform.SetParent(_popupsLayer, false);
            popup = view.GetComponent<BasePopup>();
            popup.type = type;
            _instances[type] = popup;
        }
        return popup;
    }

    public static PopupManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<PopupManager>();
            }
            return _instance;
        }
    }
}
