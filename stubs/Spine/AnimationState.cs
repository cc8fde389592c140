// Stand-in for Spine's AnimationState, TrackEntry, Animation, AnimationStateData and SkeletonData (the real package is not available here).
namespace Spine
{
    public class Animation
    {
        public Animation(string name, float duration) { Name = name; Duration = duration; }
        public string Name { get; }
        public float Duration { get; }
    }

    /// <summary>Knows no real skeleton: any animation name exists, with the owner's duration for it (default 1 s).</summary>
    public class SkeletonData
    {
        readonly System.Func<string, float> duration;
        internal SkeletonData(System.Func<string, float> duration) { this.duration = duration; }
        public Animation FindAnimation(string animationName) => new Animation(animationName, duration(animationName));
    }

    public class AnimationStateData
    {
        public AnimationStateData(SkeletonData skeletonData) { SkeletonData = skeletonData; }
        public SkeletonData SkeletonData { get; }
    }

    public class TrackEntry
    {
        public Animation Animation { get; internal set; }
        public bool Loop { get; internal set; }
        /// <summary>Fired when a non-loop animation reaches its end, and at each loop end for loops.</summary>
        public event AnimationState.TrackEntryDelegate Complete;
        /// <summary>Seconds played (scaled by the graphic's timeScale) and when Complete fires next.</summary>
        internal float time, nextComplete;
        internal void OnComplete() => Complete?.Invoke(this);
    }

    /// <summary>One track of named animations (the game plays everything on track 0), advanced by SkeletonGraphic.Update in game time.</summary>
    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        TrackEntry current;

        public AnimationState(AnimationStateData data) { Data = data; }
        public AnimationStateData Data { get; }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var a = Data.SkeletonData.FindAnimation(animationName);
            return current = new TrackEntry { Animation = a, Loop = loop, nextComplete = a.Duration };
        }

        public TrackEntry GetCurrent(int trackIndex) => current;

        internal void Update(float delta)
        {
            var e = current;
            if (e == null) return;
            e.time += delta;
            while (e.time >= e.nextComplete && current == e)
            {
                e.nextComplete = e.Loop ? e.nextComplete + e.Animation.Duration : float.PositiveInfinity;
                e.OnComplete();
            }
        }
    }
}
