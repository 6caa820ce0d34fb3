/*
 * Menu item base that recomputes its interactable flag each time it is read.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuItemRenderer : BaseItemRenderer {

	/// <summary>
	/// While training is locked, an item is clickable only if it has a TrainingFocusListener whose
	/// arrow exists; otherwise it is always clickable.
	/// </summary>
	protected bool CheckIfClickable()
	{
		TrainingFocusListener tfl = GetComponent<TrainingFocusListener>();
		if(tfl != null)
		{
			if(_trainingManager.locked && !tfl.arrowExists)
			{
				return false;
			}
			
			return true;
		}
		else
		{
			if(_trainingManager.locked)
			{
				return false;
			}
			
			return true;
		}
	}

	public override bool intractable
	{
		get
		{
			// The computed value is written back to the base before it is returned, so the base
			// always holds the latest check.
			base.intractable = CheckIfClickable();
			return base.intractable;
		}
		
		set
		{
			base.intractable = value;
		}
	}
}
