// Stand-in for Unity's AudioSource and AudioListener (the engine does not run here).
namespace UnityEngine
{
    /// <summary>
    /// Nothing is heard. Play runs the clip for its length in game time: isPlaying is true until
    /// then (for ever with loop), or until Stop/Pause or the source is disabled. A null clip does not play.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool mute;
        public bool playOnAwake;

        bool playing, paused;
        float startedAt, pausedAt;

        public bool isPlaying =>
            playing && !paused && clip != null && enabled && gameObject.activeInHierarchy
            && (loop || Time.time - startedAt < clip.length);

        /// <summary>Seconds into the clip.</summary>
        public float time
        {
            get
            {
                if (!playing || clip == null) return 0f;
                float t = (paused ? pausedAt : Time.time) - startedAt;
                return loop && clip.length > 0 ? t % clip.length : Mathf.Min(t, clip.length);
            }
        }

        public void Play()
        {
            if (clip == null) return;
            playing = true;
            paused = false;
            startedAt = Time.time;
        }

        public void Stop() { playing = false; paused = false; }

        public void Pause()
        {
            if (!playing || paused) return;
            paused = true;
            pausedAt = Time.time;
        }

        public void UnPause()
        {
            if (!paused) return;
            paused = false;
            startedAt += Time.time - pausedAt;
        }

        /// <summary>A scene object "One shot audio" at the position plays the clip and is destroyed
        /// after the clip's length.</summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f)
        {
            if (clip == null) return;
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            var source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = volume;
            source.Play();
            Object.Destroy(go, clip.length);
        }

        void OnEnable() { if (playOnAwake && clip != null && !playing) Play(); }
        void OnDisable() => Stop();
    }

    /// <summary>Marks where sounds are heard; nothing else.</summary>
    public class AudioListener : Behaviour { }
}
