// Stand-in for Spine's AnimationState, TrackEntry, Animation, AnimationStateData and SkeletonData (the real package is not available here).
using System.Collections.Generic;

namespace Spine
{
    public class Animation
    {
        public Animation(string name, float duration) { Name = name; Duration = duration; }
        public string Name { get; }
        public float Duration { get; set; }
    }

    /// <summary>Knows no real skeleton: any animation name exists, with the owner's duration for it (default 1 s).</summary>
    public class SkeletonData
    {
        readonly System.Func<string, float> duration;
        internal SkeletonData(System.Func<string, float> duration) { this.duration = duration; }
        public Animation FindAnimation(string animationName) => animationName == null ? null : new Animation(animationName, duration(animationName));
    }

    public class AnimationStateData
    {
        public AnimationStateData(SkeletonData skeletonData) { SkeletonData = skeletonData; }
        public SkeletonData SkeletonData { get; }
    }

    public class TrackEntry
    {
        public Animation Animation { get; internal set; }
        public bool Loop { get; set; }
        public int TrackIndex { get; internal set; }
        /// <summary>Seconds this entry has played (scaled by the graphic's timeScale).</summary>
        public float TrackTime { get; set; }
        /// <summary>Fired when a non-loop animation reaches its end, and at each loop end for loops.</summary>
        public event AnimationState.TrackEntryDelegate Complete;
        internal float nextComplete;
        internal bool completed;
        internal void OnComplete() => Complete?.Invoke(this);
    }

    /// <summary>Tracks of named animations, advanced by SkeletonGraphic.Update in game time.</summary>
    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        readonly List<TrackEntry> tracks = new List<TrackEntry>();

        public AnimationState(AnimationStateData data) { Data = data; }
        public AnimationStateData Data { get; }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var a = Data.SkeletonData.FindAnimation(animationName);
            var e = new TrackEntry { Animation = a, Loop = loop, TrackIndex = trackIndex, nextComplete = a.Duration };
            while (tracks.Count <= trackIndex) tracks.Add(null);
            tracks[trackIndex] = e;
            return e;
        }

        public TrackEntry GetCurrent(int trackIndex) => trackIndex >= 0 && trackIndex < tracks.Count ? tracks[trackIndex] : null;

        public void Update(float delta)
        {
            for (int i = 0; i < tracks.Count; i++)
            {
                var e = tracks[i];
                if (e == null) continue;
                e.TrackTime += delta;
                float d = e.Animation.Duration;
                if (!e.Loop)
                {
                    if (!e.completed && e.TrackTime >= d) { e.completed = true; e.OnComplete(); }
                }
                else if (d <= 0) e.OnComplete();
                else
                    while (e.TrackTime >= e.nextComplete && tracks[i] == e) { e.nextComplete += d; e.OnComplete(); }
            }
        }
    }
}
