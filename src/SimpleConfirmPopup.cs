/*
 * Generic confirm popup whose title, message and message format arguments come from optional
 * bundle keys and are set as localized text on open.
 */
using UnityEngine;
using UnityEngine.UI;

public class SimpleConfirmPopup : BaseConfirmPopup
{
    public TextLocalization titleText;
    public TextLocalization messageText;

    /// <summary>
    /// Keys missing from the bundle keep the values from a previous Open, starting from empty
    /// strings and null arguments.
    /// </summary>
    protected string titleString = string.Empty;
    protected string messageString = string.Empty;
    protected object[] messageArgs;

    public override void Open(object data = null)
    {
        base.Open(data);

        if (bundle.ContainsKey("title"))
        {
            titleString = bundle["title"] as string;
        }
        if (bundle.ContainsKey("message"))
        {
            messageString = bundle["message"] as string;
        }
        if (bundle.ContainsKey("message_args"))
        {
            messageArgs = bundle["message_args"] as object[];
        }

        titleText.SetText(true, titleString);
        messageText.SetText(true, messageString, messageArgs);
    }
}
