// Stand-in for UnityEngine.UI.Text: a label's string and size.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        private string m_Text = "";
        private int m_FontSize = 14;

        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
        public int fontSize { get => m_FontSize; set => m_FontSize = value; }

        // Height of the laid-out text: lines (explicit and wrapped at the rect's width) times the font size;
        // wide (CJK) characters take a full font size of width, others half.
        public virtual float preferredHeight
        {
            get
            {
                if (m_Text.Length == 0) return 0f;
                float width = rectTransform != null ? rectTransform.sizeDelta.x : 0f;
                int lines = 0;
                foreach (string line in m_Text.Split('\n'))
                {
                    float w = 0f;
                    foreach (char c in line) w += c >= 0x2E80 ? m_FontSize : m_FontSize * 0.5f;
                    lines += width > 0f && w > width ? (int)System.Math.Ceiling(w / width) : 1;
                }
                return lines * m_FontSize;
            }
        }

        protected internal override void CopyFrom(Component source)
        {
            base.CopyFrom(source);
            var s = (Text)source;
            m_Text = s.m_Text;
            m_FontSize = s.m_FontSize;
        }
    }
}
