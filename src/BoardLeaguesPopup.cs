/*
 * Builds the leagues list once from the script engine's "@leagueList" map and scrolls to the
 * player's league after opening. While a drag is active, it turns scroll-rect value changes into
 * ScrollChanged events carrying a delta and a direction.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class BoardLeaguesPopup : BasePopup
{
    public ListUI leaguesList;
    public ScrollRect scrollRect;
    public int scrollDirection;
    bool listCreated;
    bool isScrollDetecting;
    float scrollDeltaX;

    float reservedScrollX;

    public event ScrollEvent.ScrollMovementEventHandler ScrollChanged;

    public override void Open(object data = null)
    {
        base.Open(data);
        CreateList();
    }

    protected override void OnAddTransitionCompleted()
    {
        // The row index is the league minus one: league 3 is row 2, which holds LeaguesData(3,
        // ...).
        leaguesList.scrollTo(_player.currentLeague - 1, 0.5f);
    }

    void CreateList()
    {
        if (listCreated)
            return;

        ArrayList data = new ArrayList();
        List<Variant> leagues = _scriptEngine.GetVariable("@leagueList", new ExecutionContext("league")).AsMap.Values.ToList();
        // Starting at 1 skips the map's first value, so list row i-1 holds league i.
        for (int i = 1; i < leagues.Count; i++)
        {
            data.Add(new LeaguesData(i, leagues[i]));
        }

        leaguesList.Invalidate(false);
        leaguesList.data = data;

        listCreated = true;
    }

    public void ScrollRect_onValueChangedHandler(Vector2 scrollbarPos)
    {
        if (!isScrollDetecting)
            return;

        // The delta is measured against the last position seen during a drag; a zero delta leaves
        // scrollDirection as it was.
        scrollDeltaX = scrollbarPos.x - reservedScrollX;

        if (scrollDeltaX > 0)//right
        {
            scrollDirection = 1;
        }
        else if (scrollDeltaX < 0)//left
        {
            scrollDirection = -1;
        }

        if (ScrollChanged != null)
        {
            ScrollChanged(scrollRect, new ScrollEvent.ScrollArgs(scrollDeltaX, reservedScrollX, scrollbarPos.x, scrollDirection));
        }

        reservedScrollX = scrollbarPos.x;
    }

    public void ScrollRect_BeginDragHandler()
    {
        isScrollDetecting = true;
    }

    public void ScrollRect_EndDragHandler()
    {
        isScrollDetecting = false;
        scrollDirection = 0;
        if (ScrollChanged != null)
        {
            // The end event reports a zero delta at the last stored position, with direction 0.
            ScrollChanged(scrollRect, new ScrollEvent.ScrollArgs(0, reservedScrollX, reservedScrollX, scrollDirection));
        }
    }
}
