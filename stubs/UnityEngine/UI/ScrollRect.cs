// Stand-in for UnityEngine.UI.ScrollRect: moves its content by drags and normalized positions, with elastic edges.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    // The content is taken as anchored at the view's top-left: x runs 0..-hidden width, y runs 0..hidden height,
    // where hidden = content size - view size (sizeDelta).
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        /// <summary>
        /// Fixed here and always elastic; Unity's elasticity field is settable (default 0.1), and
        /// Unity also offers Clamped and Unrestricted movement types.
        /// </summary>
        private const float Elasticity = 0.1f;

        private RectTransform m_Content;
        private bool m_Horizontal = true;
        private bool m_Vertical = true;
        private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        private Vector2 m_FreePosition;
        private Vector2 m_PointerStartLocalCursor;
        private Vector2 m_ContentStartPosition;
        private bool m_Dragging;
        private Vector2 m_Velocity;
        private Vector2 m_PrevPosition, m_PrevContentSize, m_PrevViewSize;

        public RectTransform content { get => PrefabPart(ref m_Content, "Viewport/Content"); set => m_Content = value; }
        public bool horizontal { get => m_Horizontal; set => m_Horizontal = value; }
        public bool vertical { get => m_Vertical; set => m_Vertical = value; }
        public ScrollRectEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        private Vector2 ContentPosition
        {
            get { RectTransform c = content; return c != null ? c.anchoredPosition : m_FreePosition; }
            set { RectTransform c = content; if (c != null) c.anchoredPosition = value; else m_FreePosition = value; }
        }

        /// <summary>
        /// The view is this object's own rect; Unity uses the viewport rect when one is assigned.
        /// </summary>
        private Vector2 ViewSize { get { RectTransform r = transform as RectTransform; return r != null ? r.sizeDelta : Vector2.zero; } }
        private Vector2 ContentSize { get { RectTransform c = content; return c != null ? c.sizeDelta : Vector2.zero; } }

        // How far the content reaches past the view on each axis (0 when it fits).
        private Vector2 Hidden
        {
            get
            {
                Vector2 d = ContentSize - ViewSize;
                return new Vector2(Mathf.Max(d.x, 0f), Mathf.Max(d.y, 0f));
            }
        }

        public float horizontalNormalizedPosition
        {
            get { float h = Hidden.x, x = ContentPosition.x; return h <= 0f ? (x < 0f ? 1f : 0f) : -x / h; }
            set { Vector2 p = ContentPosition; p.x = -value * Hidden.x; ContentPosition = p; }
        }

        public float verticalNormalizedPosition
        {
            get { float h = Hidden.y, y = ContentPosition.y; return h <= 0f ? (y < 0f ? 1f : 0f) : 1f - y / h; }
            set { Vector2 p = ContentPosition; p.y = (1f - value) * Hidden.y; ContentPosition = p; }
        }

        public Vector2 normalizedPosition
        {
            get => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);
            set { horizontalNormalizedPosition = value.x; verticalNormalizedPosition = value.y; }
        }

        // The move that brings content at pos back inside its range.
        private Vector2 Offset(Vector2 pos)
        {
            Vector2 h = Hidden, o = Vector2.zero;
            if (m_Horizontal) o.x = pos.x > 0f ? -pos.x : (pos.x < -h.x ? -h.x - pos.x : 0f);
            if (m_Vertical) o.y = pos.y < 0f ? -pos.y : (pos.y > h.y ? h.y - pos.y : 0f);
            return o;
        }

        private static float RubberDelta(float overStretching, float viewSize) =>
            viewSize <= 0f ? overStretching : (1f - 1f / (Mathf.Abs(overStretching) * 0.55f / viewSize + 1f)) * viewSize * Mathf.Sign(overStretching);

        private bool LocalCursor(PointerEventData eventData, out Vector2 local) =>
            RectTransformUtility.ScreenPointToLocalPointInRectangle(transform as RectTransform, eventData.position, eventData.enterEventCamera, out local);

        /// <summary>
        /// Unlike Unity, there is no scroll-wheel handler or scrollbar link; only drags and the
        /// normalized positions move content.
        /// </summary>
        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive()) return;
            if (!LocalCursor(eventData, out m_PointerStartLocalCursor)) return;
            m_ContentStartPosition = ContentPosition;
            m_Velocity = Vector2.zero;
            m_Dragging = true;
        }

        // Content follows the pointer; past an edge it stretches like a rubber band.
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive()) return;
            if (!LocalCursor(eventData, out Vector2 localCursor)) return;
            Vector2 current = ContentPosition;
            Vector2 position = m_ContentStartPosition + (localCursor - m_PointerStartLocalCursor);
            Vector2 offset = Offset(position);
            Vector2 view = ViewSize;
            if (offset.x != 0f) position.x = position.x + offset.x - RubberDelta(offset.x, view.x);
            if (offset.y != 0f) position.y = position.y + offset.y - RubberDelta(offset.y, view.y);
            if (!m_Horizontal) position.x = current.x;
            if (!m_Vertical) position.y = current.y;
            ContentPosition = position;
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            m_Dragging = false;
        }

        // Springs over-stretched content back, then raises onValueChanged when position or sizes changed.
        protected virtual void LateUpdate()
        {
            if (content == null) return;
            Vector2 position = ContentPosition;
            Vector2 offset = Offset(position);
            // Unlike Unity, released content keeps no inertia: it only springs back when out of
            // range, snapping home once less than half a unit off.
            if (!m_Dragging && offset != Vector2.zero)
            {
                float vx = m_Velocity.x, vy = m_Velocity.y;
                position.x = Mathf.Abs(offset.x) < 0.5f ? position.x + offset.x : Mathf.SmoothDamp(position.x, position.x + offset.x, ref vx, Elasticity);
                position.y = Mathf.Abs(offset.y) < 0.5f ? position.y + offset.y : Mathf.SmoothDamp(position.y, position.y + offset.y, ref vy, Elasticity);
                m_Velocity = new Vector2(offset.x == 0f ? 0f : vx, offset.y == 0f ? 0f : vy);
                ContentPosition = position;
            }
            else if (offset == Vector2.zero)
            {
                m_Velocity = Vector2.zero;
            }
            if (ContentPosition != m_PrevPosition || ContentSize != m_PrevContentSize || ViewSize != m_PrevViewSize)
            {
                m_OnValueChanged.Invoke(normalizedPosition);
                UpdatePrevData();
            }
        }

        // After layout (PostLayout) the current state is taken as seen, so it raises no onValueChanged.
        public virtual void Rebuild(CanvasUpdate executing)
        {
            if (executing == CanvasUpdate.PostLayout) UpdatePrevData();
        }

        private void UpdatePrevData()
        {
            m_PrevPosition = ContentPosition;
            m_PrevContentSize = ContentSize;
            m_PrevViewSize = ViewSize;
        }

        private void OnEnable() => UpdatePrevData();

        protected internal override void CopyFrom(Component source)
        {
            base.CopyFrom(source);
            var s = (ScrollRect)source;
            m_Content = s.m_Content;
            m_Horizontal = s.m_Horizontal;
            m_Vertical = s.m_Vertical;
            m_FreePosition = s.m_FreePosition;
        }
    }
}
