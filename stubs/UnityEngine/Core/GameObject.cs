// Stand-in for UnityEngine.GameObject: components, activation and placeholders for missing prefabs.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal Transform m_transform;
        internal bool m_activeSelf = true;
        internal bool m_placeholder;
        internal bool m_isAsset;
        string m_tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, true) { }

        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (Type t in components) AddComponent(t);
        }

        internal GameObject(string name, bool unused)
        {
            this.name = name;
            // Every object gets a RectTransform here, where Unity gives a plain Transform to
            // objects outside UI.
            m_transform = new RectTransform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            Engine.s_objects.Add(this);
        }

        // A blank stand-in for a prefab or scene object that is not here (see Resources, AssetBundle).
        public bool IsPlaceholder
        {
            get { return m_placeholder || (m_transform.m_parent != null && m_transform.m_parent.gameObject.IsPlaceholder); }
            set { m_placeholder = value; }
        }

        // A blank asset that is not part of the scene: never active in hierarchy, not a root.
        internal static GameObject CreatePlaceholderAsset(string name)
        {
            var go = new GameObject(name, false);
            go.m_placeholder = true;
            go.m_isAsset = true;
            return go;
        }

        public GameObject gameObject => this;
        public Transform transform => m_transform;

        public int layer { get; set; }

        public string tag
        {
            get { return m_tag; }
            set { m_tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        }

        public bool activeSelf => m_activeSelf;

        public bool activeInHierarchy
        {
            get
            {
                for (GameObject go = this; ; go = go.m_transform.m_parent.gameObject)
                {
                    if (!go.m_activeSelf || go.m_isAsset || go.m_destroyed) return false;
                    if (go.m_transform.m_parent == null) return true;
                }
            }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            bool before = activeInHierarchy;
            m_activeSelf = value;
            if (value && !before && activeInHierarchy) Engine.Activate(this);
            else if (!value && before) Engine.Deactivate(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType)) return m_transform;
            Component c = AddComponentRaw(componentType);
            if (activeInHierarchy) Engine.Wake(c);
            return c;
        }

        internal Component AddComponentRaw(Type componentType)
        {
            if (componentType.IsAbstract || !typeof(Component).IsAssignableFrom(componentType))
                throw new ArgumentException("AddComponent: " + componentType + " is not a concrete Component type");
            var c = (Component)Activator.CreateInstance(componentType, true);
            // Unity's serializer gives a script's public UnityEvent fields an empty event.
            foreach (var f in componentType.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance))
                if (typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract && f.GetValue(c) == null)
                    f.SetValue(c, Activator.CreateInstance(f.FieldType));
            c.m_gameObject = this;
            m_components.Add(c);
            Engine.s_components.Add(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
                if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
            // On a placeholder, a missing concrete component is created (and woken if active)
            // rather than returned as null as Unity's GetComponent does.
            if (IsPlaceholder && !m_destroyed && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.ContainsGenericParameters)
                return AddComponent(type);
            return null;
        }

        public T[] GetComponentsInChildren<T>()
        {
            var list = new List<T>();
            Collect(this, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> list)
        {
            if (!go.m_activeSelf) return;
            foreach (Component c in go.m_components)
                if (!c.m_destroyed && c is T) list.Add((T)(object)c);
            foreach (Transform child in go.m_transform.m_children.ToArray())
                Collect(child.gameObject, list);
        }

        public void SendMessage(string methodName, object value)
        {
            bool found = false;
            // Receivers are called even when the object is inactive, whereas Unity sends no
            // messages to inactive objects.
            foreach (Component c in m_components.ToArray())
            {
                if (c.m_destroyed || !(c is MonoBehaviour)) continue;
                found |= Engine.CallMessage(c, methodName, value);
            }
            if (!found) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }
}
