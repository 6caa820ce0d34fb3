using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.GZip;

/// <summary>
/// Small static helpers shared by the screens and the network code: request bodies and query
/// strings, count-down texts, gzip bodies and a script test for descriptions.
/// </summary>
public static class Toolbox
{
    /// <summary>
    /// Hands the text back unchanged. The code's encoded literals are kept as they are written, so
    /// a value read through here is the literal itself.
    /// </summary>
    public static string Base64Decode(string encodedText)
    {
        return encodedText;
    }

    /// <summary>
    /// Joins the pairs as "k=v&amp;k=v" in the dictionary's order, with nothing escaped: for bodies
    /// whose values are ids and numbers.
    /// </summary>
    public static string ConvertDicToKeyValueString(Dictionary<string, string> dic)
    {
        return string.Join("&", dic.Select(pair => pair.Key + "=" + pair.Value));
    }

    /// <summary>
    /// Joins the pairs as "k=v&amp;k=v" with keys and values URL-escaped, for bodies that carry
    /// typed text (names, descriptions, search queries). A null value is sent empty.
    /// </summary>
    public static string ConvertDicToKeyValueStringWithEscape(Dictionary<string, string> dic)
    {
        return string.Join("&", dic.Select(pair => Uri.EscapeDataString(pair.Key) + "=" + Uri.EscapeDataString(pair.Value ?? "")));
    }

    /// <summary>
    /// Reads the query of a link ("renlato://?screen=club&amp;x=1", or a bare "screen=club") into
    /// a dictionary, unescaping keys and values. A link without "?" has no pairs; a key without "="
    /// gets an empty value; a repeated key keeps its last value.
    /// </summary>
    public static Dictionary<string, string> ConvertQueryStringToDic(string queryString)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        int questionMark = queryString.IndexOf('?');
        string query;
        if (questionMark >= 0)
            query = queryString.Substring(questionMark + 1);
        else
            query = queryString.Contains("://") ? "" : queryString;
        foreach (string part in query.Split('&'))
        {
            if (part.Length == 0)
                continue;
            int equals = part.IndexOf('=');
            string key = equals < 0 ? part : part.Substring(0, equals);
            string value = equals < 0 ? "" : part.Substring(equals + 1);
            dic[Uri.UnescapeDataString(key)] = Uri.UnescapeDataString(value);
        }
        return dic;
    }

    /// <summary>
    /// Seconds as a clock text: "m:ss" under an hour ("4:05"), "h:mm:ss" from an hour on
    /// ("26:01:09"); days are counted in hours. Zero and negative times give "0:00". The text has
    /// only digits and colons, so callers may convert its digits for the locale.
    /// </summary>
    public static string ConvertToTimeFormat(int seconds)
    {
        if (seconds < 0)
            seconds = 0;
        int hours = seconds / 3600;
        int minutes = seconds / 60 % 60;
        int rest = seconds % 60;
        if (hours > 0)
            return string.Format("{0}:{1:00}:{2:00}", hours, minutes, rest);
        return string.Format("{0}:{1:00}", minutes, rest);
    }

    /// <summary>
    /// True when the bytes start with the gzip magic number 1F 8B.
    /// </summary>
    public static bool IsGZipHeader(byte[] bytes)
    {
        return bytes != null && bytes.Length >= 2 && bytes[0] == 0x1F && bytes[1] == 0x8B;
    }

    /// <summary>
    /// Unpacks a gzip body; invalid gzip input throws to the caller.
    /// </summary>
    public static byte[] GZipDecompress(byte[] bytes)
    {
        byte[] buffer = new byte[4096];
        using (MemoryStream output = new MemoryStream())
        {
            using (MemoryStream input = new MemoryStream(bytes))
            using (GZipInputStream gZipStream = new GZipInputStream(input))
            {
                StreamUtils.Copy(gZipStream, output, buffer);
            }
            return output.ToArray();
        }
    }

    /// <summary>
    /// True when the text has a letter of the Arabic script (Persian is written in it), so that
    /// it is laid out right to left. Null, empty and Latin-only texts give false.
    /// </summary>
    public static bool IsTextPersian(string text)
    {
        if (string.IsNullOrEmpty(text))
            return false;
        foreach (char c in text)
        {
            bool arabicScript = (c >= '\u0600' && c <= '\u06FF') || (c >= '\u0750' && c <= '\u077F')
                || (c >= '\uFB50' && c <= '\uFDFF') || (c >= '\uFE70' && c <= '\uFEFF');
            if (arabicScript && char.IsLetter(c))
                return true;
        }
        return false;
    }
}
