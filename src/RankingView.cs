using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Thrift;
using Thrift.Protocol;
using Thrift.Transport;

/// <summary>
/// One board of the rankings screen: asks the server for it ("ranking/board", form: board, length,
/// nears; reply: a RankingData) and lists its rows. The top rows come first; when the player is not
/// among them, only minLength top rows are kept, then a gap row and the rows around the player.
/// </summary>
public class RankingView : NorletraObject
{
    private const string BoardPath = "ranking/board";

    private ListUI _list;
    private RankingTab _tab;

    /// <summary>
    /// Raised with the fresh rows when a board shown again comes back with as many rows as it
    /// had, so that each row renderer updates in place.
    /// </summary>
    public event Events.DataUpdateHandler Update;

    /// <summary>
    /// The list of rows: on this object or below it, where the rows find this view.
    /// </summary>
    private ListUI list
    {
        get
        {
            if (_list == null)
                _list = GetComponentInChildren<ListUI>(true);
            return _list;
        }
    }

    /// <summary>
    /// Shows the tab's board, asking the server for it again.
    /// </summary>
    public void SetData(RankingTab tab)
    {
        if (_tab != tab)
            list.data = new ArrayList();
        _tab = tab;

        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("board", tab.board);
        parameters.Add("length", tab.length.ToString());
        parameters.Add("nears", tab.nears.ToString());
        SendRequestWrapper.Send(_appController.baseURL + BoardPath, Toolbox.ConvertDicToKeyValueStringWithEscape(parameters),
            result => BoardReceived(tab, result), Request.RequestType.POST);
    }

    private void BoardReceived(RankingTab tab, NetworkResult result)
    {
        // A reply for a board no longer shown, or for a view already gone, is dropped. A failed
        // request leaves the list as it is: empty for a board shown for the first time.
        if (this == null || tab != _tab || result.response != HttpStatusCode.OK)
            return;

        RankingData board = new RankingData();
        board.Read(new TCompactProtocol(new TMemoryBuffer(result.data)));
        ArrayList rows = new ArrayList(Rows(board).Select(x => new PlayerRankingItemData(x, tab.type)).ToList());

        if (list.data != null && list.data.Count == rows.Count && rows.Count > 0)
        {
            if (Update != null)
                Update(this, new Events.RankingsEventArgs(rows));
        }
        else
        {
            list.data = rows;
        }
    }

    private List<PlayerRecord> Rows(RankingData board)
    {
        List<PlayerRecord> top = board.TopPlayers ?? new List<PlayerRecord>();
        List<PlayerRecord> nears = board.NearPlayers ?? new List<PlayerRecord>();
        if (nears.All(x => top.Any(y => y.Id == x.Id)))
            return top;

        List<PlayerRecord> rows = top.Take(_tab.minLength).ToList();
        List<PlayerRecord> below = nears.Where(x => !rows.Any(y => y.Id == x.Id)).ToList();
        if (rows.Count > 0 && below.Count > 0 && below[0].Rank > rows[rows.Count - 1].Rank + 1)
            rows.Add(new PlayerRecord(0, string.Empty));
        rows.AddRange(below);
        return rows;
    }
}
