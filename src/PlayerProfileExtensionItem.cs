/*
 * Plain pair of a label and an integer value used for one profile row.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerProfileExtensionItem
{
    public string Label;
    public int Value;

    public PlayerProfileExtensionItem(string Label, int Value)
    {
        this.Label = Label;
        this.Value = Value;
    }
}
