/*
 * Declares the delegate types through which Player reports value changes and GUI arrivals. All of
 * the change handlers share PlayerChangesArgs, whose type field says which resource changed. The
 * arrival handlers receive only an animation flag, and PlayerNameChange carries no arguments at
 * all.
 */
using System;

public class PlayerEvent
{
	#region --- Player ---

	public class PlayerChangesArgs : EventArgs
	{
		public Resource.Type type;
		public int oldValue;
		public int newValue;

		/// <summary>
		/// New value comes before old in the parameters: (type, 120, 100) stores newValue 120 and
		/// oldValue 100, and swapping them would invert any delta a handler computes.
		/// </summary>
		public PlayerChangesArgs (Resource.Type type, int newValue, int oldValue)
		{
			this.type = type;
			this.newValue = newValue;
			this.oldValue = oldValue;
		}

	}

	public delegate void MoneyChangedHandler(Player sender, PlayerChangesArgs args);
	public delegate void GemChangedHandler(Player sender, PlayerChangesArgs args);
	public delegate void PopulationChangedHandler(Player sender, PlayerChangesArgs args);
	public delegate void ResourceChangedHandler(Player sender, PlayerChangesArgs args);
	public delegate void XPChangedHandler(Player sender, PlayerChangesArgs args);
	public delegate void LikeChangedHandler(Player sender, PlayerChangesArgs args);
	public delegate void RankChangedHandler(Player sender, PlayerChangesArgs args);
	public delegate void LevelUpHandler(Player sender, PlayerChangesArgs args);
	public delegate void LoadCompleteHandler(Player sender, PlayerChangesArgs args);

    public delegate void PlayerNameChange ();

	public class PlayerGUIUpdateArgs : EventArgs
	{
		/// <summary>
		/// The only payload of the arrival handlers below.
		/// </summary>
		public bool hasAnimation;
		public PlayerGUIUpdateArgs (bool hasAnimation)
		{
			this.hasAnimation = hasAnimation;
		}

	}
    
	public delegate void MoneyArrivedHandler(Player sender, PlayerGUIUpdateArgs args);
	public delegate void GemArrivedHandler(Player sender, PlayerGUIUpdateArgs args);
	public delegate void PopulationArrivedHandler(Player sender, PlayerGUIUpdateArgs args);
	public delegate void ResourceArrivedHandler(Player sender, PlayerGUIUpdateArgs args);
	public delegate void XPArrivedHandler(Player sender, PlayerGUIUpdateArgs args);
	#endregion
}
