using UnityEngine;

/// <summary>
/// The build menu that the HUD's menu button pushes: it opens on the main view's categories; a
/// category's button shows the sub view with that category's buildings, where picking one starts
/// its placement.
/// </summary>
public class MenuScreen : BaseScreen
{
	[SerializeField]
	private MenuMainView mainView;
	[SerializeField]
	private MenuSubView subView;

	void Awake()
	{
		mainView.SetButtonClickHandlers(ShowSubView);
	}

	public override void Open(ScreenArgs args = null)
	{
		base.Open(args);
		subView.gameObject.SetActive(false);
		mainView.gameObject.SetActive(true);
		mainView.Open();
	}

	private void ShowSubView(int menuType)
	{
		mainView.gameObject.SetActive(false);
		subView.gameObject.SetActive(true);
		subView.Open(menuType);
	}
}
