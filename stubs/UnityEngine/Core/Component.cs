// Stand-in for Unity's Component, Behaviour and MonoBehaviour (the engine does not run here).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        [System.Obsolete("ZZUSE")] [NonSerialized] internal GameObject go = Engine.constructing;
        [System.Obsolete("ZZUSE")] [NonSerialized] internal bool awoken, started, enabledCalled, destroyCalled;

        [System.Obsolete("ZZUSE")] public GameObject gameObject => go;
        [System.Obsolete("ZZUSE")] public Transform transform => go.tr;
        // The game also makes components with new (RecordItem rows): those have no object and keep their own name.
        [System.Obsolete("ZZUSE")] internal override string GetName() => go != null ? go.name : base.GetName();
        [System.Obsolete("ZZUSE")] internal override void SetName(string value) { if (go != null) go.name = value; else base.SetName(value); }

        [System.Obsolete("ZZUSE")] public T GetComponent<T>() => go.GetComponent<T>();
        [System.Obsolete("ZZUSE")] public T[] GetComponents<T>() => go.GetComponents<T>();
        [System.Obsolete("ZZUSE")] public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>(false);
        [System.Obsolete("ZZUSE")] public T GetComponentInChildren<T>(bool includeInactive) => go.GetComponentInChildren<T>(includeInactive);
        [System.Obsolete("ZZUSE")] public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>(false);
        [System.Obsolete("ZZUSE")] public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
        [System.Obsolete("ZZUSE")] public void GetComponentsInChildren<T>(List<T> results) => go.GetComponentsInChildren(false, results);
        [System.Obsolete("ZZUSE")] public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;
        [System.Obsolete("ZZUSE")] public bool enabled
        {
            get => m_Enabled;
            set { if (m_Enabled == value) return; m_Enabled = value; Engine.EnabledChanged(this); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        // Runs the first step now, the rest after Update in later frames.
        [System.Obsolete("ZZUSE")] public Coroutine StartCoroutine(IEnumerator routine) => Scheduler.Start(this, routine, null);
        [System.Obsolete("ZZUSE")] public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        [System.Obsolete("ZZUSE")] public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Engine.FindMethod(GetType(), methodName, value != null ? 1 : 0);
            if (m == null) { Debug.LogError($"Coroutine '{methodName}' not found on {GetType().Name}"); return null; }
            var routine = (IEnumerator)m.Invoke(this, value != null ? new[] { value } : null);
            return Scheduler.Start(this, routine, methodName);
        }
        [System.Obsolete("ZZUSE")] public void StopCoroutine(string methodName) => Scheduler.Stop(this, c => c.method == methodName);
        [System.Obsolete("ZZUSE")] public void StopAllCoroutines() => Scheduler.Stop(this, c => true);

        [System.Obsolete("ZZUSE")] public void Invoke(string methodName, float time) => Scheduler.Invoke(this, methodName, time);
    }
}
