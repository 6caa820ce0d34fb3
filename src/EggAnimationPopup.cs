/*
 * Popup that plays Spine animations named after factory product states, on top of the training
 * animation popup's open and close behaviour.
 */
using ExitGames.Client.Photon.StructWrapping;
using ExitGames.Client.Photon;
using Spine.Unity;
using CrownsLib.Exts;

public class EggAnimationPopup : TrainingAnimationPopup
{
    public SkeletonGraphic skeletonGraphic;

    public override void Open(object data = null)
    {
        base.Open(data);
    }

    public override void Closed()
    {
        base.Closed();
    }

    private void GoToState(FactoryProduct.State state)
    {
        // The enum name must match an animation in the skeleton data; it plays once on track 0
        // without looping.
        skeletonGraphic.AnimationState.SetAnimation(0, state.ToString(), false);
    }
}
