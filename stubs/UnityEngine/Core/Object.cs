// Stand-in for UnityEngine.Object: names, destroyed-is-null comparison, Instantiate and deferred Destroy.
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        string m_name = "";
        internal bool m_destroyed;
        internal bool m_destroyPending;

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName() => m_name;
        internal virtual void SetName(string value) { m_name = value ?? ""; }

        static bool IsNull(Object o) => (object)o == null || o.m_destroyed;

        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            if (xn || yn) return xn && yn;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public static implicit operator bool(Object exists) => !IsNull(exists);

        public override bool Equals(object other)
        {
            if (other == null) return m_destroyed;
            return ReferenceEquals(this, other) && !m_destroyed;
        }

        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static Object Instantiate(Object original)
        {
            if (IsNull(original)) throw new System.ArgumentException("The Object you want to instantiate is null.");
            var go = original as GameObject;
            if (go != null) return Cloner.Clone(go);
            var comp = original as Component;
            if (comp != null)
            {
                int index = comp.gameObject.m_components.IndexOf(comp);
                GameObject clone = Cloner.Clone(comp.gameObject);
                return clone.m_components[index];
            }
            // A shallow copy, so arrays and lists stay shared with the original, whereas Unity's
            // Instantiate gives the clone its own copies of serialized data.
            var copy = (Object)original.MemberwiseClone();
            copy.m_name = original.name + "(Clone)";
            copy.m_destroyPending = false;
            return copy;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

        public static void Destroy(Object obj)
        {
            if (IsNull(obj) || obj.m_destroyPending) return;
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            obj.m_destroyPending = true;
            Engine.s_pendingDestroy.Add(obj);
        }

        public static Object FindObjectOfType(System.Type type)
        {
            foreach (Component c in Engine.s_components)
                if (!c.m_destroyed && type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy)
                    return c;
            return null;
        }

        // Destroys at once: used at the end of the frame and by Engine.Init.
        internal static void DestroyNow(Object obj)
        {
            if (obj.m_destroyed) return;
            var go = obj as GameObject;
            if (go != null) { Engine.DestroyGameObject(go); return; }
            var comp = obj as Component;
            if (comp != null) { Engine.DestroyComponent(comp, true); return; }
            obj.m_destroyed = true;
        }
    }

    // Clones a GameObject hierarchy as Instantiate does.
    static class Cloner
    {
        internal static GameObject Clone(GameObject source)
        {
            var map = new Dictionary<Object, Object>();
            var built = new List<KeyValuePair<Component, Component>>();
            GameObject root = Copy(source, null, map, built);
            root.name = source.name + "(Clone)";
            foreach (var pair in built)
            {
                // Components from other assemblies, such as game scripts, are skipped, so their
                // field values are not copied or remapped into the clone, whereas Unity copies the
                // serialized fields of every script.
                if (pair.Key.GetType().Assembly != typeof(Object).Assembly) continue;
                pair.Value.CopyFrom(pair.Key);
                Remap(pair.Value, map);
            }
            if (root.activeInHierarchy) Engine.Activate(root);
            return root;
        }

        static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> built)
        {
            var go = new GameObject(source.name, false);
            go.m_activeSelf = source.m_activeSelf;
            go.m_placeholder = source.IsPlaceholder;
            go.layer = source.layer;
            go.tag = source.tag;
            map[source] = go;
            RectTransform st = (RectTransform)source.transform, t = (RectTransform)go.transform;
            map[st] = t;
            t.CopyFrom(st);
            if (parent != null) t.AttachTo(parent);
            foreach (Component c in source.m_components.ToArray())
            {
                if (c is Transform || c.m_destroyed) continue;
                Component copy = go.AddComponentRaw(c.GetType());
                var sb = c as Behaviour;
                if (sb != null) ((Behaviour)copy).m_enabled = sb.m_enabled;
                map[c] = copy;
                built.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in st.m_children.ToArray())
                if (!child.m_destroyed) Copy(child.gameObject, t, map, built);
            return go;
        }

        // Points references to objects inside the cloned hierarchy at their copies.
        static void Remap(Component copy, Dictionary<Object, Object> map)
        {
            for (System.Type type = copy.GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                    var value = f.GetValue(copy) as Object;
                    Object mapped;
                    if ((object)value != null && map.TryGetValue(value, out mapped) && f.FieldType.IsInstanceOfType(mapped))
                        f.SetValue(copy, mapped);
                }
            }
        }
    }
}
