// Stand-in for Unity's ParticleSystem (the engine does not run here).
namespace UnityEngine
{
    /// <summary>
    /// No particles: Play runs the system for duration seconds of game time. Play and Stop also
    /// reach the particle systems below it, as Unity's default withChildren does. isStopped is true
    /// when it is not playing.
    /// </summary>
    public class ParticleSystem : Component
    {
        public float duration = 1f;

        bool playing;
        float startedAt;

        public bool isStopped => !(playing && gameObject.activeInHierarchy && Time.time - startedAt < duration);

        public void Play()
        {
            foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) { p.playing = true; p.startedAt = Time.time; }
        }

        public void Stop()
        {
            foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) p.playing = false;
        }
    }
}
