// Stand-in for UnityEngine.UI.Slider: a value kept within minValue..maxValue.
namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        private float m_MinValue;
        private float m_MaxValue = 1f;
        private float m_Value;
        private RectTransform m_FillRect;

        public float minValue { get => m_MinValue; set { m_MinValue = value; m_Value = ClampValue(m_Value); } }
        public float maxValue { get => m_MaxValue; set { m_MaxValue = value; m_Value = ClampValue(m_Value); } }
        public float value { get => m_Value; set => m_Value = ClampValue(value); }

        public RectTransform fillRect { get => PrefabPart(ref m_FillRect, "Fill Area/Fill"); set => m_FillRect = value; }

        private float ClampValue(float v) => Mathf.Clamp(v, m_MinValue, m_MaxValue);

        protected internal override void CopyFrom(Component source)
        {
            base.CopyFrom(source);
            var s = (Slider)source;
            m_MinValue = s.m_MinValue;
            m_MaxValue = s.m_MaxValue;
            m_Value = s.m_Value;
            m_FillRect = s.m_FillRect;
        }
    }
}
