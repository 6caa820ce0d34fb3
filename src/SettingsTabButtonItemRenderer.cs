/// <summary>
/// Fills one settings-screen tab button: after the base setup, the tab value gives the title key
/// settings_&lt;tab name&gt; and picks one of three GUI-atlas icons. Any other tab value sets no
/// icon here.
/// </summary>
public class SettingsTabButtonItemRenderer : BaseTabButtonItemRenderer
{
	public override void SetData (object data)
	{
		base.SetData (data);

		SettingsScreen.Tabs type = (SettingsScreen.Tabs)data;
		this.title.SetText (true, "settings_" + type);

		switch (type)
		{
			case SettingsScreen.Tabs.settings:
			{
				this.icon.sprite = ResourceManager.GetSprite ("settings", ResourceManager.AtlasName.gui);
				break;
			}
			
			case SettingsScreen.Tabs.contact_us:
			{
				this.icon.sprite = ResourceManager.GetSprite ("black-envelope", ResourceManager.AtlasName.gui);
				break;
			}

			case SettingsScreen.Tabs.profile:
			{
				this.icon.sprite = ResourceManager.GetSprite ("user-login", ResourceManager.AtlasName.gui);
				break;
			}
		}
		
	}	
}
