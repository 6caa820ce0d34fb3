/*
 * Sets a tribe-screen tab button's localized title and GUI-atlas icon from its view type after the
 * base setup. The search and tribeProfileView tabs share the magnifier icon. A type with no case
 * here gets no title or icon from this method.
 */
using UnityEngine;
using UnityEngine.UI;

public class TribeTabButtonItemRenderer : BaseTabButtonItemRenderer
{
	public override void SetData (object data)
	{
		base.SetData (data);

		// The data must be a boxed TribeBaseView.Type; this unboxing cast throws
		// InvalidCastException for any other type.
		switch ((TribeBaseView.Type)data)
		{
			case TribeBaseView.Type.create:
			{
				this.title.SetText (true, "tribe_tab_create");					
				this.icon.sprite = ResourceManager.GetSprite ("tribe-button-icon", ResourceManager.AtlasName.gui);
				break;
			}

			case TribeBaseView.Type.search:
			{
				this.title.SetText (true, "search_tribe");					
				this.icon.sprite = ResourceManager.GetSprite ("magnifier-icon", ResourceManager.AtlasName.gui);
				break;
			}
			
			case TribeBaseView.Type.profile:
			{
				this.title.SetText (true, "tribe_profile");					
				this.icon.sprite = ResourceManager.GetSprite ("population", ResourceManager.AtlasName.gui);
				break;
			}

			case TribeBaseView.Type.chat:
			{
				this.title.SetText (true, "tribe_chat");					
				this.icon.sprite = ResourceManager.GetSprite ("order-balloon-violet", ResourceManager.AtlasName.gui);
				break;
			}

			case TribeBaseView.Type.tribeProfileView:
			{
				this.title.SetText (true, "tribe_profile_view");					
				this.icon.sprite = ResourceManager.GetSprite ("magnifier-icon", ResourceManager.AtlasName.gui);
				break;
			}
		}
	}
}
