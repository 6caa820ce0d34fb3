/*
 * Start-screen actions: begin a new game through the user manager or open the recovery panel;
 * either one hides this panel.
 */
using UnityEngine;

public class FirstPanelView : MonoBehaviour
{
    private UserManager _userManager;
    public GameObject RecoveryModePanel;
    
    private void Start()
    {
        // Cached in Start, so StartANewGame needs Start to have run first.
        _userManager = UserManager.instance;
    }
    
    public void StartANewGame()
    {
        _userManager.New();
        gameObject.SetActive(false);
    }
    
    public void RestoreGame()
    {
        RecoveryModePanel.SetActive(true);
        gameObject.SetActive(false);
    }
}
