// Stand-in for UnityEngine.UI's controls (InputField, Slider, ScrollRect, Toggle, LayoutRebuilder): values and their change events.
using System.Globalization;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>Text entry; the host types into it (EngineHost.Type).</summary>
    public class InputField : MonoBehaviour
    {
        /// <summary>Raised with the text when editing ends.</summary>
        public class SubmitEvent : UnityEvent<string> { }

        private string m_Text = "";
        private readonly SubmitEvent m_OnEndEdit = new SubmitEvent();

        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } }
        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }
        protected internal override string ShownValue { get { return m_Text; } }
    }

    /// <summary>A value between minValue and maxValue; dragging moves it across the slider's width.</summary>
    public class Slider : MonoBehaviour, IDragHandler
    {
        /// <summary>Raised with the new value.</summary>
        public class SliderEvent : UnityEvent<float> { }

        private float m_MinValue;
        private float m_MaxValue = 1f;
        private float m_Value;
        private readonly SliderEvent m_OnValueChanged = new SliderEvent();

        public SliderEvent onValueChanged { get { return m_OnValueChanged; } }
        public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value); } }
        public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value); } }
        public float value { get { return m_Value; } set { Set(value); } }

        private void Set(float input)
        {
            float newValue = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (newValue == m_Value) return;
            m_Value = newValue;
            m_OnValueChanged.Invoke(newValue);
        }

        /// <summary>A drag across the slider's whole width spans the range.</summary>
        public void OnDrag(PointerEventData eventData)
        {
            float width = ((RectTransform)transform).sizeDelta.x;
            if (width > 0f) value = m_Value + eventData.delta.x / width * (m_MaxValue - m_MinValue);
        }
        protected internal override string ShownValue { get { return m_Value.ToString("0.###", CultureInfo.InvariantCulture); } }
    }

    /// <summary>A scroll view's position, 0..1 on each axis (vertical 1 = top).</summary>
    public class ScrollRect : MonoBehaviour
    {
        /// <summary>Raised with the normalized position.</summary>
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        private Vector2 m_NormalizedPosition = new Vector2(0f, 1f);
        private readonly ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } }
        public float horizontalNormalizedPosition { get { return m_NormalizedPosition.x; } set { Set(new Vector2(value, m_NormalizedPosition.y)); } }
        public float verticalNormalizedPosition { get { return m_NormalizedPosition.y; } set { Set(new Vector2(m_NormalizedPosition.x, value)); } }

        private void Set(Vector2 position)
        {
            position = new Vector2(Mathf.Clamp01(position.x), Mathf.Clamp01(position.y));
            if (position == m_NormalizedPosition) return;
            m_NormalizedPosition = position;
            m_OnValueChanged.Invoke(position);
        }
    }

    /// <summary>An on/off switch; a click flips it.</summary>
    public class Toggle : MonoBehaviour, IPointerClickHandler
    {
        private bool m_IsOn;

        public bool isOn
        {
            get { return m_IsOn; }
            set { m_IsOn = value; }
        }

        public void OnPointerClick(PointerEventData eventData) { isOn = !m_IsOn; }
        protected internal override string ShownValue { get { return m_IsOn ? "on" : "off"; } }
    }

    /// <summary>Layout is not computed here (nothing is drawn), so a rebuild has nothing to do.</summary>
    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}
