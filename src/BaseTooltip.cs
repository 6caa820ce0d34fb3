/*
 * A tooltip view that moves itself onto the shared canvas, places itself near a screen point while
 * staying inside the canvas width, and fades all of its child images and texts together. Awake
 * caches those components and the RectTransform, so SetPosition and alpha changes depend on it
 * having run. A point outside the canvas makes SetPosition hide the tooltip through the manager
 * and return false.
 */
using UnityEngine;
using UnityEngine.UI;

public class BaseTooltip : NorletraObject
{
    protected RectTransform _rectTransform;

    private Image[] _images;
    private Text[] _texts;

    protected float scale = 1f;

    private float _alpha = 1f;

    void Awake()
    {
        this._images = base.GetComponentsInChildren<Image>();
        this._texts = base.GetComponentsInChildren<Text>();
        this._rectTransform = base.GetComponent<RectTransform>();
    }

    internal virtual bool SetPosition(Vector3 position)
    {
        this._rectTransform.SetParent(GUIUtils._canvas.transform, false);
		this._rectTransform.localScale = new Vector3(scale, scale, scale);
        // The canvas x scale is used for both axes to turn the size and the reference resolution
        // into screen units.
        float _x = GUIUtils._canvas.transform.localScale.x;
        float _width = this._rectTransform.sizeDelta.x * _x;
        float _height = this._rectTransform.sizeDelta.y * _x;
        Vector2 _canvasResulation;
        _canvasResulation = new Vector2();
        _canvasResulation = GUIUtils._canvas.GetComponent<CanvasScaler>().referenceResolution * _x;

        // Example: with a 1920x1080 reference at scale 1, a point at x 0 or x 1920 counts as
        // outside and the tooltip is removed.
        if (position.x >= _canvasResulation.x || position.x <= 0
            || position.y >= _canvasResulation.y || position.y <= 0)
        {
            RemoveMe();
            return false;
        }


        // Example: a height of 100 raises y by about 90.9. If the top half then passes the canvas
        // height, y drops by 175, ending about 84 below the point. x also shifts left by width/2.5
        // on the right half of the canvas, or right by width/1.5 on the left half.
        position.y += _height / 1.1f; // for base in border 
        if (position.y + _height / 2f > _canvasResulation.y)
        {
            position.y -= 1.75f * _height; // move it to below 
            if (position.x > _canvasResulation.x / 2)
            {
                position.x -= _width / 2.5f;
            }
            else
            {
                position.x += _width / 1.5f;
            }
        }

        //FORSE TOOLTIP UNDER CANVAS X 
        if (position.x + _width / 2f > _canvasResulation.x)
        {
            // The right edge is clamped to the canvas. The next check clamps the left edge, and it
            // wins if the tooltip is wider than the canvas.
            position.x = _canvasResulation.x - _width / 2;
        }
        //FORSE TOOLTIP UNDER CANVAS X 
        if (position.x - _width / 2f < 0)
        {
            position.x = _width / 2;
        }

        // The two-argument Vector3 sets z to 0. The extra 10 is added to y only.
        this._rectTransform.position = new Vector3(position.x, position.y + 10); // for arrows hieghts 

        return true;
    }

    public void RemoveMe()
    {
        ToolTipManager.instance.HideToolTip();
    }

    public virtual void SetData(object data)
    {
    }

    [HideInInspector]
    private float alpha
    {
        get { return _alpha; }
        set
        {
            // Equal values are skipped so the colors are not reapplied.
            if (this._alpha == value)
                return;

            this._alpha = value;
            this.SetAlpha();
        }
    }

    private void SetAlpha()
    {
        // Only the applied alpha is clamped to 0..1. The stored value keeps whatever was set.
        float alpha = Mathf.Clamp(this._alpha, 0f, 1f);

        foreach (Image _img in this._images)
        {
            Color color = _img.color;
            _img.color = new Color(color.r, color.g, color.b, alpha);

        }

        foreach (Text _txt in this._texts)
        {
            Color color = _txt.color;
            _txt.color = new Color(color.r, color.g, color.b, alpha);
        }
    }

    public void UpdateAlpha(float newValue)
    {
        this.alpha = newValue;
    }
}
