// Stand-in for Unity's built-in components the scripts touch: Camera, Canvas, Renderer, Collider, BoxCollider, Animation, AnimationState, TrackedReference, Animator, TextMesh.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public RenderTexture targetTexture { get; set; }

        // The first enabled camera tagged "MainCamera" on an active object.
        public static Camera main
        {
            get
            {
                foreach (Component c in Engine.s_components)
                {
                    var cam = c as Camera;
                    if (cam != null && !cam.m_destroyed && cam.m_enabled && cam.gameObject.activeInHierarchy && cam.gameObject.tag == "MainCamera") return cam;
                }
                return null;
            }
        }

        // Orthographic projection looking along +Z: (0,0) bottom-left, (1,1) top-right, z the distance in front.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            // The projection is always orthographic here, whereas a Unity camera defaults to
            // perspective unless its orthographic flag is set.
            float aspect = targetTexture != null && targetTexture.height > 0 ? (float)targetTexture.width / targetTexture.height : (float)Screen.width / Screen.height;
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = 2f * orthographicSize, w = h * aspect;
            return new Vector3(local.x / w + 0.5f, local.y / h + 0.5f, local.z);
        }

        protected internal override void CopyFrom(Component source)
        {
            var c = (Camera)source;
            orthographicSize = c.orthographicSize;
            targetTexture = c.targetTexture;
        }
    }

    public class Canvas : Behaviour
    {
        public bool overrideSorting { get; set; }
        public int sortingOrder { get; set; }

        protected internal override void CopyFrom(Component source)
        {
            var c = (Canvas)source;
            overrideSorting = c.overrideSorting;
            sortingOrder = c.sortingOrder;
        }
    }

    public class Renderer : Component
    {
        Material[] m_shared = new Material[0];
        bool m_instanced;

        public int sortingOrder { get; set; }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_shared.Clone(); }
            set { m_shared = value == null ? new Material[0] : (Material[])value.Clone(); m_instanced = false; }
        }

        // The renderer's own copies of its shared materials, made on first use.
        public Material[] materials
        {
            get
            {
                if (!m_instanced)
                {
                    for (int i = 0; i < m_shared.Length; i++)
                        if (m_shared[i] != null) m_shared[i] = m_shared[i].CloneInstance();
                    m_instanced = true;
                }
                return (Material[])m_shared.Clone();
            }
        }

        protected internal override void CopyFrom(Component source)
        {
            var r = (Renderer)source;
            m_shared = (Material[])r.m_shared.Clone();
            sortingOrder = r.sortingOrder;
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        // Radius of a sphere around the object's position that holds the collider.
        internal virtual float Extent => 0f;
        internal virtual Vector3 Center => transform.position;

        protected internal override void CopyFrom(Component source)
        {
            var c = (Collider)source;
            enabled = c.enabled;
            isTrigger = c.isTrigger;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;

        internal override Vector3 Center => transform.position + transform.rotation * Vector3.Scale(transform.lossyScale, center);
        internal override float Extent => Vector3.Scale(transform.lossyScale, size).magnitude * 0.5f;

        protected internal override void CopyFrom(Component source)
        {
            base.CopyFrom(source);
            var b = (BoxCollider)source;
            center = b.center;
            size = b.size;
        }
    }

    public class TrackedReference { }

    public sealed class AnimationState : TrackedReference
    {
        public float speed { get; set; } = 1f;
        public float time { get; set; }
    }

    // The clips are not here: each one plays for ClipLength seconds of game time at its state's speed.
    public class Animation : Behaviour
    {
        internal const float ClipLength = 1f;
        readonly Dictionary<string, AnimationState> m_states = new Dictionary<string, AnimationState>();
        internal string m_playing;

        public AnimationState this[string name]
        {
            get
            {
                AnimationState s;
                // An unknown name gets a new state here, created and stored on first lookup;
                // Unity's indexer returns null for a name with no state.
                if (!m_states.TryGetValue(name, out s)) m_states[name] = s = new AnimationState();
                return s;
            }
        }

        public bool isPlaying => m_playing != null;

        // Plays the default clip (named after the object).
        public bool Play() => Play(name);

        /// <summary>
        /// This overload always returns true and makes a state for any name; Unity's Play returns
        /// false when no clip of that name can be played.
        /// </summary>
        public bool Play(string animation)
        {
            m_playing = animation;
            this[animation].time = 0f;
            return true;
        }

        public void Rewind()
        {
            foreach (AnimationState s in m_states.Values) s.time = 0f;
        }

        // Applies the current state; there is no animated pose to apply here.
        public void Sample() { }

        void Update()
        {
            if (m_playing == null) return;
            AnimationState s = this[m_playing];
            s.time += Time.deltaTime * s.speed;
            if (s.time >= ClipLength || s.time < 0f) m_playing = null;
        }
    }

    public class Animator : Behaviour
    {
        internal string m_state;

        /// <summary>
        /// Only the state name is stored and nothing is evaluated; Unity's Animator switches its
        /// state machine to that state.
        /// </summary>
        public void Play(string stateName) { m_state = stateName; }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";

        protected internal override void CopyFrom(Component source) { text = ((TextMesh)source).text; }
    }
}
