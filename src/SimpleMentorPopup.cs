/*
 * Mentor popup whose title, message and Spine mentor skeleton each come from an optional bundle
 * entry read after base.Open; a missing key leaves that element unchanged. The OK button removes
 * the popup by its type.
 */
using UnityEngine;
using UnityEngine.UI;

public class SimpleMentorPopup : BasePopup
{
    public Spine.Unity.SkeletonGraphic skeleton;
    public TextLocalization titleText;
    public TextLocalization messageText;
    public Button okButton;

    void Start()
    {
        okButton.onClick.AddListener(() =>
        {
            _popupManager.RemoveWithAnimation(type);
        });
    }
    public override void Open(object data = null)
    {
        base.Open(data);
        if (bundle.ContainsKey("title"))
        {
            titleText.SetText(true, bundle["title"] as string);
        }
        if (bundle.ContainsKey("message"))
        {
            messageText.SetText(true, bundle["message"] as string);
        }
        if (bundle.ContainsKey("mentor"))
        {
            skeleton.skeletonDataAsset = ResourceManager.GetSkeleton(bundle["mentor"] as string, ResourceManager.SkeletonType.overlay);
            // Re-initialises the graphic so the swapped skeleton data asset takes effect.
            skeleton.Initialize(true);
        }
    }
}
