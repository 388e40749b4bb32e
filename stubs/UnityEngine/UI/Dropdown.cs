// Stand-in for UnityEngine.UI.Dropdown: its options, the chosen value, the caption and onValueChanged.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>
    /// No list is shown or opened; only setting value raises onValueChanged.
    /// </summary>
    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public string text;
            public Sprite image;

            public OptionData() { }
            public OptionData(string text) { this.text = text; }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        private List<OptionData> m_Options = new List<OptionData>();
        private int m_Value;
        private DropdownEvent m_OnValueChanged = new DropdownEvent();
        private RectTransform m_Template;
        private Text m_CaptionText;
        private Text m_ItemText;

        public List<OptionData> options { get => m_Options; set { m_Options = value; RefreshShownValue(); } }

        // Choosing a different index (clamped to the options) updates the caption and raises onValueChanged.
        public int value
        {
            get => m_Value;
            set
            {
                if (m_Options.Count == 0) return;
                // The index is clamped before the comparison, so with two options and current 1,
                // setting 5 clamps to 1 and raises nothing; Unity compares 5 with 1 first, then
                // stores 1 and raises onValueChanged(1).
                value = Mathf.Clamp(value, 0, m_Options.Count - 1);
                if (value == m_Value) return;
                m_Value = value;
                RefreshShownValue();
                m_OnValueChanged.Invoke(m_Value);
            }
        }

        public DropdownEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public RectTransform template { get => PrefabPart(ref m_Template, "Template"); set => m_Template = value; }
        public Text captionText { get => PrefabPart(ref m_CaptionText, "Label"); set { m_CaptionText = value; RefreshShownValue(); } }
        public Text itemText { get => PrefabPart(ref m_ItemText, "Template/Viewport/Content/Item/Item Label"); set => m_ItemText = value; }

        public void AddOptions(List<string> options)
        {
            foreach (string s in options) m_Options.Add(new OptionData(s));
            RefreshShownValue();
        }

        public void ClearOptions()
        {
            m_Options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }

        public void RefreshShownValue()
        {
            Text caption = captionText;
            if (caption != null)
                caption.text = m_Options.Count > 0 ? m_Options[Mathf.Clamp(m_Value, 0, m_Options.Count - 1)].text : "";
        }

        protected internal override void CopyFrom(Component source)
        {
            base.CopyFrom(source);
            var s = (Dropdown)source;
            m_Options = s.m_Options.ConvertAll(o => new OptionData(o.text) { image = o.image });
            m_Value = s.m_Value;
            m_Template = s.m_Template;
            m_CaptionText = s.m_CaptionText;
            m_ItemText = s.m_ItemText;
        }
    }
}
