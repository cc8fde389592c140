// Stand-in for Unity's UI Slider (the engine does not run here).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>
    /// value is clamped to minValue..maxValue (default 0..1; rounded when wholeNumbers) and fires
    /// onValueChanged when the clamped value changes. The raw value is kept and clamped on reading,
    /// so a prefab may give "value" before "maxValue".
    /// </summary>
    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        [SerializeField] private float m_Value;
        [SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();
        public float minValue = 0f;
        public float maxValue = 1f;
        public bool wholeNumbers;

        public SliderEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        float Clamp(float v)
        {
            v = Mathf.Clamp(v, minValue, maxValue);
            return wholeNumbers ? (float)Math.Round(v) : v;
        }

        public virtual float value
        {
            get => Clamp(m_Value);
            set
            {
                float old = Clamp(m_Value), now = Clamp(value);
                m_Value = value;
                if (now != old) m_OnValueChanged.Invoke(now);
            }
        }

        public float normalizedValue
        {
            get => maxValue == minValue ? 0f : (value - minValue) / (maxValue - minValue);
            set => this.value = minValue + (maxValue - minValue) * value;
        }

        /// <summary>Sets value without firing onValueChanged.</summary>
        public void SetValueWithoutNotify(float input) => m_Value = Clamp(input);
    }
}
