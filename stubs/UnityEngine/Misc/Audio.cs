// Stand-in for Unity's AudioSource and AudioListener (the engine does not run here).
namespace UnityEngine
{
    /// <summary>
    /// Nothing is heard. Play runs the clip for its length in game time: isPlaying is true until
    /// then (for ever with loop), or until Stop or the source is disabled. A null clip does not play.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;

        bool playing;
        float startedAt;

        public bool isPlaying =>
            playing && clip != null && enabled && gameObject.activeInHierarchy
            && (loop || Time.time - startedAt < clip.length);

        public void Play()
        {
            if (clip == null) return;
            playing = true;
            startedAt = Time.time;
        }

        public void Stop() => playing = false;

        /// <summary>A scene object "One shot audio" at the position plays the clip and is destroyed
        /// after the clip's length.</summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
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

        void OnDisable() => Stop();
    }

    /// <summary>Marks where sounds are heard; nothing else.</summary>
    public class AudioListener : Behaviour { }
}
