/*
 * Sets the localized text for messageKey, with no format arguments, when ShowText runs.
 */
using UnityEngine;

public class TutorialAnimController : MonoBehaviour
{
    public TextLocalization textLocalization;
    public string messageKey = string.Empty;

    void ShowText()
    {
        textLocalization.SetText(true, messageKey, new object[0]);
    }
}
