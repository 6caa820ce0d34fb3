/*
 * Shows another tribe's profile and lets the player ask to join it. SetData deserializes the tribe
 * from Thrift compact-protocol bytes and then runs the base profile setup. Awake wires the join
 * and back buttons and reads the tribe unlock level from the script engine. The join handler
 * checks the player's level, whether they already have a tribe and the tribe's member count, then
 * posts a join request. The back button raises a static event.
 */
using System;
using System.Collections.Generic;
using Thrift;
using Thrift.Protocol;
using Thrift.Transport;
using UnityEngine;
using UnityEngine.UI;

public class OtherTribeProfileView : TribeProfileView
{
    public Button joinButton;
    public Button backButton;
    
    private int tribeUnlockLevel = 10;

    private static event BackButtonClicked onBackButtonClicked;

    public static event BackButtonClicked OnBackButtonClicked
    {
        // Adds a handler only if that same delegate is not already in the invocation list, so
        // repeated subscriptions do not make it fire twice per click.
        add
        {
            if (onBackButtonClicked == null ||
                Array.IndexOf(onBackButtonClicked.GetInvocationList(), value) == -1)
            {
                onBackButtonClicked += value;
            }
        }
        remove
        {
            onBackButtonClicked -= value;
        }
    }

    public delegate void BackButtonClicked();

    public override void Awake()
    {
        base.Awake();

        joinButton.onClick.AddListener(TribeJoinListener);
        backButton.onClick.AddListener(BackButtonListener);

        tribeUnlockLevel = _scriptEngine.GetVariable("@unlockLevel", new ExecutionContext("tribe")).AsInt;
    }

    private void BackButtonListener()
    {
        if (onBackButtonClicked != null)
        {
            onBackButtonClicked();
        }
    }

    /// <summary>
    /// Expects data to be a Thrift-serialized TribeData byte array; tribeData is filled before the
    /// base setup runs.
    /// </summary>
    public override void SetData(object data = null)
    {
        var memoryBuffer = new TMemoryBuffer((byte[]) data);
        tribeData = new TribeData();
        tribeData.Read(new TCompactProtocol(memoryBuffer));

        base.SetData();
    }

    protected override int SetTribeMembersRelationType()
    {
        return 9;
    }
    
    /// <summary>
    /// Each of the three checks shows an alert and stops; a request is sent only when all pass.
    /// </summary>
    private void TribeJoinListener()

    {
        Dictionary<string, string> data = new Dictionary<string, string>();

        if (_player.level < tribeUnlockLevel)
        {
            LogManager.instance.Alert("tribe_not_available", LogManager.Type.info, GUIUtils.GetColor(GUIUtils.Colors.availabledWhite), LogManager.AlertPosition.top, tribeUnlockLevel);

            return;
        }
        
        if (_player.hasTribe())
        {
            LogManager.instance.Alert("should_leave_tribe_first_message", LogManager.Type.info, GUIUtils.GetColor(GUIUtils.Colors.unavailbledOrange), LogManager.AlertPosition.top, tribeData.Name);

            return;
        }
        
        // Blocks joining when the member count equals the maximum that Tribe.MaxMemberCount gives
        // for the tribe's level.
        if (tribeData.MemberCount == Tribe.MaxMemberCount(tribeData.Level))
        {
            LogManager.instance.Alert("tribe_limit_reached", LogManager.Type.info, GUIUtils.GetColor(GUIUtils.Colors.unavailbledOrange), LogManager.AlertPosition.top);

            return;
        }

        data.Add("tribeId", tribeData.Id.ToString());

        // Posts tribeId as form parameters with no callback; the confirmation alert below runs
        // right after the call, without waiting for a response.
        SendRequestWrapper.Send(AppController.instance.baseURL + "tribe/joinrequest", Toolbox.ConvertDicToKeyValueString(data), null, Request.RequestType.POST, Request.ContentType.PARAMETERS, true);

        LogManager.instance.Alert("requestTribeMembership_is_sent_message", LogManager.Type.info, GUIUtils.GetColor(GUIUtils.Colors.availabledWhite), LogManager.AlertPosition.top, tribeData.Name);
    }
}
