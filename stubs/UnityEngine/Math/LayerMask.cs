// Stand-in for UnityEngine.LayerMask: Unity's built-in layers; the project's own layers (its settings are not here) take user layers 8-31 in first-asked order.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly Dictionary<string, int> s_layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 },
        };
        static int s_nextUserLayer = 8;

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            lock (s_layers)
            {
                if (s_layers.TryGetValue(layerName, out int layer)) return layer;
                if (s_nextUserLayer > 31) return -1;
                s_layers[layerName] = s_nextUserLayer;
                return s_nextUserLayer++;
            }
        }
    }
}
