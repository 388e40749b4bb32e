// Stand-in for UnityEngine.UI.InputField: the edited text, its limit, and the change and end-edit events.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        private string m_Text = "";
        private int m_CharacterLimit;
        private bool m_AllowInput;
        private SubmitEvent m_OnEndEdit = new SubmitEvent();
        private OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        // Setting a different text cuts it to characterLimit (0 = none) and raises onValueChanged.
        public string text
        {
            get => m_Text;
            set
            {
                value = (value ?? "").Replace("\0", "");
                if (m_CharacterLimit > 0 && value.Length > m_CharacterLimit) value = value.Substring(0, m_CharacterLimit);
                if (m_Text == value) return;
                m_Text = value;
                m_OnValueChanged.Invoke(m_Text);
            }
        }

        public int characterLimit { get => m_CharacterLimit; set => m_CharacterLimit = Math.Max(0, value); }
        public SubmitEvent onEndEdit { get => m_OnEndEdit; set => m_OnEndEdit = value; }
        public OnChangeEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        // Focuses the field (and selects it in the event system) when it is active and interactable.
        public void ActivateInputField()
        {
            if (!IsActive() || !IsInteractable()) return;
            m_AllowInput = true;
            EventSystem.current.SetSelectedGameObject(gameObject);
        }

        // Ends editing of a focused field: raises onEndEdit with the text.
        public void DeactivateInputField()
        {
            if (!m_AllowInput) return;
            m_AllowInput = false;
            EventSystem es = EventSystem.current;
            if (es.currentSelectedGameObject == gameObject) es.SetSelectedGameObject(null);
            m_OnEndEdit.Invoke(m_Text);
        }

        private void OnDisable() => DeactivateInputField();

        protected internal override void CopyFrom(Component source)
        {
            base.CopyFrom(source);
            var s = (InputField)source;
            m_Text = s.m_Text;
            m_CharacterLimit = s.m_CharacterLimit;
        }
    }
}
