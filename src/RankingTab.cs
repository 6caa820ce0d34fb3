using System.Collections.Generic;

/// <summary>
/// One board of the rankings screen, as an entry of the script's league.@ranks describes it: which
/// board the server is asked for, which of the screen's ranking views shows it, how many rows, and
/// its tab's icon.
/// </summary>
public class RankingTab
{
    /// <summary>
    /// The boards. A value is also the place of its tab among the screen's tab buttons, which
    /// list the script's boards in order (xp, league, like) and then the tribe board.
    /// </summary>
    public enum Types
    {
        xp,
        league,
        like,
        tribe,
        ship,
        narliga_free,
        narliga_paid,
        none
    }

    public Types type = Types.none;

    /// <summary>
    /// Which of the screen's ranking views shows this board.
    /// </summary>
    public int index;

    /// <summary>
    /// The top rows kept above the player's own rows when the player is not among the top ones.
    /// </summary>
    public int minLength;

    /// <summary>
    /// The top rows asked for.
    /// </summary>
    public int length;

    /// <summary>
    /// The rows asked for on each side of the player's own.
    /// </summary>
    public int nears;

    /// <summary>
    /// The board's name on the server, and the key of its tab title ("rankings_" + board).
    /// </summary>
    public string board = string.Empty;

    public string icon = string.Empty;

    protected RankingTab()
    {
    }

    /// <summary>
    /// From a map such as [type: "xp", index: 1, minLength: 3, length: 20, nears: 2, board: "xp",
    /// icon: "xp-ranking-icon"].
    /// </summary>
    public RankingTab(Variant tab)
    {
        Dictionary<string, Variant> map = tab.AsMap;
        Types parsed;
        if (map.ContainsKey("type") && System.Enum.TryParse(map["type"].AsString, out parsed))
            type = parsed;
        index = map.ContainsKey("index") ? map["index"].AsInt : 0;
        minLength = map.ContainsKey("minLength") ? map["minLength"].AsInt : 0;
        length = map.ContainsKey("length") ? map["length"].AsInt : 0;
        nears = map.ContainsKey("nears") ? map["nears"].AsInt : 0;
        board = map.ContainsKey("board") ? map["board"].AsString : string.Empty;
        icon = map.ContainsKey("icon") ? map["icon"].AsString : string.Empty;
    }
}
