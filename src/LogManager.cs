using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows short localized notices to the player ("warehouse full", "locked building"): the text
/// appears in the label of its position for a few seconds and is written to the log.
/// </summary>
public class LogManager : MonoBehaviour
{
    public enum Type
    {
        info
    }

    public enum AlertPosition
    {
        top,
        middle
    }

    /// <summary>
    /// How long an alert stays on screen, in seconds of game time.
    /// </summary>
    private const float AlertDuration = 3f;

    private static LogManager _instance;

    private Text _topText;
    private Text _middleText;

    /// <summary>
    /// The alert overlay. Created by the first use on its own object, which survives scene loads.
    /// </summary>
    public static LogManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<LogManager>();
            }
            if (_instance == null)
            {
                GameObject go = new GameObject("LogManager");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<LogManager>();
            }
            return _instance;
        }
    }

    private void Awake()
    {
        _instance = this;
        if (GetComponent<Canvas>() == null)
            gameObject.AddComponent<Canvas>();
        _topText = CreateLabel(AlertPosition.top);
        _middleText = CreateLabel(AlertPosition.middle);
    }

    private Text CreateLabel(AlertPosition position)
    {
        GameObject label = new GameObject(position.ToString());
        label.transform.SetParent(transform, false);
        label.SetActive(false);
        return label.AddComponent<Text>();
    }

    /// <summary>
    /// Shows the localized text of the key at the top of the screen.
    /// </summary>
    public void Alert(string key, Type type, Color color)
    {
        Alert(key, type, color, AlertPosition.top);
    }

    /// <summary>
    /// Shows the localized text of the key, filled with the arguments, at the position. A newer
    /// alert at the same position replaces the shown one and starts its time again. A colour that
    /// is fully transparent (new Color()) shows in white.
    /// </summary>
    public void Alert(string key, Type type, Color color, AlertPosition position, params object[] args)
    {
        string message = Localization.instance != null ? Localization.instance.GetString(key, args) : key;
        Debug.Log("Alert (" + type + ", " + position + "): " + message);

        Text label = position == AlertPosition.top ? _topText : _middleText;
        label.text = message;
        label.color = color.a > 0f ? color : Color.white;
        label.gameObject.SetActive(true);

        string hide = position == AlertPosition.top ? "HideTop" : "HideMiddle";
        CancelInvoke(hide);
        Invoke(hide, AlertDuration);
    }

    private void HideTop()
    {
        _topText.gameObject.SetActive(false);
    }

    private void HideMiddle()
    {
        _middleText.gameObject.SetActive(false);
    }
}
