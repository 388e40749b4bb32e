// Stand-in for UnityEngine.UI.Toggle: an on/off control that raises onValueChanged and keeps its ToggleGroup exclusive.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();

        private bool m_IsOn;
        private ToggleGroup m_Group;

        public bool isOn { get => m_IsOn; set => Set(value); }

        public ToggleGroup group { get => m_Group; set => SetToggleGroup(value, true); }

        /// <summary>
        /// Unlike Unity, the group's own enabled state is not checked, no graphic effect plays, and
        /// no variant skips onValueChanged.
        /// </summary>
        private void Set(bool value)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            // In an active group without allowSwitchOff the last toggle on cannot be turned off.
            if (m_Group != null && IsActive() && (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff)))
            {
                m_IsOn = true;
                m_Group.NotifyToggleOn(this);
            }
            onValueChanged.Invoke(m_IsOn);
        }

        private void SetToggleGroup(ToggleGroup newGroup, bool setMemberValue)
        {
            ToggleGroup oldGroup = m_Group;
            if (m_Group != null) m_Group.UnregisterToggle(this);
            if (setMemberValue) m_Group = newGroup;
            if (newGroup != null && IsActive()) newGroup.RegisterToggle(this);
            if (newGroup != null && newGroup != oldGroup && m_IsOn && IsActive()) newGroup.NotifyToggleOn(this);
        }

        private void OnEnable() => SetToggleGroup(m_Group, false);

        private void OnDisable() => SetToggleGroup(null, false);

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (!IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }

        protected internal override void CopyFrom(Component source)
        {
            base.CopyFrom(source);
            var s = (Toggle)source;
            m_IsOn = s.m_IsOn;
            m_Group = s.m_Group;
        }
    }
}
