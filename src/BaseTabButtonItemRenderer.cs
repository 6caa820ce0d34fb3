/*
 * A tab button that swaps its background between the selected and normal tab sprites, and fires
 * OnSelect when pressed down. SetData caches the background Image and replays the current state so
 * the sprite matches it.
 */
using UnityEngine;
using UnityEngine.UI;

public class BaseTabButtonItemRenderer : BaseItemRenderer
{
    public delegate void SelectHandler();
    public event SelectHandler OnSelect;

	[SerializeField]
	protected TextLocalization title;
	[SerializeField]
	protected Image icon;
	protected Image background;

	public override void SetData(object data)
	{
		background = GetComponent<Image>();

        this.StateChanged(this.currentState, States.disabled);
	}

	public override void StateChanged(States newState, States oldState)
	{
		base.StateChanged(newState, oldState);
		
		// background is assigned only in SetData, so SetData must run before any state change.
		background.sprite = ResourceManager.GetSprite(newState == States.selected ? "9slice-tab-top-selected" : "9slice-tab-top-normal", ResourceManager.AtlasName.gui);

        if (newState == States.down && OnSelect != null)
        {
            OnSelect();
        }
	}
}
