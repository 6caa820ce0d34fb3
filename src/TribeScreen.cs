using UnityEngine;

/// <summary>
/// The tribe screen (Navigator.ScreenType.tribe): a player without a tribe sees the create view, a
/// member the tribe's chat. Each push chooses again, so TribeCreateView's push once the tribe is made
/// shows the chat.
/// </summary>
public class TribeScreen : BaseScreen
{
	[SerializeField] private TribeBaseView[] views;

	public override void Set(ScreenArgs args = null)
	{
		base.Set(args);
		TribeBaseView.Type selected = _player.hasTribe() ? TribeBaseView.Type.chat : TribeBaseView.Type.create;
		foreach (TribeBaseView view in views)
		{
			view.gameObject.SetActive(view.type == selected);
		}
		System.Array.Find(views, view => view.type == selected).SetData();
	}
}
