/*
 * Tribe chat tab that also manages the player's donation request button. The button state comes
 * from the player's last donation request, its remaining delay and whether it was collected.
 * ActivateProperButton hides every control and shows the right ones, starting a countdown while
 * delay remains. When the countdown ends, the state is evaluated again. SetData reads the delay
 * from the script engine, refreshes the buttons and opens the chat box. Closing happens on
 * disable, and the static collect event is unsubscribed on destroy.
 */
using System.Collections.Generic;
using Thrift;
using Thrift.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TribeChatView : TribeBaseView
{
    private enum RequestButtonStates
    {
        NoRequest,
        GoToRequest,
        Waiting
    }
    
    [SerializeField] private TextLocalization tribeName;
    [SerializeField] private GameObject waitObject;

    public TribeChatBox chatBox;
    public Button donationRequestButton;
    public Button goToDonationRequest;
    public TextLocalization requestTime;

    private RequestButtonStates requestButtonState;

    public DonationRequest LastDonationRequestOfCurrentPlayer
    {
        get { return DonationRequestManager.lastDoantionRequestOfCurrentPlayer; }
    }
    
    private int requestDelayTime;
    
    private RequestButtonStates RequestButtonState
    {
        // NoRequest when there is no request, or when the delay is over and the request is
        // collected or its value is at most 0. Waiting when delay remains and it is collected.
        // Otherwise GoToRequest, for example delay remaining and not collected.
        get
        {
            //NO REQUEST
            if (LastDonationRequestOfCurrentPlayer == null || (GetDonationRequestRemainingTime() <= 0 &&
                                                               (LastDonationRequestOfCurrentPlayer.IsCollected ||
                                                                LastDonationRequestOfCurrentPlayer.CurrentValue <= 0)))
            {
                return RequestButtonStates.NoRequest;
            }

            //Waiting
            if (GetDonationRequestRemainingTime() > 0 && LastDonationRequestOfCurrentPlayer.IsCollected)
            {
                return RequestButtonStates.Waiting;
            }

            //GO TO REQUEST
            return RequestButtonStates.GoToRequest;
        }
    }

    void Start()
    {
        donationRequestButton.onClick.AddListener(OpenDonateRequestPopup);
        goToDonationRequest.onClick.AddListener(GoToDonationButtonRequestListener);
        
        DonationRequestManager.OnDonationRequestCollect += RequestManager_OnDonationRequestCollect;
    }

    private void  RequestManager_OnDonationRequestCollect()
    {
        ActivateProperButton();
    }

    private void SetTextOfRequestTime()
    {
        requestTime.SetText(true, GetProperRequestText(),
            Toolbox.ConvertToTimeFormat(GetDonationRequestRemainingTime()));
    }

    private string GetProperRequestText()
    {
        // A remaining time of zero or less, including negative values, counts as finished.
        if (GetDonationRequestRemainingTime() <= 0)
        {
            return "request_time_finished";
        }

        return "remained_time";
    }
    
    private int GetDonationRequestRemainingTime()
    {
        if (LastDonationRequestOfCurrentPlayer == null)
        {
            return 0;
        }
        // Seconds left until a new request is allowed, e.g. created at 1000 with a 3600 delay and
        // the time now 2000 gives 2600.
        return LastDonationRequestOfCurrentPlayer.CreatedAt + requestDelayTime - TimeManagerCore.UtcNowTimestamp;
    }

    private void GoToDonationButtonRequestListener()
    {
        chatBox.GoToDonationRequest();
    }

    private void ActivateProperButton()
    {
        // Stops any running countdown first, so a restart in the cases below never runs alongside
        // an old one.
        StopCountdown();

        donationRequestButton.gameObject.SetActive(false);
        goToDonationRequest.gameObject.SetActive(false);
        requestTime.gameObject.SetActive(false);

        switch (RequestButtonState)
        {
            case RequestButtonStates.NoRequest:
                donationRequestButton.gameObject.SetActive(true);
                donationRequestButton.interactable = true;
                break;
            case RequestButtonStates.GoToRequest:

                // If the request is not found in the loaded chat list, the request button is shown
                // instead of the jump button.
                if (chatBox.ChatListContainsADonationRequest() == false)
                {
                    donationRequestButton.gameObject.SetActive(true);
                    donationRequestButton.interactable = true;
                }
                else
                {
                    goToDonationRequest.gameObject.SetActive(true);
                }
                
                requestTime.gameObject.SetActive(true);
                // The countdown starts only when time remains; otherwise the text shows the
                // finished message.
                if (GetDonationRequestRemainingTime() > 0)
                {
                    StartCountdown();
                }
                SetTextOfRequestTime();
                break;
            case RequestButtonStates.Waiting:
                donationRequestButton.gameObject.SetActive(true);
                donationRequestButton.interactable = false;
                requestTime.gameObject.SetActive(true);
                if (GetDonationRequestRemainingTime() > 0)
                {
                    StartCountdown();
                }
                SetTextOfRequestTime();
                break;
        }
    }

    private void OpenDonateRequestPopup()
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>
        {
            {"overlayEnabled", true}
        };

        // Each new popup instance gets its own accept subscription.
        DonateRequestPopup donateRequestPopup =
            (DonateRequestPopup) _popupManager.Add(PopupManager.PopupType.donateRequest, parameters);
        donateRequestPopup.OnAccept += DonateRequestPopup_AcceptHandler;
    }

    private void DonateRequestPopup_AcceptHandler(BaseConfirmPopup sender, BaseConfirmPopup.BasePopupArgs args)
    {
        // Null data is ignored; any other value is treated as the chosen Requirement.
        if (args.data != null)
        {
            SendDonationRequst((Requirement) args.data);
        }
    }

    private void StartCountdown()
    {
        if (LastDonationRequestOfCurrentPlayer != null)
        {
            StartCountdown(GetDonationRequestRemainingTime(), CountdownWaitingCallback);
        }
    }

    private void CountdownWaitingCallback(int remainingTime, int elapsed, int totalTime)
    {
        // At zero the state is evaluated again, which can move to NoRequest or keep showing the
        // finished text. Otherwise only the text is refreshed, using the live remaining time
        // rather than the callback's value.
        if (remainingTime <= 0)
        {
            StopCountdown();
            ActivateProperButton();
        }
        else
        {
            SetTextOfRequestTime();
        }
    }

    /// <summary>
    /// The button refresh waits until the manager has finished sending the request.
    /// </summary>
    private async void SendDonationRequst(Requirement requested)
    {
        await DonationRequestManager.SendDonationRequst(requested);
        ActivateProperButton();
    }

    public override void SetData(object data = null)
    {
        // Reads the player's own tribe name, so the player must already belong to a tribe.
        tribeName.SetText(true, "chat_tribe_header", _player.tribe.tribeData.Name);
        // The wait indicator stays visible while the delay is read and the buttons are evaluated,
        // then it is hidden.
        waitObject.SetActive(true);
        requestDelayTime = _scriptEngine.GetVariable("@requestDelayTime", new ExecutionContext("tribe")).AsInt;
        ActivateProperButton();
        waitObject.SetActive(false);
        chatBox.gameObject.SetActive(true);
        chatBox.Open();
    }

    void OnDisable()
    {
        chatBox.Close();
    }
    
    void OnDestroy()
    {
        // Pairs with the subscription in Start, since the static event would otherwise keep a
        // reference to this destroyed view.
        DonationRequestManager.OnDonationRequestCollect -= RequestManager_OnDonationRequestCollect;
    }
}
