/*
 * Turns off Button components across the scene and remembers which ones it turned off, so
 * EnableDisabledButtons can turn exactly those back on. Each disabling call first re-enables what
 * earlier calls turned off. Buttons tagged TrainingUnlockable are skipped by bulk disabling, and
 * SetTaggedButtonsUnlockable moves buttons between that tag and TrainingNotUnlockable.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ButtonInteractionSetter
{
    /// <summary>
    /// Null until the first disabling call; entries can be destroyed objects later.
    /// </summary>
    List<Button> disabledButtonsList;

    public void DisableAllButtons()
    {
        EnableDisabledButtons();
        DisableButtonsExcept(null);
    }

    public void DisableButtonsExcept(List<GameObject> ignoreList = null)
    {
        EnableDisabledButtons();

        disabledButtonsList = new List<Button>();
        Button[] allButtonsArray = GameObject.FindObjectsOfType<Button>();
        foreach (Button button in allButtonsArray)
        {
            // Already disabled buttons are not collected, so re-enabling never turns on a button
            // that other code switched off.
            if (button.enabled)
            {
                if (ignoreList != null && ignoreList.Contains(button.gameObject))
                    continue;

                if (button.tag == "TrainingUnlockable")
                    continue;

                // Overlay buttons stay usable while the navigator's last screen is settings.
                if (button.tag == "Overlay" && Navigator.instance.GetLastScreenType() == Navigator.ScreenType.settings)
                    continue;

                disabledButtonsList.Add(button);
                button.enabled = false;
            }
        }
    }

    public void DisableSpecificButton(GameObject button)
    {
        EnableDisabledButtons();
        
        if (button.tag == "TrainingUnlockable")
            Debug.LogWarning("locking an unlockable button.");

        Button btn = button.GetComponent<Button>();

        if (disabledButtonsList == null)
            disabledButtonsList = new List<Button>();

        disabledButtonsList.Add(btn);
        btn.enabled = false;
    }

    public void SetTaggedButtonsUnlockable(bool unlockable)
    {
        Button[] allButtonsArray = GameObject.FindObjectsOfType<Button>();
        foreach (Button button in allButtonsArray)
        {
            if (unlockable && button.tag == "TrainingNotUnlockable")
                button.tag = "TrainingUnlockable";
            else if (!unlockable && button.tag == "TrainingUnlockable")
                button.tag = "TrainingNotUnlockable";
        }
    }

    public void EnableDisabledButtons()
    {
        if (disabledButtonsList != null)
        {
            foreach (var button in disabledButtonsList)
            {
                // Destroyed Unity objects compare equal to null and are skipped.
                if (button != null)
                    button.enabled = true;
            }
        }
    }
}
