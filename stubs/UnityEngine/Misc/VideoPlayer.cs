// Stand-in for Unity's Video.VideoPlayer and VideoClip (the engine does not run here).
using System;

namespace UnityEngine.Video
{
    /// <summary>Only its length matters. Not an asset here: a prefab gives it inline, "clip": {"name": "intro", "length": 17.6}.</summary>
    [Serializable]
    public class VideoClip
    {
        public string name = "";
        public double length;
    }

    /// <summary>Nothing is shown. Play runs the clip for its length in game time; isPlaying is true
    /// meanwhile, while the player is enabled and active.</summary>
    public class VideoPlayer : Behaviour
    {
        public VideoClip clip;

        bool playing;
        float startedAt;

        public bool isPlaying => playing && enabled && gameObject.activeInHierarchy && Time.time - startedAt < clip.length;

        public void Play() { playing = true; startedAt = Time.time; }
    }
}
