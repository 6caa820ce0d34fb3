using System;
using System.Collections.Generic;
using Thrift;
using Thrift.Protocol;
using Thrift.Transport;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The button list a tap on a player's (or a ranked tribe's) row opens, and what its buttons do:
/// view the profile, visit the city, add or remove the friend, manage a member of the player's
/// tribe, or view and ask to join a tribe. The buttons follow the record's RelationType and what
/// the player is to that player now. Subclasses say where the row's record comes from.
/// </summary>
public class FriendItemButtonListTooltipTrigger : ButtonListTooltipTrigger
{
    /// <summary>
    /// Raised with what a button brought to show in a tribe view: the other tribe's profile
    /// (TribeData, compact-encoded) for tribeProfileView.
    /// </summary>
    public static event Action<TribeBaseView.Type, object> OnToolTipSelectResult;

    protected BaseItemRenderer itemRenderer;
    protected PlayerRecord playerRecord;

    /// <summary>
    /// Reads the row's record into playerRecord; the row here is a friend list row.
    /// </summary>
    protected virtual void GetPlayerRecord()
    {
        itemRenderer = GetComponent<FriendListItemRenderer>();
        if (itemRenderer == null || (itemRenderer as FriendListItemRenderer).GetData() == null)
        {
            Debug.LogError("Could not get friend's player data.");
            return;
        }
        playerRecord = (itemRenderer as FriendListItemRenderer).GetData();
    }

    // The buttons are worked out when the row is touched, as the row may show another record by
    // then than when it was enabled.
    public override void OnPointerDown(PointerEventData eventData)
    {
        PrepareButtons();
        base.OnPointerDown(eventData);
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        PrepareButtons();
        base.OnPointerUp(eventData);
    }

    private void PrepareButtons()
    {
        GetPlayerRecord();
        buttonTypes = GetButtonTypes();
        SetData();
    }

    private List<ListButtonData.Type> GetButtonTypes()
    {
        List<ListButtonData.Type> types = new List<ListButtonData.Type>();
        if (playerRecord == null || playerRecord.RelationType == (int)TribeMember.RELATION_TYPE.NONE)
        {
            return types;
        }
        if (playerRecord.RelationType == (int)TribeMember.RELATION_TYPE.TRIBE)
        {
            types.Add(ListButtonData.Type.tribeProfileView);
            if (!_player.hasTribe())
            {
                types.Add(ListButtonData.Type.requestTribeMembership);
            }
            return types;
        }
        types.Add(ListButtonData.Type.playerProfileView);
        if (playerRecord.Id == _player.id)
        {
            return types;
        }
        types.Add(ListButtonData.Type.visitMap);
        types.Add(IsFriend() ? ListButtonData.Type.removeFriend : ListButtonData.Type.addFriend);

        PlayerRecord member = TribeMemberRecord(playerRecord.Id);
        PlayerRecord me = TribeMemberRecord((int)_player.id);
        if (member != null && me != null && RoleRank(me.TribeRole) > RoleRank(member.TribeRole))
        {
            types.Add(ListButtonData.Type.kickFromTribe);
            if (me.TribeRole == (int)Tribe.Role.King)
            {
                types.Add(member.TribeRole == (int)Tribe.Role.Viceroy ? ListButtonData.Type.tribeMemberDemote : ListButtonData.Type.tribeMemberPromote);
            }
        }
        return types;
    }

    protected override void ButtonList_OnItemClicked(ListUI sender, ListEvent.ListChangeEventArgs args)
    {
        base.ButtonList_OnItemClicked(sender, args);
        PlayerRecord record = playerRecord;
        _tooltipManager.HideToolTip();
        switch (((ListButtonData)sender.data[args.selectedIndex]).type)
        {
            case ListButtonData.Type.playerProfileView:
                _popupManager.Add(PopupManager.PopupType.playerProfile, new Dictionary<string, object>
                {
                    { "overlayEnabled", true },
                    { "playername", record.Name }
                });
                break;
            case ListButtonData.Type.visitMap:
                _gameManager.VisitMap(record.Name, true);
                break;
            case ListButtonData.Type.addFriend:
                SendFriendRequest("relation/addFriend", record, AddFriend_CallBack);
                break;
            case ListButtonData.Type.removeFriend:
                SendFriendRequest("relation/removeFriend", record, RemoveFriend_CallBack);
                break;
            case ListButtonData.Type.kickFromTribe:
                SendTribeMemberRequest("tribe/kick", record);
                break;
            case ListButtonData.Type.tribeMemberPromote:
                SendTribeMemberRequest("tribe/promote", record);
                break;
            case ListButtonData.Type.tribeMemberDemote:
                SendTribeMemberRequest("tribe/demote", record);
                break;
            case ListButtonData.Type.tribeProfileView:
                SendTribeRequest("tribe/profileById", record, TribeProfile_CallBack);
                break;
            case ListButtonData.Type.requestTribeMembership:
                SendTribeRequest("tribe/joinrequest", record, null);
                LogManager.instance.Alert("requestTribeMembership_is_sent_message", LogManager.Type.info,
                    GUIUtils.GetColor(GUIUtils.Colors.availabledWhite), LogManager.AlertPosition.top, record.Name);
                break;
        }
    }

    /// <summary>
    /// Form friendPlayerId; 200 when done.
    /// </summary>
    private void SendFriendRequest(string path, PlayerRecord record, Action<PlayerRecord, NetworkResult> callback)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("friendPlayerId", record.Id.ToString());
        SendRequestWrapper.Send(_appController.baseURL + path, Toolbox.ConvertDicToKeyValueString(parameters),
            result => callback(record, result), Request.RequestType.POST, Request.ContentType.PARAMETERS);
    }

    private void AddFriend_CallBack(PlayerRecord record, NetworkResult result)
    {
        if ((int)result.response == 200 && club != null && club.friends != null && !IsFriend(record))
        {
            club.friends.Add(record);
        }
    }

    private void RemoveFriend_CallBack(PlayerRecord record, NetworkResult result)
    {
        if ((int)result.response == 200 && club != null && club.friends != null)
        {
            club.friends.RemoveAll(x => x.Id == record.Id);
        }
    }

    /// <summary>
    /// Form playerId; 200 with the tribe's TribeData as it is now, which the player's tribe takes.
    /// </summary>
    private void SendTribeMemberRequest(string path, PlayerRecord record)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("playerId", record.Id.ToString());
        SendRequestWrapper.Send(_appController.baseURL + path, Toolbox.ConvertDicToKeyValueString(parameters),
            TribeMember_CallBack, Request.RequestType.POST, Request.ContentType.PARAMETERS);
    }

    private void TribeMember_CallBack(NetworkResult result)
    {
        if ((int)result.response != 200)
        {
            return;
        }
        TribeData data = new TribeData();
        data.Read(new TCompactProtocol(new TMemoryBuffer(result.data)));
        _player.tribe.tribeData = data;
        _player.tribe.FireDataChanged();
    }

    /// <summary>
    /// Form tribeId: a tribe row's record carries the tribe's id and name.
    /// </summary>
    private void SendTribeRequest(string path, PlayerRecord tribeRecord, Request.CallbackHandler callback)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("tribeId", tribeRecord.Id.ToString());
        SendRequestWrapper.Send(_appController.baseURL + path, Toolbox.ConvertDicToKeyValueStringWithEscape(parameters),
            callback, Request.RequestType.POST, Request.ContentType.PARAMETERS);
    }

    private void TribeProfile_CallBack(NetworkResult result)
    {
        if ((int)result.response == 200 && OnToolTipSelectResult != null)
        {
            OnToolTipSelectResult(TribeBaseView.Type.tribeProfileView, result.data);
        }
    }

    private bool IsFriend()
    {
        return IsFriend(playerRecord);
    }

    private bool IsFriend(PlayerRecord record)
    {
        return club != null && club.friends != null && club.friends.Exists(x => x.Id == record.Id);
    }

    /// <summary>
    /// The record of a member of the player's tribe, or null.
    /// </summary>
    private PlayerRecord TribeMemberRecord(int id)
    {
        if (!_player.hasTribe() || _player.tribe.tribeData.Members == null)
        {
            return null;
        }
        return _player.tribe.tribeData.Members.Find(x => x.Id == id);
    }

    private static int RoleRank(int role)
    {
        if (role == (int)Tribe.Role.King)
        {
            return 2;
        }
        return role == (int)Tribe.Role.Viceroy ? 1 : 0;
    }

    private Club club
    {
        get
        {
            return _sceneManager.mapElements.Get<Club>(MapElement.Type.club);
        }
    }
}
