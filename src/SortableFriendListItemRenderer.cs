using System.Collections.Generic;
using System.Linq;
using Thrift;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A row of the friend list, which the player sorts by a measure: the friend's place in the list,
/// the values of each measure, a badge for the friends who gave most recently and for those with
/// most orders, and a button that removes the friend.
/// </summary>
public class SortableFriendListItemRenderer : FriendListItemRenderer
{
    /// <summary>
    /// How many of the latest givers get the giver badge (the club's giversDisplayOpportunity).
    /// </summary>
    public static int GIVERS_OPPORTUNITY;

    /// <summary>
    /// How many of the friends with most orders get the helper badge (helpersDisplayOpportunity).
    /// </summary>
    public static int HELPERS_OPPORTUNITY;

    public TextLocalization placeText;
    public TextLocalization scoreText;
    public TextLocalization leaguePointsText;
    public TextLocalization orderCountText;
    public GameObject giverBadge;
    public GameObject helperBadge;
    public Button removeButton;

    void Awake()
    {
        removeButton.onClick.AddListener(RemoveButton_OnClick);
    }

    public override void SetData(object data)
    {
        base.SetData(data);
        placeText.SetText(false, _localization.GetNumbers(index + 1));
        scoreText.SetText(false, _localization.GetIntegralNumber(_data.Score));
        leaguePointsText.SetText(false, _localization.GetNumbers(_data.LeaguePoints));
        orderCountText.SetText(false, _localization.GetNumbers(_data.OrderCount));

        List<PlayerRecord> friends = club != null && club.friends != null ? club.friends : new List<PlayerRecord>();
        giverBadge.SetActive(_data.LastGiftReceivedAt > 0
            && friends.Where(x => x.LastGiftReceivedAt > 0).OrderBy(x => -x.LastGiftReceivedAt).Take(GIVERS_OPPORTUNITY).Contains(_data));
        helperBadge.SetActive(_data.OrderCount > 0
            && friends.Where(x => x.OrderCount > 0).OrderBy(x => -x.OrderCount).Take(HELPERS_OPPORTUNITY).Contains(_data));
    }

    /// <summary>
    /// The friend list asks for confirmation, then removes the friend.
    /// </summary>
    private void RemoveButton_OnClick()
    {
        GetComponentInParent<AllFriendListView>().OnClickEventCalled(new ListEvent.ListCustomEventArgs(index, _data, _data));
    }

    private Club club
    {
        get
        {
            return _sceneManager.mapElements.Get<Club>(MapElement.Type.club);
        }
    }
}
