/*
 * A tooltip that holds a list of buttons. SetData copies the given ListButtonData entries into an
 * ArrayList for the list UI. SetPosition only rejects points outside the canvas, then places the
 * tooltip left of and just above the point, without the base edge clamping.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ButtonListTooltip : BaseTooltip
{
    public ListUI buttonList;

    private List<ListButtonData> buttonDataList;

    private ArrayList buttons;

    private Vector3 position;

    public override void SetData(object data)
    {
        // A null argument makes the loop below throw, and any other type makes this cast throw.
        this.buttonDataList = (List<ListButtonData>)data;

        this.buttons = new ArrayList();

        foreach (ListButtonData btn in this.buttonDataList)
        {
            this.buttons.Add(btn);
        }

         // An empty list deactivates the object, but the empty data is still handed to the list
         // below.
         if (this.buttons.Count <= 0)
            this.gameObject.SetActive(false);
		
        buttonList.data = buttons;

    }

    internal override bool SetPosition(Vector3 position)
    {
        this._rectTransform.SetParent(GUIUtils._canvas.transform, false);
		this._rectTransform.localScale = new Vector3(scale, scale, scale);
        float _x = GUIUtils._canvas.transform.localScale.x;
        float _width = this._rectTransform.sizeDelta.x * _x;
        float _height = this._rectTransform.sizeDelta.y * _x;
        Vector2 _canvasResulation;
        _canvasResulation = new Vector2();
        _canvasResulation = GUIUtils._canvas.GetComponent<CanvasScaler>().referenceResolution * _x;

        if (position.x >= _canvasResulation.x || position.x <= 0
            || position.y >= _canvasResulation.y || position.y <= 0)
        {
            RemoveMe();
            return false;
        }

        // Example: width 300 and height 60 at scale 1 move the point 200 left and 6 up.
        position.x -= _width / 1.5f;
        position.y += _height / 10;


        this._rectTransform.position = new Vector3(position.x, position.y);

        return true;
    }

}
