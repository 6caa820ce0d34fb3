/*
 * Extends a friend-list row for tribe members. After the base sets the shared fields, it shows the
 * donation count, the creator or elder badge, and a selectedColor background on the current
 * player's row.
 */
using UnityEngine;
using UnityEngine.UI;

public class TribeMemberListItemRenderer : FriendListItemRenderer
{
    public GameObject creatorImage;
    public GameObject elderImage;

    public TextLocalization coopPoint;
    public TextLocalization donationPoint;
    public Image background;
    public Color selectedColor;

    private Color normalColor = Color.white;

    public override void SetData(object data)
    {
        base.SetData(data);
        donationPoint.SetText(false, _data.DonationCount.ToString());
        // TribeRole is an int compared against Tribe.Role values, so a member who is neither
        // creator nor elder shows no badge.
        SetRoleImageIcon(_data.TribeRole);
        SetProperColor(_data.Name);
    }

    private void SetProperColor(string name)
    {
        if (IsCurrentPlayer(name))
        {
            background.color = selectedColor;
        }
        else
        {
            // The colour is reset because rows can be reused for other members.
            background.color = normalColor;            
        }
    }
    
    private void SetRoleImageIcon(int role)
    {
        creatorImage.SetActive(role == (int)Tribe.Role.creator);
        elderImage.SetActive(role == (int)Tribe.Role.elder);
    }
}
