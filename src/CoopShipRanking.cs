/*
 * Fills a list with the harbor coop ship's leaderboard and reloads it whenever the ship reports an
 * update while in the haveShipLoading state. SetData gives the list new data and waits for the
 * list's initialize-completed event before setting which scrollable items are visible. The handler
 * for that event removes itself after it runs once. OnDestroy unsubscribes from both events.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Thrift;

public class CoopShipRanking : NorletraObject
{
    public CoopShipRanking()
    {

    }
    public ListUI list;
    private void Start()
    {
        harbor.coopShip.Update += CoopShip_UpdateHandler;
    }

    private void CoopShip_UpdateHandler(Ship sender)
    {
        if (harbor.coopShip.state == Ship.State.haveShipLoading)
        {
            SetData();
        }
    }

    public void SetData()
    {
        // Each missing level of leaderboard data is logged separately, and the list is left
        // unchanged.
        if (harbor.coopShip.shipData == null)
        {
            Debug.LogError("Harbor's coop ship data is null");
            return;
        }
        if (harbor.coopShip.shipData.LeaderBoard == null)
        {
            Debug.LogError("Leader board in harbor's coop ship data is null");
            return;
        }
        if (harbor.coopShip.shipData.LeaderBoard.TopPlayers == null ||harbor.coopShip.shipData.LeaderBoard.NearPlayers == null)
        {
            Debug.LogError("One of ranking lists data is null");
            return;
        }

        list.Invalidate(false);
        // Concat puts top players first, then near players, and does not remove entries that
        // appear in both.
        var ranking = harbor.coopShip.shipData.LeaderBoard.TopPlayers.Concat(harbor.coopShip.shipData.LeaderBoard.NearPlayers);
        var data = new ArrayList();
        foreach (var rank in ranking)
        {
            // Entries named exactly "-" are left out.
            if (rank.Name != "-")
            {
                data.Add(new CoopShipRankingItemData(rank.Name, rank.Score));
            }
        }
        list.data = data;
        list.InitializeCompeleted += new ListEvent.InitializeCompeleted(List_InitializeCompeletedHandler);
    }

    private void List_InitializeCompeletedHandler(ListUI sender)
    {
        list.InitializeCompeleted -= new ListEvent.InitializeCompeleted(List_InitializeCompeletedHandler);
        list.SetVisibilityForScrollableItems(0);
    }

    /// <summary>
    /// Looked up again on every access, and null when the scene manager or its map elements are
    /// missing.
    /// </summary>
    protected Harbor harbor
    {
        get
        {
            if (_sceneManager != null && _sceneManager.mapElements != null)
            {
                return _sceneManager.mapElements.Get<Harbor>(MapElement.Type.harbor);
            }
            return null;
        }
    }

    private void OnDestroy()
    {
        if (harbor != null)
        {
            harbor.coopShip.Update -= CoopShip_UpdateHandler;
        }
        // Also removed here in case the list never finished initializing after the last SetData.
        list.InitializeCompeleted -= new ListEvent.InitializeCompeleted(List_InitializeCompeletedHandler);
    }
}
