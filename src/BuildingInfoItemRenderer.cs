/*
 * Shows a building's Spine skeleton, scaled and positioned from its BuildingsRules, over a back
 * image. On selection it gives the icon a punch-scale and tints the back green.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Color = UnityEngine.Color;

public class BuildingInfoItemRenderer : BaseItemRenderer
{
    [SerializeField]
    private SkeletonGraphic icon;
    [SerializeField]
    private Image iconBack;

    private BuildingsRules _data;

    private Vector2 myScale;
    private Vector2 punchScaleSize;

    private Color32 selectedColor = new Color32(188, 255, 192, 255);

    public override void SetData(object data)
    {
        _data = (BuildingsRules)data;

        var skeleton = ResourceManager.GetSkeleton(_data.name,
            ResourceManager.SkeletonType.world);

        // Without a skeleton the method returns early. The previous icon, scale and punch size
        // stay, and the state is not replayed.
        if (skeleton == null)
        {
            return;
        }

        icon.skeletonDataAsset = skeleton;
        icon.Initialize(true);

        // Converting the Vector3 to a Vector2 drops z. For example, scaleUI 0.5 gives (0.5, 0.5),
        // and the punch below then gives (0.9, 0.9).
        myScale = new Vector3(_data.scaleUI, _data.scaleUI);
        punchScaleSize = myScale*1.8f;

        icon.transform.localScale = myScale;
        icon.rectTransform.localPosition = new Vector2(_data.pivotX, _data.pivotY);

        iconBack.color = Color.white;

        // Passing disabled as the old state replays the current state, so the back colour matches
        // it.
        StateChanged(currentState, States.disabled);
    }

    public override void StateChanged(States newState, States oldState)
    {
        base.StateChanged(newState, oldState);

        if (newState == States.selected)
        {
            iTween.PunchScale(icon.gameObject, punchScaleSize, 0.5f);
            iconBack.color = selectedColor;
        }
        else
        {
            iconBack.color = Color.white;
        }
    }
}
