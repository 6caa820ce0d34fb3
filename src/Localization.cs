using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// The game's texts in the player's language. Holds the locale keys of each locale, read from the
/// locale keys files through LocaleKeis, looks keys up in the chosen locale and writes numbers in
/// its digits. The chosen locale is kept in UserPrefs.
/// </summary>
public class Localization : MonoBehaviour
{
    public enum Locales
    {
        en_US,
        fa_IR
    }

    /// <summary>
    /// The locale of a player who has not chosen one.
    /// </summary>
    private const Locales DefaultLocale = Locales.en_US;

    public static Localization instance;

    private readonly Dictionary<Locales, Dictionary<string, string>> _tables = new Dictionary<Locales, Dictionary<string, string>>();
    private Dictionary<string, string> _strings = new Dictionary<string, string>();
    private Locales _locale = DefaultLocale;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    /// <summary>
    /// Reads both locales' keys and switches to the locale saved in UserPrefs. A missing asset
    /// gives an empty table.
    /// </summary>
    public void Load(TextAsset english, TextAsset persian)
    {
        instance = this;
        _tables[Locales.en_US] = Read(english);
        _tables[Locales.fa_IR] = Read(persian);

        Locales saved = DefaultLocale;
        if (AppController.instance != null)
        {
            string savedName = UserPrefs.GetString(UserPrefs.prefKey.def_lang);
            if (!Enum.TryParse(savedName, out saved) || !Enum.IsDefined(typeof(Locales), saved))
                saved = DefaultLocale;
        }
        _locale = saved;
        _strings = Table(saved);
    }

    /// <summary>
    /// Setting the locale switches the texts at once and saves the choice for the next run.
    /// </summary>
    public Locales locale
    {
        get { return _locale; }
        set
        {
            _locale = value;
            _strings = Table(value);
            if (AppController.instance != null)
                UserPrefs.SetString(UserPrefs.prefKey.def_lang, value.ToString());
        }
    }

    /// <summary>
    /// False for Persian, which is written right to left.
    /// </summary>
    public bool isLTR
    {
        get { return _locale != Locales.fa_IR; }
    }

    /// <summary>
    /// The text of a key in the current locale, else in English. A key that has no text is
    /// returned as it is, so a plain text passed as a key shows unchanged.
    /// </summary>
    public string GetString(string key)
    {
        if (key == null)
            return string.Empty;
        string value;
        return Find(key, out value) ? value : key;
    }

    /// <summary>
    /// The text of a key with {0}, {1}, ... replaced by the arguments; number arguments are
    /// written in the locale's digits.
    /// </summary>
    public string GetString(string key, params object[] args)
    {
        string text = GetString(key);
        // One object[] passed as a single argument is the argument list itself.
        if (args != null && args.Length == 1 && args[0] is object[] inner)
            args = inner;
        if (args == null || args.Length == 0)
            return text;

        var values = new object[args.Length];
        for (int i = 0; i < args.Length; i++)
            values[i] = FormatArgument(args[i]);
        try
        {
            return string.Format(CultureInfo.InvariantCulture, text, values);
        }
        catch (FormatException)
        {
            // A text whose braces do not match its arguments is shown without them.
            return text;
        }
    }

    /// <summary>
    /// A number in the locale's digits; separated puts a comma between thousands.
    /// </summary>
    public string GetNumbers(int number, bool separated = true)
    {
        return GetNumbers((long)number, separated);
    }

    public string GetNumbers(long number, bool separated = true)
    {
        return ToLocaleDigits(number.ToString(separated ? "N0" : "D", CultureInfo.InvariantCulture));
    }

    public string GetNumbers(float number, bool separated = true)
    {
        return ToLocaleDigits(number.ToString(separated ? "#,0.##" : "0.##", CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// A text with its digits in the locale's digits. With separated, a text that is a whole
    /// number gets commas between thousands; any other text keeps its characters.
    /// </summary>
    public string GetNumbers(string text, bool separated = true)
    {
        if (string.IsNullOrEmpty(text))
            return string.Empty;
        long number;
        if (separated && long.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out number))
            return GetNumbers(number, true);
        return ToLocaleDigits(text);
    }

    /// <summary>
    /// The whole part of a number, separated, in the locale's digits.
    /// </summary>
    public string GetIntegralNumber(float number)
    {
        return GetNumbers((long)number, true);
    }

    /// <summary>
    /// True when the key prefix + start exists; last is then the highest index reached counting
    /// up from start without a gap (start - 1 when there is none).
    /// </summary>
    public bool GetIndexedKeysEndIndex(string prefix, int start, out int last)
    {
        string value;
        last = start - 1;
        while (Find(prefix + (last + 1), out value))
            last++;
        return last >= start;
    }

    private bool Find(string key, out string value)
    {
        if (_strings.TryGetValue(key, out value))
            return true;
        return Table(Locales.en_US).TryGetValue(key, out value);
    }

    private Dictionary<string, string> Table(Locales locale)
    {
        Dictionary<string, string> table;
        if (!_tables.TryGetValue(locale, out table))
        {
            table = new Dictionary<string, string>();
            _tables[locale] = table;
        }
        return table;
    }

    private string ToLocaleDigits(string text)
    {
        if (isLTR)
            return text;
        var builder = new StringBuilder(text.Length);
        foreach (char c in text)
            builder.Append(c >= '0' && c <= '9' ? (char)('\u06F0' + (c - '0')) : c);
        return builder.ToString();
    }

    /// <summary>
    /// Whole numbers as they are and fractions to two places, without separators, in the
    /// locale's digits; anything else unchanged.
    /// </summary>
    private object FormatArgument(object value)
    {
        if (value is int || value is long || value is short || value is byte)
            return GetNumbers(Convert.ToInt64(value), false);
        if (value is float || value is double || value is decimal)
            return GetNumbers(Convert.ToSingle(value), false);
        return value;
    }

    private static Dictionary<string, string> Read(TextAsset asset)
    {
        var table = new Dictionary<string, string>();
        if (asset == null)
        {
            Debug.LogError("Localization: a locale keys file is missing.");
            return table;
        }
        // A key given twice keeps its last text.
        foreach (Localekey entry in LocaleKeis.Load(asset))
            if (entry.key != null)
                table[entry.key] = entry.value ?? string.Empty;
        return table;
    }
}
