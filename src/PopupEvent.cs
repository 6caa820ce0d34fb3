/*
 * Declares popup event args: PopupManager events carry the popup type and instance, while
 * BasePopup close events carry the type.
 */
using System;

public class PopupEvent
{
	#region --- PopupManager ---
	public class Args : EventArgs
	{
		public PopupManager.PopupType type;
		public BasePopup popup;
		public Args (PopupManager.PopupType type, BasePopup popup)
		{
			this.type = type;
			this.popup = popup;
		}

	}
	public delegate void PopupEventHandler(PopupManager sender, Args args);
	#endregion

	#region --- BasePopup ---

	public class BasePopupArgs : EventArgs
	{
		public PopupManager.PopupType type;
		public BasePopup popup;

		/// <summary>
		/// Only type is set here; popup stays null unless it is assigned after construction.
		/// </summary>
		public BasePopupArgs (PopupManager.PopupType type)
		{
			this.type = type;
		}

	}

	public delegate void PopupCloseHandler(BasePopup sender, BasePopupArgs args);
	#endregion
}
