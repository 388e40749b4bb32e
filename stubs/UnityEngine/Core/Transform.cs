// Stand-in for UnityEngine.Transform and RectTransform: the child hierarchy, '/' paths and positions.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        Vector3 m_localPosition = Vector3.zero;
        Quaternion m_localRotation = Quaternion.identity;
        Vector3 m_localScale = Vector3.one;

        internal Transform() { }

        public Transform parent
        {
            get { return m_parent; }
            set { SetParent(value, true); }
        }

        public int childCount => m_children.Count;

        public Transform GetChild(int index) => m_children[index];

        public void SetAsLastSibling()
        {
            // A root transform keeps its place here, whereas Unity moves it to the end of the
            // scene's root list.
            if (m_parent == null) return;
            m_parent.m_children.Remove(this);
            m_parent.m_children.Add(this);
        }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == m_parent) return;
            for (Transform t = p; t != null; t = t.m_parent)
                if (t == this) { Debug.LogError("SetParent: a transform cannot become its own descendant"); return; }
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool before = gameObject.activeInHierarchy;
            Detach();
            if (p != null) AttachTo(p);
            if (worldPositionStays)
            {
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
                rotation = rot;
                position = pos;
            }
            bool after = gameObject.activeInHierarchy;
            if (after && !before) Engine.Activate(gameObject);
            else if (before && !after) Engine.Deactivate(gameObject);
        }

        static float Div(float a, float b) => b == 0f ? a : a / b;

        internal void AttachTo(Transform p)
        {
            m_parent = p;
            p.m_children.Add(this);
        }

        internal void Detach()
        {
            if (m_parent != null) m_parent.m_children.Remove(this);
            m_parent = null;
        }

        public Transform Find(string n)
        {
            Transform cur = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (Transform c in cur.m_children)
                    if (!c.m_destroyed && c.gameObject.name == part) { next = c; break; }
                // Under a placeholder object, a missing child is made on the spot and the search
                // goes on, where Unity's Find returns null.
                if (next == null)
                {
                    if (!cur.gameObject.IsPlaceholder) return null;
                    var go = new GameObject(part, false);
                    go.m_placeholder = true;
                    go.m_transform.AttachTo(cur);
                    next = go.m_transform;
                }
                cur = next;
            }
            return cur;
        }

        public Transform FindChild(string n) => Find(n);

        public Vector3 localPosition
        {
            get { return m_localPosition; }
            set { m_localPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return m_localRotation; }
            set { m_localRotation = value; }
        }

        public Vector3 localScale
        {
            get { return m_localScale; }
            set { m_localScale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return m_localRotation.eulerAngles; }
            set { m_localRotation = Quaternion.Euler(value); }
        }

        internal Vector3 lossyScale => m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale);

        public Quaternion rotation
        {
            get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
            set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        public Vector3 position
        {
            get { return m_parent == null ? m_localPosition : m_parent.position + m_parent.rotation * Vector3.Scale(m_parent.lossyScale, m_localPosition); }
            set
            {
                if (m_parent == null) { m_localPosition = value; return; }
                Vector3 v = Quaternion.Inverse(m_parent.rotation) * (value - m_parent.position), s = m_parent.lossyScale;
                m_localPosition = new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
            }
        }

        protected internal override void CopyFrom(Component source)
        {
            var t = (Transform)source;
            m_localPosition = t.m_localPosition;
            m_localRotation = t.m_localRotation;
            m_localScale = t.m_localScale;
        }
    }

    public sealed class RectTransform : Transform
    {
        Vector2 m_sizeDelta = new Vector2(100f, 100f);
        Vector2 m_pivot = new Vector2(0.5f, 0.5f);

        // Anchors are taken as one point at the parent's pivot, so the anchored position is the local position.
        public Vector2 anchoredPosition
        {
            get { Vector3 p = localPosition; return new Vector2(p.x, p.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector2 sizeDelta
        {
            get { return m_sizeDelta; }
            set { m_sizeDelta = value; }
        }

        public Vector2 pivot
        {
            get { return m_pivot; }
            set { m_pivot = value; }
        }

        public Rect rect => new Rect(-m_pivot.x * m_sizeDelta.x, -m_pivot.y * m_sizeDelta.y, m_sizeDelta.x, m_sizeDelta.y);

        protected internal override void CopyFrom(Component source)
        {
            base.CopyFrom(source);
            var r = source as RectTransform;
            if (r == null) return;
            m_sizeDelta = r.m_sizeDelta;
            m_pivot = r.m_pivot;
        }
    }
}
