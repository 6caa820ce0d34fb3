/*
 * Holds a tribe name together with a Unity Color.
 */
using UnityEngine;

public class TribeTicketItemData
{
	public string tribeName;
	public Color color;

	public TribeTicketItemData(string tribeName, Color color)
	{
		this.tribeName = tribeName;
		this.color = color;
	}
}
