/*
 * Lets a list item's tooltip react to clicks on its owning list. When the clicked index matches
 * this item's renderer and a placeholder is set, it follows the same path as a pointer release.
 */
using UnityEngine;

public class BaseListToolTipTrigger : BaseToolTipTrigger
{
    private BaseItemRenderer baseItemRenderer;

    void Start () 
    {
        this.baseItemRenderer = this.GetComponent<BaseItemRenderer>(); 

        if(this.baseItemRenderer != null && this.baseItemRenderer._owner != null)
        {
            this.baseItemRenderer._owner.OnItemClicked += _owner_OnItemClicked;
        }
    }

    void _owner_OnItemClicked(ListUI sender, ListEvent.ListChangeEventArgs args)
    {
        if(this.baseItemRenderer != null && this.baseItemRenderer.placeHolder != null &&  args.selectedIndex == this.baseItemRenderer.index)
        {
            // Passing null works because the base OnPointerUp never reads its event data.
            this.OnPointerUp(null);
        }
    }
}
