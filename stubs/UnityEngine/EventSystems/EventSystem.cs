// Stand-in for UnityEngine.EventSystems.EventSystem: the current event system and its selected object.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_EventSystems = new List<EventSystem>();
        private GameObject m_CurrentSelected;

        // A scene always holds one; when none is enabled, one is made on a new "EventSystem" object.
        public static EventSystem current
        {
            get
            {
                s_EventSystems.RemoveAll(e => e == null);
                if (s_EventSystems.Count == 0)
                {
                    EventSystem made = new GameObject("EventSystem").AddComponent<EventSystem>();
                    if (!s_EventSystems.Contains(made)) s_EventSystems.Insert(0, made);
                }
                return s_EventSystems[0];
            }
        }

        public GameObject currentSelectedGameObject => m_CurrentSelected;

        public void SetSelectedGameObject(GameObject selected) => m_CurrentSelected = selected;

        private void OnEnable()
        {
            if (!s_EventSystems.Contains(this)) s_EventSystems.Add(this);
        }

        private void OnDisable() => s_EventSystems.Remove(this);
    }
}
