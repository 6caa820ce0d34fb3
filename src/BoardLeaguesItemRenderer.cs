/*
 * Shows one league row inside BoardLeaguesPopup: its number, localized name, a reach-points line
 * for leagues above 1, and the league icon. When the league is the player's current one, a
 * highlight icon blinks over it. The row tilts to follow the popup's scroll direction, subscribing
 * to ScrollChanged in SetData and unsubscribing in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoardLeaguesItemRenderer : BaseItemRenderer
{
    public TextLocalization descriptionText;
    public Image leagueIcon;
    public Image leagueIconHilighted;
    public TextLocalization leagueNameText;
    public TextLocalization leagueNumber;

    BoardLeaguesPopup boardLeaguesPopup;
    LeaguesData leagueData;

    int scrollDirection;

    public override void SetData(object data)
    {
        if (boardLeaguesPopup == null)
        {
            // The popup is found once, by searching up from the owning list, and then reused.
            boardLeaguesPopup = _owner.GetComponentInParent<BoardLeaguesPopup>();
        }

        leagueData = (LeaguesData)data;

        scrollDirection = boardLeaguesPopup.scrollDirection;
        Rotate(boardLeaguesPopup.scrollDirection);
        boardLeaguesPopup.ScrollChanged += BoardLeaguesPopup_ScrollChangedHandler;

        leagueNumber.SetText(true, "league", leagueData.index);
        leagueNameText.SetText(true, "league" + leagueData.index);

        // League 1 has no reach point, so its description stays hidden.
        descriptionText.gameObject.SetActive(leagueData.index > 1);

        if (leagueData.index > 1)
        {
            // The threshold is read from the league's awards map under "reachPoint".
            descriptionText.SetText(true, "league_reach_point", _localization.GetNumbers(leagueData.awards.AsMap["reachPoint"].AsInt));
        }

        SetLeagueIcon(leagueData.index);
    }

    void SetLeagueIcon(int index)
    {
        bool currentLeagueIndex = _player.currentLeague == leagueData.index;

        leagueIcon.sprite = ResourceManager.GetSprite("league-" + index, ResourceManager.AtlasName.gui);

        // Stopping the tweens on this object first keeps a reused row from blinking after it is
        // given a league that is not the player's.
        iTween.Stop(gameObject); //Stop if there is a hilighted potion blinking already.
        leagueIconHilighted.gameObject.SetActive(currentLeagueIndex);

        if (currentLeagueIndex)
        {
            leagueIconHilighted.sprite = ResourceManager.GetSprite("league-" + index + "-selected", ResourceManager.AtlasName.gui);

            // The alpha runs from 1 to 0 over one second and back again without end. Each frame
            // the callback below writes the value into the highlight's alpha.
            iTween.ValueTo(gameObject, iTween.Hash("from", 1, "to", 0,
                "time", 1,
                "looptype", iTween.LoopType.pingPong,
                "onupdate", "LeagueIconHilighted_ValueToUpdateCallback",
                "onupdatetarget", gameObject));
        }
    }

    void BoardLeaguesPopup_ScrollChangedHandler(ScrollRect sender, ScrollEvent.ScrollArgs args)
    {
        // When the direction has not changed, the rotation is left as it is.
        if (scrollDirection == args.direction)
        {
            return;
        }

        scrollDirection = args.direction;
        Rotate(scrollDirection);
    }

    void LeagueIconHilighted_ValueToUpdateCallback(float value)
    {
        Color newColor = leagueIconHilighted.color;
        newColor.a = value;

        leagueIconHilighted.color = newColor;
    }

    void Rotate(float scrollDelta)
    {
        // The tilt is the direction times 10 degrees around z. For example, -1 gives -10 degrees
        // and 0 leaves the row upright.
        _transform.rotation = Quaternion.Euler(0, 0, scrollDelta * 10);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        // boardLeaguesPopup is null if SetData never ran, so there is nothing to unsubscribe.
        if (boardLeaguesPopup != null)
        {
            boardLeaguesPopup.ScrollChanged -= BoardLeaguesPopup_ScrollChangedHandler;
        }
    }
}
