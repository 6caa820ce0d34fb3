/*
 * Once the map has loaded, wires the ranking and profile buttons and fills the level, name and
 * rank from the player's loaded data, with numbers localized.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;

public class CityOwnerPanel : LoadingStateHandler
{
    [SerializeField] private Button rankingButton;
    [SerializeField] private Text levelText;
    [SerializeField] private TextLocalization playerName;
    [SerializeField] private Text rankText;
    [SerializeField] private Button viewProfileButton;
    
    /// <summary>
    /// Does all its work synchronously and returns an already-completed task.
    /// </summary>
    protected override Task OnMapLoaded()
    {
        rankingButton.onClick.AddListener(() =>
        {
            _navigator.Push(Navigator.ScreenType.allrankings);
        });

        viewProfileButton.onClick.AddListener(() =>
        {
            // The profile popup gets this player's own name and has overlayEnabled set to true.
            Dictionary<string, object> args = new Dictionary<string, object>()
            {
                { "overlayEnabled", true },
                { "playername", _player.loadedData.Name }
            };
            _popupManager.Add(PopupManager.PopupType.playerProfile, args);
        });
        
        // GetNumbers formats the numeric level for display; rank goes through the same call below.
        levelText.text = _localization.GetNumbers(_player.loadedData.Level);
        playerName.SetText(responseRequired: false, _player.loadedData.Name);
        rankText.text = _localization.GetNumbers(_player.loadedData.Rank);
        
        return Task.CompletedTask;
    }
}
