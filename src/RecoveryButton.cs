/*
 * On click, opens the userPass popup in its userPass state and passes the recovery_enter_userpass
 * message.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RecoveryButton : NorletraObject
{
  public Button _button;

  private void Start()
  {
    _button.onClick.AddListener((() =>
    {
      Dictionary<string, object> Args = new Dictionary<string, object>()
      {
        {"message", "recovery_enter_userpass"},
        {"state", UserPassPopup.States.userPass.ToString()}
      };
      _popupManager.Add(PopupManager.PopupType.userPass, Args);
    }));
  }
}
