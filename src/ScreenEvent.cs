/*
 * Declares the args and delegate for Navigator screen events, passing the screen type together
 * with the BaseScreen instance.
 */
using System;
using Object = UnityEngine.Object;

public class ScreenEvent
{
	#region --- Navigator ---
	public class Args : EventArgs
	{
		public Navigator.ScreenType type;
		public BaseScreen screen;
		public Args (Navigator.ScreenType type, BaseScreen screen)
		{
			this.type = type;
			this.screen = screen;
		}

	}
	public delegate void ScreenEventHandler(Navigator sender, Args args);
	#endregion
}
