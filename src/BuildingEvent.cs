/*
 * Groups the payload classes and delegate signatures for events about buildings, map elements,
 * characters and their movers, and edit and preview modes. Each payload class only stores the
 * values passed to its constructor in public fields, with no checks. Most delegates pair a typed
 * sender with one of these payloads. OrderChangeHandler, InviteeDataUpdateHandler and DestroyEvent
 * pass only the sender, and the two mode handlers pass only the payload.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BuildingEvent
{

	public class StateArgs : EventArgs
	{
		public Building.State newState, oldState;

		/// <summary>
		/// The new state comes first, then the old one, so swapping the arguments at a call site
		/// makes handlers see the transition backwards.
		/// </summary>
		public StateArgs (Building.State newState, Building.State oldState)
		{
			this.newState = newState;
			this.oldState = oldState;
		}
	}

	public class TimeEventArgs : EventArgs
	{
		public int elapsedTime, remaining, totalTime;

		/// <summary>
		/// The three counts are stored as given, and nothing here checks that elapsed plus
		/// remaining matches the total.
		/// </summary>
		public TimeEventArgs (int elapsedTime, int remaining, int totalTime)
		{
			this.elapsedTime = elapsedTime;
			this.remaining = remaining;
			this.totalTime = totalTime;
		}
	}

	public class MoveEventArgs : EventArgs
	{
		public Vector3 position;
		public Boolean isBegin, isEnd;
		public List<Boolean> grids;

		/// <summary>
		/// The list is kept by reference, not copied, so later changes the caller makes to it show
		/// in this payload. isBegin and isEnd both default to false.
		/// </summary>
		public MoveEventArgs (Vector3 position, List<Boolean> grid, bool isBegin = false, bool isEnd = false)
		{
			this.position = position;
			this.isBegin = isBegin;
			this.isEnd = isEnd;
			this.grids = grid;
		}

		/// <summary>
		/// This is an overload, not an override of object.Equals, so it runs only when the argument
		/// is statically a MoveEventArgs. Grids are compared with List.Equals, which is reference
		/// equality, so two payloads whose grids hold equal contents in different lists are
		/// unequal. A null argument throws.
		/// </summary>
		public Boolean Equals (BuildingEvent.MoveEventArgs args)
		{
			return args.position.Equals (position) && args.isBegin.Equals (isBegin) && args.isEnd.Equals (isEnd)
			&& args.grids.Equals (grids);
		}
	}

	public class SelectEventArgs : EventArgs
	{
		public bool isSelected;
		public bool isLong;

		public SelectEventArgs (bool isSelected, bool isLong = false)
		{
			this.isSelected = isSelected;
			this.isLong = isLong;
		}
	}

	public class VariationChangeEventArgs : EventArgs
	{
		public int variation;

		public VariationChangeEventArgs (int variation)
		{
			this.variation = variation;
		}
	}

	public class LevelEventArgs : EventArgs
	{
		public int level;

		public LevelEventArgs (int level)
		{
			this.level = level;
		}
	}

	public class EditModeEventArgs : EventArgs
	{
		public bool editMode;

		public EditModeEventArgs (bool editMode)
		{
			this.editMode = editMode;
		}
	}

	public class PreviewModeEventArgs : EventArgs
	{
		public bool previewMode;

		public PreviewModeEventArgs (bool previewMode)
		{
			this.previewMode = previewMode;
		}
	}

	public class MapElementSelectEventArgs : EventArgs
	{
		public MapElement mapElement;
		public SelectEventArgs selectionArgs;

		/// <summary>
		/// Builds a fresh SelectEventArgs from the flags, while the other constructor shares an
		/// existing one, so a received selection payload can be passed on as the same instance.
		/// </summary>
		public MapElementSelectEventArgs (MapElement mapElement, bool isSelected, bool isLong = false)
		{
			this.mapElement = mapElement;
			this.selectionArgs = new SelectEventArgs (isSelected, isLong);
		}

		public MapElementSelectEventArgs (MapElement mapElement, SelectEventArgs selectionArgs)
		{
			this.mapElement = mapElement;
			this.selectionArgs = selectionArgs;
		}
	}


	public class CharStateArgs : EventArgs
	{
		public Character.CharState newState, oldState;

		public CharStateArgs (Character.CharState newState, Character.CharState oldState)
		{
			this.newState = newState;
			this.oldState = oldState;
		}
	}

	public class CharMoveArgs : EventArgs
	{
		public CharacterMover.MoveState movement;
		public CharacterMover.Directions direction;

		public CharMoveArgs (CharacterMover.MoveState movement, CharacterMover.Directions direction)
		{
			this.movement = movement;
			this.direction = direction;
		}
	}

	public class CharacterArrivalArgs : EventArgs
	{
		public CharacterMover.ArrivalState state;

		public CharacterArrivalArgs (CharacterMover.ArrivalState state)
		{
			this.state = state;
		}
	}

	public delegate void StateEvent (Building sender, StateArgs args);

	public delegate void OrderChangeHandler(Caravansary sender);

	public delegate void InviteeDataUpdateHandler(Club sender);

	public delegate void TimeEvent (Building sender, TimeEventArgs args);

	public delegate void MoveEvent (MapElement sender, MoveEventArgs args);

	public delegate void SelectEvent (MapElement sender, SelectEventArgs args);

	public delegate void MapElementSelectHandler (MapElementsCollection sender, MapElementSelectEventArgs args);

	public delegate void VariationChangeEvent (MapElement sender, VariationChangeEventArgs args);

	public delegate void LevelEvent (Building sender, LevelEventArgs args);

	public delegate void DestroyEvent (Building sender);

	public delegate void CharStateEvent (Character sender, CharStateArgs args);

	public delegate void CharacterMoverEvent (CharacterMover sender, CharMoveArgs args);

	public delegate void CharacterArrivalEvent (CharacterMover sender, CharacterArrivalArgs args);

	/// <summary>
	/// Mode-change handlers carry no sender, so the payload is the only information a listener
	/// gets.
	/// </summary>
	public delegate void EditModeChangeHandler (EditModeEventArgs args);

	public delegate void PreviewModeChangeHandler (PreviewModeEventArgs args);

}
