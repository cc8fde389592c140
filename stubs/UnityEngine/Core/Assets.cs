// Stand-in for Unity's asset types: ScriptableObject, Sprite, Material, Font, AudioClip, AnimationClip (the engine does not run here).
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }

    // Art is never drawn: these are named placeholders.
    public class Sprite : Object { }
    public class Material : Object { }
    public class Font : Object { }
    public class AudioClip : Object
    {
        /// <summary>Seconds (from Resources/Audio/&lt;name&gt;.json).</summary>
        public float length { get; internal set; } = 1f;
    }
    public class AnimationClip : Object
    {
        public float length { get; internal set; } = 1f;
    }
}
