// Stand-in for UnityEngine's Rect, Bounds, Matrix4x4 and LayerMask (Unity is not here): plain geometry values.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public Rect(Vector2 position, Vector2 size) : this(position.x, position.y, size.x, size.y) { }
        public float xMin => Math.Min(x, x + width);
        public float xMax => Math.Max(x, x + width);
        public float yMin => Math.Min(y, y + height);
        public float yMax => Math.Max(y, y + height);
    }

    [Serializable]
    public struct Bounds
    {
        Vector3 c, e;
        public Bounds(Vector3 center, Vector3 size) { c = center; e = size * 0.5f; }
        public Vector3 center { get => c; set => c = value; }
        public Vector3 extents { get => e; set => e = value; }
        public Vector3 size { get => e * 2f; set => e = value * 0.5f; }
        public Vector3 min => c - e;
        public Vector3 max => c + e;
        void SetMinMax(Vector3 min, Vector3 max) { e = (max - min) * 0.5f; c = min + e; }
        public bool Contains(Vector3 p)
        {
            Vector3 a = min, b = max;
            return p.x >= a.x && p.x <= b.x && p.y >= a.y && p.y <= b.y && p.z >= a.z && p.z <= b.z;
        }
        public bool Intersects(Bounds o)
        {
            Vector3 a = min, b = max, oa = o.min, ob = o.max;
            return a.x <= ob.x && b.x >= oa.x && a.y <= ob.y && b.y >= oa.y && a.z <= ob.z && b.z >= oa.z;
        }
        public void Encapsulate(Vector3 p) => SetMinMax(Vector3.Min(min, p), Vector3.Max(max, p));
        public void Encapsulate(Bounds b) { Encapsulate(b.min); Encapsulate(b.max); }
        public override string ToString() => $"Center: {c}, Extents: {e}";
    }

    /// <summary>
    /// Only the diagonal is held, and nothing here reads or multiplies it; Unity's Matrix4x4 has
    /// all sixteen elements and full matrix operations.
    /// </summary>
    public struct Matrix4x4
    {
        float m00, m11, m22, m33;
        public static Matrix4x4 identity => new Matrix4x4 { m00 = 1, m11 = 1, m22 = 1, m33 = 1 };
    }

    [Serializable]
    public struct LayerMask
    {
        static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
        int m_Mask;
        public int value { get => m_Mask; set => m_Mask = value; }
        public static implicit operator int(LayerMask m) => m.m_Mask;
        public static implicit operator LayerMask(int i) => new LayerMask { m_Mask = i };
        // The project's user layers (8..31) are learned in the order the game first names them.
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            lock (names)
            {
                int i = names.IndexOf(layerName);
                if (i >= 0) return i;
                // Unity gives -1 for any name not set in the project's layers. This stub instead
                // gives such a name the next free index, until all 32 layers are used.
                if (names.Count >= 32) return -1;
                names.Add(layerName);
                return names.Count - 1;
            }
        }
    }
}
