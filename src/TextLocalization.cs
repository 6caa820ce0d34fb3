using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Writes a label's text into the Text on its GameObject: either a locale key, looked up in
/// Localization and filled with format arguments, or a text shown as it is (a player's name, a
/// number already written in the locale's digits).
/// </summary>
[RequireComponent(typeof(Text))]
public class TextLocalization : MonoBehaviour
{
    private Text _text;

    /// <summary>
    /// With responseRequired, keyOrText is a locale key and args fill its {0}, {1}, ...; without
    /// it, keyOrText is shown as it is. With no Localization the key itself is shown.
    /// </summary>
    public void SetText(bool responseRequired, string keyOrText, params object[] args)
    {
        string value = keyOrText ?? string.Empty;
        Localization localization = Localization.instance;
        if (responseRequired && localization != null)
            value = localization.GetString(value, args);
        // Right-to-left text is shaped for display, as LogItem does.
        if (localization != null && !localization.isLTR)
            value = UnityPersianSupport.PersianFixer.FixText(value);
        GetText().text = value;
    }

    /// <summary>
    /// Empties the label.
    /// </summary>
    public void SetText(bool responseRequired)
    {
        SetText(responseRequired, string.Empty);
    }

    private Text GetText()
    {
        if (_text == null)
        {
            _text = GetComponent<Text>();
            if (_text == null)
                _text = gameObject.AddComponent<Text>();
        }
        return _text;
    }
}
