/*
 * Drives a character's skeleton animation from its state and its movement. On Refresh the skeleton
 * asset is loaded from "char-" plus the owner's type string and then reinitialized. Listeners send
 * the happy state to a one-shot "happiness" animation, and mover situation changes to a
 * directional movement animation. Every LateUpdate the sorting layer is recomputed from the world
 * position, and the renderer is touched only when that value changes.
 */
using UnityEngine;

public class CharacterDecorator : MapElementDecorator
{

    private CharacterMover                              characterMover;

    public CharacterDecorator(){ }

    private Character              character
    {
        get { return this.owner as Character; }
    }
    protected override void Start()
    {
        // AddOwnerListeners subscribes to this mover, so it has to be assigned before any
        // listeners are added.
        this.characterMover              = this.GetComponent<CharacterMover>();
        base.Start();
    }
    public override void Refresh()
    {
        this.skeletonAnimation.skeletonDataAsset  = ResourceManager.GetSkeleton("char-" + this.owner.typeString, ResourceManager.SkeletonType.world);
        this.skeletonAnimation.Initialize(true);
        base.Refresh();
    }
    internal override void AddOwnerListeners()
    {
        base.AddOwnerListeners();
        this.character.CharStateChange  += Character_CharStateChangeHandler;
        this.characterMover.ChangeSituation  += Mover_ChangeSituationHandler;
    }

    internal override void RemoveOwnerListeners()
    {
        base.RemoveOwnerListeners();
        this.character.CharStateChange  -= Character_CharStateChangeHandler;
        this.characterMover.ChangeSituation  -= Mover_ChangeSituationHandler;
    }

    private void Character_CharStateChangeHandler(Character sender, BuildingEvent.CharStateArgs args)
    {
        if (args.newState == Character.CharState.happy)
        {
            this.skeletonAnimation.SetAnimation("happiness", false);
        }
    }

    /// <summary>
    /// Only left and right art is used. Left plays the "left" clip and back plays the "right" clip,
    /// and both of those are mirrored by FlipX. Any other direction plays under its own name
    /// without a flip. For example, walk with back gives "walk-right" flipped and looping, because
    /// only walk loops.
    /// </summary>
    private void Mover_ChangeSituationHandler(CharacterMover sender, BuildingEvent.CharMoveArgs args)
    {
        string          dir             = "";
        if (args.direction == CharacterMover.Directions.left)
        {
            dir                         = CharacterMover.Directions.left.ToString();
        }
        else if (args.direction == CharacterMover.Directions.back)
        {
            dir                         = CharacterMover.Directions.right.ToString();
        }
        else
        {
            dir                         = args.direction.ToString();
        }
        // Resetting to the setup pose clears bone changes left by the previous clip before the
        // flip and the new clip are applied.
        this.skeletonAnimation.skeleton.SetToSetupPose();
        this.skeletonAnimation.skeleton.FlipX       = (args.direction == CharacterMover.Directions.left || args.direction == CharacterMover.Directions.back);
        this.skeletonAnimation.SetAnimation(args.movement + "-" + dir, (args.movement == CharacterMover.MoveState.walk));
    }

    /// <summary>
    /// Holds the last computed sort value, so an unchanged position costs no renderer lookup.
    /// </summary>
    private       int          order                        = 0;
    private void LateUpdate()
    {
        this.SortOrder(false);
    }
    protected override void SortOrder(bool displaced = false)
    {
        // The cast truncates toward zero. For example, x 2.3 and z 1.0 give 1.3 × 4 = 5.2, which
        // becomes 5 and the layer "Layer5". x 0 and z 1 give "Layer-4".
        int             tempOrder               = (int)((this._transform.position.x - this._transform.position.z) * 4);
        if (this.order == tempOrder)
        {
            return;
        }
        this.order                  = tempOrder;
        // The order is stored before this check, so a later call at the same position returns
        // early even if the skeleton has appeared since.
        if (this.skeletonAnimation == null)
        {
            return;
        }
        this.skeletonAnimation.GetComponent<Renderer>().sortingLayerName  = "Layer" + this.order;
    }
}
