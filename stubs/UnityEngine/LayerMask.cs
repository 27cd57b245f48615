// Stand-in for the Unity engine: LayerMask.NameToLayer; the project's layer settings are not here, so a new layer name gets the next user layer (8 up).
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        private static readonly Dictionary<string, int> sLayers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
        };

        public static int NameToLayer(string layerName)
        {
            int layer;
            if (sLayers.TryGetValue(layerName, out layer)) return layer;
            layer = 8;
            foreach (int used in sLayers.Values)
            {
                if (used >= layer) layer = used + 1;
            }
            if (layer > 31) return -1;
            sLayers[layerName] = layer;
            return layer;
        }
    }
}
