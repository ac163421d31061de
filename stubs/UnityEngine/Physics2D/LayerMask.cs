// Stand-in for Unity's LayerMask: a 32-bit layer mask and the layer name table. The host names its
// layers with SetLayerName, as the project's tag manager would.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        static readonly string[] s_names = NewTable();

        int m_Mask;

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }

        /// <summary>The layer index of the named layer, or -1 when no layer has that name.</summary>
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            for (int i = 0; i < s_names.Length; i++)
                if (s_names[i] == layerName) return i;
            return -1;
        }

        /// <summary>The mask of the named layers; unknown names add nothing.</summary>
        public static int GetMask(params string[] layerNames)
        {
            if (layerNames == null) throw new ArgumentNullException("layerNames");
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer != -1) mask |= 1 << layer;
            }
            return mask;
        }

        /// <summary>Not a Unity API: names a user layer (8 to 31 in Unity; any index 0-31 here), as
        /// the project's tag manager would. Null or empty clears the name.</summary>
        public static void SetLayerName(int layer, string layerName)
        {
            if (layer < 0 || layer >= s_names.Length) throw new ArgumentOutOfRangeException("layer", "Layers go from 0 to 31");
            s_names[layer] = string.IsNullOrEmpty(layerName) ? null : layerName;
        }

        static string[] NewTable()
        {
            string[] names = new string[32];
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
            return names;
        }
    }
}
