// Stand-in for Unity's Component, Behaviour and MonoBehaviour (the engine does not run here).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject go = Engine.constructing;
        [NonSerialized] internal bool awoken, started, enabledCalled, destroyCalled;

        public GameObject gameObject => go;
        public Transform transform => go.tr;
        // The game also makes components with new (RecordItem rows): those have no object and keep their own name.
        internal override string GetName() => go != null ? go.name : base.GetName();
        internal override void SetName(string value) { if (go != null) go.name = value; else base.SetName(value); }

        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
        public void GetComponentsInChildren<T>(List<T> results) => go.GetComponentsInChildren(false, results);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;
        public bool enabled
        {
            get => m_Enabled;
            set { if (m_Enabled == value) return; m_Enabled = value; Engine.EnabledChanged(this); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        // Runs the first step now, the rest after Update in later frames.
        public Coroutine StartCoroutine(IEnumerator routine) => Scheduler.Start(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartByName(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value) => StartByName(methodName, new[] { value });
        Coroutine StartByName(string methodName, object[] args)
        {
            var m = Engine.FindMethod(GetType(), methodName, args?.Length ?? 0);
            if (m == null) { Debug.LogError($"Coroutine '{methodName}' not found on {GetType().Name}"); return null; }
            return Scheduler.Start(this, (IEnumerator)m.Invoke(this, args), methodName);
        }
        public void StopCoroutine(string methodName) => Scheduler.Stop(this, c => c.method == methodName);
        public void StopAllCoroutines() => Scheduler.Stop(this, c => true);

        public void Invoke(string methodName, float time) => Scheduler.Invoke(this, methodName, time);
    }
}
