// Stand-in for the Spine skeletal-animation runtime and its Unity components: skeletons and
// animation tracks without drawing. An animation lasts a fixed time on the engine stand-in's clock.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Spine
{
    public delegate void TrackEntryDelegate(TrackEntry trackEntry);

    /// <summary>A list whose backing array callers read directly.</summary>
    public class ExposedList<T>
    {
        public T[] Items = new T[0];
        public int Count;
    }

    /// <summary>What a slot shows; the stand-in has no skeleton data, so no slot has one.</summary>
    public abstract class Attachment
    {
    }

    /// <summary>A drawing slot of a skeleton, with its tint.</summary>
    public class Slot
    {
        public float R = 1f;
        public float G = 1f;
        public float A = 1f;
        public Attachment attachment;
    }

    /// <summary>The posed skeleton: tint, mirroring, skin and slots. Nothing is drawn.</summary>
    public class Skeleton
    {
        public float A { get; set; } = 1f;
        public float B { get; set; } = 1f;
        public bool FlipX { get; set; }
        public ExposedList<Slot> slots { get; } = new ExposedList<Slot>();

        /// <summary>No skins are loaded here, so any name is taken.</summary>
        public void SetSkin(string skinName)
        {
        }

        public void SetToSetupPose()
        {
            SetSlotsToSetupPose();
        }

        public void SetSlotsToSetupPose()
        {
            for (int i = 0; i < slots.Count; i++)
                slots.Items[i].R = slots.Items[i].G = slots.Items[i].A = 1f;
        }
    }

    /// <summary>A named animation. Without skeleton data every one lasts DefaultDuration seconds.</summary>
    public class Animation
    {
        public const float DefaultDuration = 1f;

        public string name { get; }
        public float Duration { get; set; } = DefaultDuration;

        public Animation(string name)
        {
            this.name = name;
        }
    }

    /// <summary>An animation playing, or queued, on a track of an AnimationState.</summary>
    public class TrackEntry
    {
        internal TrackEntry next;
        /// <summary>For the current entry, time still to wait; for a queued one, the previous entry's time to start at.</summary>
        internal float delay;
        internal int completions;

        public Animation animation { get; internal set; }
        public bool Loop { get; internal set; }
        public float TrackTime { get; set; }
    }

    /// <summary>
    /// Tracks of animations, advanced by Update. Complete fires when an animation reaches its end,
    /// at every cycle for a looping one; a queued entry then takes over the track.
    /// </summary>
    public class AnimationState
    {
        private readonly List<TrackEntry> _tracks = new List<TrackEntry>();

        public float TimeScale { get; set; } = 1f;
        public event TrackEntryDelegate Complete;

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex < _tracks.Count ? _tracks[trackIndex] : null;
        }

        /// <summary>Plays the animation on the track at once, dropping what played or waited there.</summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            while (_tracks.Count <= trackIndex)
                _tracks.Add(null);
            var entry = new TrackEntry { animation = new Animation(animationName), Loop = loop };
            _tracks[trackIndex] = entry;
            return entry;
        }

        /// <summary>
        /// Queues the animation after the track's last one: delay seconds after that one starts, or,
        /// for a delay of zero or less, that much after its end (its current cycle's end if it loops).
        /// </summary>
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            TrackEntry last = GetCurrent(trackIndex);
            if (last == null)
            {
                TrackEntry first = SetAnimation(trackIndex, animationName, loop);
                first.delay = delay;
                return first;
            }
            while (last.next != null)
                last = last.next;
            if (delay <= 0f)
                delay += last.animation.Duration * (last.Loop ? last.completions + 1 : 1);
            last.next = new TrackEntry { animation = new Animation(animationName), Loop = loop, delay = delay };
            return last.next;
        }

        public void ClearTrack(int trackIndex)
        {
            if (trackIndex < _tracks.Count)
                _tracks[trackIndex] = null;
        }

        public void Update(float delta)
        {
            for (int i = 0; i < _tracks.Count; i++)
                UpdateTrack(i, delta * TimeScale);
        }

        private void UpdateTrack(int index, float delta)
        {
            TrackEntry entry = _tracks[index];
            while (entry != null)
            {
                if (entry.delay > 0f)
                {
                    entry.delay -= delta;
                    if (entry.delay > 0f)
                        return;
                    delta = -entry.delay;
                    entry.delay = 0f;
                }
                entry.TrackTime += delta;
                float duration = entry.animation.Duration;
                while ((entry.Loop ? duration > 0f : entry.completions == 0) && entry.TrackTime >= duration * (entry.completions + 1))
                {
                    entry.completions++;
                    Complete?.Invoke(entry);
                    // A handler may have set another animation on this track.
                    if (_tracks[index] != entry)
                        return;
                }
                TrackEntry next = entry.next;
                if (next == null || entry.TrackTime < next.delay)
                    return;
                delta = entry.TrackTime - next.delay;
                next.delay = 0f;
                _tracks[index] = entry = next;
            }
        }
    }
}

namespace Spine.Unity
{
    /// <summary>The skeleton data of one character or building; here it carries only its name.</summary>
    public class SkeletonDataAsset : ScriptableObject
    {
    }

    /// <summary>A skeleton on a map object, animated by its AnimationState on every frame.</summary>
    [RequireComponent(typeof(MeshRenderer))]
    public class SkeletonAnimation : MonoBehaviour
    {
        private Skeleton _skeleton;
        private Spine.AnimationState _state;
        private string _animationName;

        public SkeletonDataAsset skeletonDataAsset;
        public bool loop;
        public float timeScale = 1f;

        public Skeleton skeleton
        {
            get { Initialize(false); return _skeleton; }
        }

        public Spine.AnimationState state
        {
            get { Initialize(false); return _state; }
        }

        public Spine.AnimationState AnimationState => state;

        /// <summary>The animation on track 0; setting it plays it there with loop.</summary>
        public string AnimationName
        {
            get { return _state == null ? _animationName : _state.GetCurrent(0)?.animation.name; }
            set
            {
                _animationName = value;
                if (string.IsNullOrEmpty(value))
                    state.ClearTrack(0);
                else if (value != state.GetCurrent(0)?.animation.name)
                    state.SetAnimation(0, value, loop);
            }
        }

        /// <summary>Builds the skeleton and animation state, anew when overwrite is set.</summary>
        public virtual void Initialize(bool overwrite)
        {
            if (_skeleton != null && !overwrite)
                return;
            _skeleton = new Skeleton();
            _state = new Spine.AnimationState();
            if (!string.IsNullOrEmpty(_animationName))
                _state.SetAnimation(0, _animationName, loop);
        }

        protected virtual void Update()
        {
            Update(Time.deltaTime);
        }

        public virtual void Update(float deltaTime)
        {
            _state?.Update(deltaTime * timeScale);
        }
    }

    /// <summary>A skeleton drawn in the UI, animated by its AnimationState on every frame.</summary>
    public class SkeletonGraphic : MaskableGraphic
    {
        private Spine.AnimationState _state;

        public SkeletonDataAsset skeletonDataAsset;

        public Spine.AnimationState AnimationState
        {
            get { Initialize(false); return _state; }
        }

        public void Initialize(bool overwrite)
        {
            if (_state == null || overwrite)
                _state = new Spine.AnimationState();
        }

        /// <summary>Nothing is drawn, so there is no material to rebuild.</summary>
        public void SetMaterialDirty()
        {
        }

        protected virtual void Update()
        {
            _state?.Update(Time.deltaTime);
        }
    }
}
