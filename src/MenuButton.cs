using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The HUD's build button: opens the build menu screen, whose main view lists the categories of
/// MenuData.
/// </summary>
[RequireComponent(typeof(Button))]
public class MenuButton : NorletraObject
{
    void Start()
    {
        GetComponent<Button>().onClick.AddListener(Button_ClickListener);
    }

    void Button_ClickListener()
    {
        _navigator.Push(Navigator.ScreenType.menu);
    }
}
