/*
 * Presents a building unlocked at level-up as an animated skeleton, scaled and placed from its
 * building rules. A new badge appears when the player owns none of that building yet, and the
 * whole row scales in from zero.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;


public class LevelupBuildingItemRenderer : BaseItemRenderer {
    public SkeletonGraphic icon;
    internal BuildingsRules _dataInfo;
    public Image newBadge;

    override public void SetData(object data) {
        _dataInfo = (BuildingsRules)data;
        SkeletonDataAsset skeleton = ResourceManager.GetSkeleton(_dataInfo.name, ResourceManager.SkeletonType.world, false);
        // A missing skeleton is logged, and the previous asset stays in place.
        if(skeleton != null){
            icon.skeletonDataAsset = skeleton;
        }else{
            Debug.LogError(_dataInfo.name + " skeleton data not found.");
        }

        icon.Initialize(true);
        icon.transform.localScale = new Vector3(_dataInfo.scaleUI, _dataInfo.scaleUI);
        icon.rectTransform.localPosition = new Vector2(_dataInfo.pivotX, _dataInfo.pivotY);
        // Owning zero buildings of this type shows the badge.
        if(_player.buildingCount.Count(MapElement.GetType(_dataInfo.name)) == 0){
            newBadge = newBadge.GetComponent<Image>();
            newBadge.enabled = true;
        }

		// Grows from zero over 0.75 s, after a 0.25 s delay.
		iTween.ScaleFrom (gameObject, iTween.Hash (
            "x", 0f,
            "y", 0f,
			"time", 0.75,
			"easeType", iTween.EaseType.easeOutExpo,
			"delay", 0.25
		));
    }
}
