using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One reward button of an invited player's row: the gems of its phase, whether the invitee has
/// reached the phase and whether its reward was taken. A tap on a reward not yet taken raises
/// Collect; the row pays it.
/// </summary>
public class InviteeButtonRenderer : NorletraObject
{
    public Button button;
    public TextLocalization rewardText;
    public GameObject achievedMark;
    public GameObject collectedMark;

    public InviteePlayerButtonData _data;

    public event Action<InviteeButtonRenderer, InviteePlayerButtonData> Collect;

    void Awake()
    {
        button.onClick.AddListener(Button_OnClick);
    }

    public void SetData(InviteePlayerButtonData data)
    {
        _data = data;
        rewardText.SetText(false, _localization.GetNumbers(_data.rewardCount));
        achievedMark.SetActive(_data.achived && !_data.collected);
        collectedMark.SetActive(_data.collected);
    }

    private void Button_OnClick()
    {
        // A taken reward raises nothing: the row records the tapped phase as collected, which would
        // move its count back below phases already paid.
        if (_data == null || _data.collected)
        {
            return;
        }
        if (Collect != null)
        {
            Collect(this, _data);
        }
    }
}
