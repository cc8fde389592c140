// Stand-in for Unity's ParticleSystem (the engine does not run here).
namespace UnityEngine
{
    /// <summary>
    /// No particles: Play runs the system for duration seconds of game time (for ever with loop).
    /// Play and Stop also reach the particle systems below it, as Unity's default withChildren does.
    /// isStopped is true when it is not playing.
    /// </summary>
    public class ParticleSystem : Component
    {
        public float duration = 1f;
        public bool loop;

        bool playing;
        float startedAt;

        public bool isPlaying => playing && gameObject.activeInHierarchy && (loop || Time.time - startedAt < duration);
        public bool isStopped => !isPlaying;

        public void Play() => Play(true);
        public void Play(bool withChildren)
        {
            foreach (var p in Systems(withChildren)) { p.playing = true; p.startedAt = Time.time; }
        }

        public void Stop() => Stop(true);
        public void Stop(bool withChildren)
        {
            foreach (var p in Systems(withChildren)) p.playing = false;
        }

        ParticleSystem[] Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
    }
}
