/*
 * Starts the serialized skeleton's looping animation once, on Start.
 */
using UnityEngine;

public class WaterfallDecorator : MonoBehaviour {
	
	[SerializeField] FixedSkeletonAnimation skeletonAnimation;
	
	
	void Start () {		
		skeletonAnimation.SetAnimation("animation", true, 0);
	}
}
