/*
 * Lists a caravansary's lines. The screen's height grows with the number of lines, and each row
 * spans the full canvas width.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class CaravansaryScreen : MapElementScreen {

	public ListUI linesListUI;
	public int lineHeight = 220;

	void Start()
	{
		// Row cells are as wide as the parent canvas and lineHeight tall.
		linesListUI.GetComponent<GridLayoutGroup>().cellSize = new Vector2(GetComponentInParent<Canvas>().GetComponent<RectTransform>().sizeDelta.x, lineHeight);
    }

    protected override void OnPushTransitionCompleted()
	{
		base.OnPushTransitionCompleted();
		linesListUI.SetVisibilityForScrollableItems(0);
	}

	public override void Set(ScreenArgs args = null)
	{
		base.Set(args);
		RectTransform rectTransform = GetComponent<RectTransform>();
		// For example, 3 lines give 220 × 3 + 100 = 760 units of height.
		rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, lineHeight * caravan.lines.Count + 100);
		linesListUI.Invalidate(false);
		linesListUI.data = new ArrayList(caravan.lines);
	}

	private Caravansary caravan
	{
		get { return building as Caravansary; }
	}

    public override void Closed()
    {
        linesListUI.Invalidate(false);
    }
}
