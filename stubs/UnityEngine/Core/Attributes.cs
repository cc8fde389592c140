// Stand-in for Unity's script attributes and small enums (the engine does not run here).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class HideInInspector : Attribute { }

    /// <summary>AddComponent adds the required component first when the object lacks it.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        [System.Obsolete("ZZUSE")] internal readonly Type type;
        [System.Obsolete("ZZUSE")] public RequireComponent(Type requiredComponent) { type = requiredComponent; }
    }

    public enum KeyCode { Escape = 27, F = 102 }
}
