/*
 * Shows a tribe ticket: the tribe name as literal text and the frame tinted with the ticket's
 * color. SetData stores the data, then redraws it.
 */
using UnityEngine;
using UnityEngine.UI;

public class TribeTicketItemRenderer : BaseItemRenderer
{
	public TextLocalization tribeName;
	public Image frame;

	private TribeTicketItemData ticketData;

	public override void SetData (object data)
	{
		this.ticketData = data as TribeTicketItemData;

		SetAppearance ();
	}

	void SetAppearance ()
	{
		this.tribeName.SetText (false, this.ticketData.tribeName);
		this.frame.color = this.ticketData.color;
	}
}
