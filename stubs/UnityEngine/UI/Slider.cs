// Stand-in for UnityEngine.UI.Slider: a value kept within 0..1.
namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        private float m_Value;
        private RectTransform m_FillRect;

        /// <summary>
        /// Unlike Unity, the range is fixed at 0..1 and no onValueChanged is raised.
        /// </summary>
        public float value { get => m_Value; set => m_Value = Mathf.Clamp01(value); }

        public RectTransform fillRect { get => PrefabPart(ref m_FillRect, "Fill Area/Fill"); set => m_FillRect = value; }

        protected internal override void CopyFrom(Component source)
        {
            base.CopyFrom(source);
            var s = (Slider)source;
            m_Value = s.m_Value;
            m_FillRect = s.m_FillRect;
        }
    }
}
