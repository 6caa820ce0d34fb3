/*
 * Confirmation popup that, when the bundle names a mentor, switches its Spine skeleton to that
 * mentor's overlay skeleton data.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Spine.Unity;

public class MentorConfirmationPopup : SimpleConfirmPopup
{
	public SkeletonGraphic skeleton;

    public override void Open(object data = null)
    {
		base.Open (data);
		if (bundle.ContainsKey ("mentor")) {
			skeleton.skeletonDataAsset = ResourceManager.GetSkeleton (bundle ["mentor"] as string,ResourceManager.SkeletonType.overlay);
			// Initialize(true) rebuilds the graphic so the new skeleton data takes effect.
			skeleton.Initialize (true);
		}


    }
}
