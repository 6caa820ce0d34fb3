/*
 * Fills one tribe row with its name, its description and a member count shown as current over the
 * maximum for the tribe's level.
 */
using UnityEngine;
using UnityEngine.UI;
using Thrift;
using Thrift.Protocol;
using Thrift.Transport;

public class TribeListItemRenderer : BaseItemRenderer {

	public TextLocalization tribeName;
	public PersianText tribeDescription;
	public TextLocalization tribeMemberCount;

	protected TribeData _data;

	public override void SetData (object data)
	{
		// A null argument keeps the previously stored _data, and the row is redrawn from that.
		if (data != null) {			
			_data = (TribeData)data;
		}

		tribeName.SetText (false , _data.Name);
		tribeDescription.SetText (_data.Description);
		// Persian descriptions align right; all others align left.
		if (Toolbox.IsTextPersian (_data.Description))
		{
			tribeDescription.SetAlignment (TextAnchor.UpperRight);
		} else
		{
			tribeDescription.SetAlignment (TextAnchor.UpperLeft);
		}
		// With 12 members and a level maximum of 50, this shows "12/50".
		tribeMemberCount.SetText (false , _data.MemberCount.ToString() + "/" + Tribe.MaxMemberCount (_data.Level).ToString());
	}

	public TribeData GetData()
	{
		return _data;
	}
}
