// Stand-in for the game engine's LayerMask (UnityEngine): a 32-bit layer mask and the layer-name table.
using System;

namespace UnityEngine
{
    public struct LayerMask
    {
        // The project's layer names by index; the engine's built-in defaults, settable by the host.
        internal static string[] layerNames = { "Default", "TransparentFX", "Ignore Raycast", "", "Water",
            "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" };

        int _mask;

        public int value { get { return _mask; } set { _mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask._mask; }
        public static implicit operator LayerMask(int mask) { LayerMask m; m._mask = mask; return m; }

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            return Array.IndexOf(layerNames, layerName);
        }
    }
}
