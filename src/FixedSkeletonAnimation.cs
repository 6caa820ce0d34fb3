using Spine;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// The skeleton of a map object. Most of them stand still most of the time, so the skeleton is
/// advanced only while something moves: a looping animation, a one-off animation not yet at its
/// end, or a short span asked for with InvokeUpdate. A looped animation can also be made to pause
/// between rounds (RepeatLoopedAnimation).
/// </summary>
public class FixedSkeletonAnimation : SkeletonAnimation
{
    private const int DefaultRepeatInterval = 10;
    private const int DefaultRepeatLoops = 1;

    private bool _visibled = true;
    private float _updateUntil;
    private int _repeatInterval;
    private int _repeatLoops;
    private int _completedLoops;

    /// <summary>
    /// Plays the animation on the track at once.
    /// </summary>
    public void SetAnimation(string animationName, bool loop = false, int trackIndex = 0)
    {
        state.SetAnimation(trackIndex, animationName, loop);
    }

    /// <summary>
    /// Shows or hides the skeleton; a hidden one is not advanced.
    /// </summary>
    public void SetVisibled(bool visibled)
    {
        _visibled = visibled;
        GetComponent<MeshRenderer>().enabled = visibled;
    }

    /// <summary>
    /// Advances the skeleton on every frame for the next duration seconds, even while it would
    /// stand still; immediately also poses it now.
    /// </summary>
    public void InvokeUpdate(bool immediately, float duration)
    {
        if (immediately)
            base.Update(0f);
        _updateUntil = Mathf.Max(_updateUntil, Time.time + duration);
    }

    /// <summary>
    /// Poses the track's animation at the share of its length (0 its start, 1 its end); play false
    /// holds it there.
    /// </summary>
    public void Goto(float normalizedTime, bool play, int trackIndex)
    {
        TrackEntry entry = state.GetCurrent(trackIndex);
        if (entry == null)
            return;
        entry.TrackTime = normalizedTime * entry.animation.Duration;
        state.TimeScale = play ? 1f : 0f;
        InvokeUpdate(true, 0f);
    }

    /// <summary>
    /// The looping animation of track 0 plays one round, then rests a while, and so on.
    /// </summary>
    public void RepeatLoopedAnimation()
    {
        RepeatLoopedAnimation(DefaultRepeatInterval, DefaultRepeatLoops);
    }

    /// <summary>
    /// The looping animation of track 0 plays loops rounds, then rests interval seconds, and so on.
    /// </summary>
    public void RepeatLoopedAnimation(int interval, int loops)
    {
        CancleRepeatLoopedAnimation();
        _repeatInterval = interval;
        _repeatLoops = loops;
        _completedLoops = 0;
        state.Complete += AnimationState_CompleteHandler;
    }

    /// <summary>
    /// The looping animation plays on without rests.
    /// </summary>
    public void CancleRepeatLoopedAnimation()
    {
        state.Complete -= AnimationState_CompleteHandler;
        CancelInvoke("ResumeLoopedAnimation");
        state.TimeScale = 1f;
    }

    protected override void Update()
    {
        if (!_visibled)
            return;
        if (IsMoving() || Time.time < _updateUntil)
            base.Update();
    }

    private bool IsMoving()
    {
        TrackEntry entry = state.GetCurrent(0);
        return entry != null && state.TimeScale > 0f && (entry.Loop || entry.TrackTime < entry.animation.Duration);
    }

    private void AnimationState_CompleteHandler(TrackEntry trackEntry)
    {
        if (trackEntry != state.GetCurrent(0) || !trackEntry.Loop)
            return;
        _completedLoops++;
        if (_completedLoops < _repeatLoops)
            return;
        _completedLoops = 0;
        state.TimeScale = 0f;
        Invoke("ResumeLoopedAnimation", _repeatInterval);
    }

    private void ResumeLoopedAnimation()
    {
        state.TimeScale = 1f;
    }
}
