/*
 * Defines event signatures for Factory2: storage-full and data-update notices carry only the
 * sender, while working-state changes add FactoryStateArgs holding the old and new
 * FactoryProduct.State.
 */
using System;
using UnityEngine;

public class FactoryEvent
{
	#region --- FactoryProduct ---

	public class FactoryStateArgs : EventArgs
	{
		public FactoryProduct.State newState;
		public FactoryProduct.State oldState;

		public FactoryStateArgs (FactoryProduct.State oldState, FactoryProduct.State newState)
		{
			this.oldState = oldState;
			this.newState = newState;
		}
	}

	public delegate void StorageFullHandler (Factory2 sender);
	public delegate void DataUpdateHandler (Factory2 sender);

	public delegate void WorkingStateChangeHandler(Factory2 sender, FactoryStateArgs args);

	#endregion
}
