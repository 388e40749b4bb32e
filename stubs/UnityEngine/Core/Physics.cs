// Stand-in for UnityEngine.Physics and Gizmos: overlap queries over the live colliders; gizmos draw only in an editor, which is not here.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        // Enabled colliders on active objects of the masked layers whose bounds reach into the sphere.
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            var hits = new List<Collider>();
            foreach (Component c in Engine.s_components)
            {
                var col = c as Collider;
                if (col == null || col.m_destroyed || !col.enabled || !col.gameObject.activeInHierarchy) continue;
                if ((layerMask & (1 << col.gameObject.layer)) == 0) continue;
                if (Vector3.Distance(col.Center, position) <= radius + col.Extent) hits.Add(col);
            }
            return hits.ToArray();
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
