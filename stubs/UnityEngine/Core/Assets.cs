// Stand-in for Unity's asset types: ScriptableObject, Sprite, Material, Font, AudioClip, AnimationClip (the engine does not run here).
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
    }

    // Art is never drawn: these are named placeholders.
    public class Sprite : Object
    {
        public Rect rect { get; internal set; } = new Rect(0f, 0f, 100f, 100f);
    }
    public class Material : Object
    {
        public Material() { }
        public Material(Material source) { name = source?.name ?? ""; }
    }
    public class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
    }
    public class AudioClip : Object
    {
        /// <summary>Seconds (from Resources/Audio/&lt;name&gt;.json when loaded; 1 s placeholder otherwise).</summary>
        public float length { get; internal set; } = 1f;
    }
    public class AnimationClip : Object
    {
        public float length { get; internal set; } = 1f;
        internal static AnimationClip Make(string name, float length) => new AnimationClip { name = name, length = length };
    }
}
