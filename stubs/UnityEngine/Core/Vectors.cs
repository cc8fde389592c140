// Stand-in for Unity's Vector2 and Vector3 (the engine does not run here).
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Vector2 : IEquatable<Vector2>
    {
        [System.Obsolete("ZZUSE")] public float x, y;
        [System.Obsolete("ZZUSE")] public Vector2(float x, float y) { this.x = x; this.y = y; }
        [System.Obsolete("ZZUSE")] public static Vector2 zero => new Vector2(0f, 0f);
        [System.Obsolete("ZZUSE")] public static Vector2 one => new Vector2(1f, 1f);
        [System.Obsolete("ZZUSE")] public float sqrMagnitude => x * x + y * y;
        [System.Obsolete("ZZUSE")] public float magnitude => (float)Math.Sqrt(sqrMagnitude);
        [System.Obsolete("ZZUSE")] public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;
        [System.Obsolete("ZZUSE")] public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        [System.Obsolete("ZZUSE")] public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        // Approximate, as in Unity.
        [System.Obsolete("ZZUSE")] public static bool operator ==(Vector2 a, Vector2 b) => (a - b).sqrMagnitude < 9.99999944E-11f;
        [System.Obsolete("ZZUSE")] public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
        [System.Obsolete("ZZUSE")] public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);
        [System.Obsolete("ZZUSE")] public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        [System.Obsolete("ZZUSE")] public bool Equals(Vector2 o) => x == o.x && y == o.y;
        [System.Obsolete("ZZUSE")] public override bool Equals(object o) => o is Vector2 v && Equals(v);
        [System.Obsolete("ZZUSE")] public override int GetHashCode() => HashCode.Combine(x, y);
        [System.Obsolete("ZZUSE")] public override string ToString() => $"({F(x)}, {F(y)})";
        [System.Obsolete("ZZUSE")] internal static string F(float v) => v.ToString("F2", CultureInfo.InvariantCulture);
    }

    public struct Vector3 : IEquatable<Vector3>
    {
        [System.Obsolete("ZZUSE")] public float x, y, z;
        [System.Obsolete("ZZUSE")] public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        [System.Obsolete("ZZUSE")] public static Vector3 zero => new Vector3(0f, 0f, 0f);
        [System.Obsolete("ZZUSE")] public static Vector3 one => new Vector3(1f, 1f, 1f);
        [System.Obsolete("ZZUSE")] public float sqrMagnitude => x * x + y * y + z * z;
        [System.Obsolete("ZZUSE")] public float magnitude => (float)Math.Sqrt(sqrMagnitude);
        [System.Obsolete("ZZUSE")] public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        [System.Obsolete("ZZUSE")] public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        [System.Obsolete("ZZUSE")] public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        [System.Obsolete("ZZUSE")] public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        [System.Obsolete("ZZUSE")] public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        [System.Obsolete("ZZUSE")] public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 9.99999944E-11f;
        [System.Obsolete("ZZUSE")] public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        [System.Obsolete("ZZUSE")] public bool Equals(Vector3 o) => x == o.x && y == o.y && z == o.z;
        [System.Obsolete("ZZUSE")] public override bool Equals(object o) => o is Vector3 v && Equals(v);
        [System.Obsolete("ZZUSE")] public override int GetHashCode() => HashCode.Combine(x, y, z);
        [System.Obsolete("ZZUSE")] public override string ToString() => $"({Vector2.F(x)}, {Vector2.F(y)}, {Vector2.F(z)})";
    }
}
