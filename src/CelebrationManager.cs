/*
 * Shows a one-time-style celebration popup when a mine or trade center at level 1 is opened. The
 * network handler, on an "OnOpen" event, fills the shared bundle with title and message keys and a
 * mentor, then schedules OpenCelebrationPopup after delayTime seconds. A second qualifying event
 * before that delay ends replaces the bundle, so both pending calls show the later one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class CelebrationManager : NorletraObject 
{
    /// <summary>
    /// Written by the handler and read only when the delayed call fires; it is never cleared.
    /// </summary>
    Dictionary<string, object> bundle;
    float delayTime = 1f;


    private void Awake() {
        _networkManager.EventAdded += NetworkManager_EventAddedHandler;
    }

    private void NetworkManager_EventAddedHandler(NetworkManager sender, NetEvent.NetworkEventAddedArgs args) {
        if (args.nevent.Type != "OnOpen") return;

        switch (args.nevent.Parameters["building"]) {
            case "mine":
                if (mine != null && mine.level == 1) {
                    bundle = new Dictionary<string, object>() {
                        {"title", "mine_celebration_title"},
                        {"message", "mine_celebration_message"},
                        {"mentor", "miner"}
                    };

                    // Invoke finds the method by its name string, so renaming OpenCelebrationPopup
                    // breaks this without a compile error.
                    Invoke("OpenCelebrationPopup", delayTime);
                }
                break;

            case "tradeCenter":
                if (tradeCenter != null && tradeCenter.level == 1) {
                    bundle = new Dictionary<string, object>() {
                        {"title", "tradecenter_celebration_title"},
                        {"message", "tradecenter_celebration_message"},
                        {"mentor", "dealer"}
                    };

                    Invoke("OpenCelebrationPopup", delayTime);
                }
                break;
        }
    }

    private void OpenCelebrationPopup() {
        _popupManager.Add(PopupManager.PopupType.simpleMentor, bundle);
    }

    /// <summary>
    /// Looked up in the scene's map elements on each access rather than cached.
    /// </summary>
    private Factory2 mine {
        get { return _sceneManager.mapElements.Get<Factory2>(MapElement.Type.mine); }
    }

    private TradeCenter tradeCenter {
        get { return _sceneManager.mapElements.Get<TradeCenter>(MapElement.Type.tradeCenter); }
    }
}
