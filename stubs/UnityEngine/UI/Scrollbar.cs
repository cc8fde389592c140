// Stand-in for Unity's UI Scrollbar (the engine does not run here).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>value (0..1) fires onValueChanged when it changes; size is the handle size (0..1).</summary>
    public class Scrollbar : Selectable
    {
        [Serializable] public class ScrollEvent : UnityEvent<float> { }

        [SerializeField] private float m_Value;
        [SerializeField] private float m_Size = 0.2f;
        [SerializeField] private ScrollEvent m_OnValueChanged = new ScrollEvent();

        public ScrollEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public float size { get => m_Size; set => m_Size = Mathf.Clamp(value, 0f, 1f); }

        public float value
        {
            get => m_Value;
            set
            {
                float now = Mathf.Clamp(value, 0f, 1f);
                if (now == m_Value) return;
                m_Value = now;
                m_OnValueChanged.Invoke(now);
            }
        }

        public void SetValueWithoutNotify(float input) => m_Value = Mathf.Clamp(input, 0f, 1f);
    }
}
