// Stand-in for UnityEngine.EventSystems.BaseEventData/PointerEventData: the data passed to pointer handlers.
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// lastPress has no setter here, so it is always null, unlike Unity's PointerEventData.
    /// </summary>
    public class BaseEventData
    {
        protected readonly EventSystem m_EventSystem;

        public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public InputButton button { get; set; }
        public bool dragging { get; set; }
        public bool eligibleForClick { get; set; }
        public Camera enterEventCamera { get; set; }

        public GameObject lastPress { get; }
    }
}
