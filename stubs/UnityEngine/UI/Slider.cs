// Stand-in for Unity's UI Slider (the engine does not run here).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>value is clamped to minValue..maxValue (default 0..1) and fires onValueChanged when it changes.</summary>
    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        private float m_Value;
        public float minValue = 0f;
        public float maxValue = 1f;
        public SliderEvent onValueChanged = new SliderEvent();

        public float value
        {
            get => m_Value;
            set
            {
                float now = Mathf.Clamp(value, minValue, maxValue);
                if (now == m_Value) return;
                m_Value = now;
                onValueChanged.Invoke(now);
            }
        }
    }
}
