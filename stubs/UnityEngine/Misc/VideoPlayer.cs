// Stand-in for Unity's Video.VideoPlayer and VideoClip (the engine does not run here).
using System;

namespace UnityEngine.Video
{
    /// <summary>Only its length matters. Not an asset here: a prefab gives it inline, "clip": {"length": 17.6}.</summary>
    [Serializable]
    public class VideoClip
    {
        public string name = "";
        public double length;
    }

    /// <summary>Nothing is shown. Play runs the clip for its length in game time (for ever with
    /// isLooping); isPlaying is true meanwhile, while the player is enabled and active.</summary>
    public class VideoPlayer : Behaviour
    {
        public VideoClip clip;
        public bool isLooping;
        public bool playOnAwake;

        bool playing;
        float startedAt;

        public double length => clip != null ? clip.length : 0;
        public double time => playing ? Time.time - startedAt : 0;
        public bool isPlaying => playing && enabled && gameObject.activeInHierarchy && (isLooping || Time.time - startedAt < length);

        public void Play() { playing = true; startedAt = Time.time; }
        public void Stop() => playing = false;
        public void Pause() => playing = false;
    }
}
