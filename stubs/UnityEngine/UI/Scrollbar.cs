// Stand-in for Unity's UI Scrollbar (the engine does not run here).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>value (0..1) fires onValueChanged when it changes.</summary>
    public class Scrollbar : Selectable
    {
        [Serializable] public class ScrollEvent : UnityEvent<float> { }

        [SerializeField] private float m_Value;
        public ScrollEvent onValueChanged = new ScrollEvent();

        public float value
        {
            get => m_Value;
            set
            {
                float now = Mathf.Clamp(value, 0f, 1f);
                if (now == m_Value) return;
                m_Value = now;
                onValueChanged.Invoke(now);
            }
        }
    }
}
