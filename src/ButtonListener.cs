/*
 * Turns a click on the attached button into one action picked in the inspector: push a screen,
 * else add a popup, else queue a toast. The first field not set to none wins, and the others are
 * ignored.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ButtonListener : NorletraObject
{
    public Navigator.ScreenType screenType;
    public PopupManager.PopupType popupType;
    public ToastManager.Type toastType;
    Button button;

    void Start()
    {
        button = GetComponent<Button>();
        button.onClick.AddListener(Button_ClickListener);
    }

    void Button_ClickListener()
    {
        if (screenType != Navigator.ScreenType.none)
            _navigator.Push(screenType);
        else if (popupType != PopupManager.PopupType.none)
            _popupManager.Add(popupType);
        else if (toastType != ToastManager.Type.none)
            ToastManager.instance.AddToQueue(new ToastQueueData(toastType, null, null));
    }
}
