// Stand-in for UnityEngine's rendering (Renderer, Material, Shader, textures, Sprite, Mesh, Camera, Light, LineRenderer, ReflectionProbe, QualitySettings; Unity is not here): nothing is drawn, values are held, cameras map screen and world with a plain projection.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new();
        /// <summary>
        /// Any name gives a shader here, made on first request and reused after that; Unity returns
        /// null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name)
        {
            if (!found.TryGetValue(name, out var s) || s == null) found[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        Color[] pixels;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        Color[] Pixels => pixels ??= Enumerable.Repeat(Color.white, Math.Max(0, width * height)).ToArray();
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) Pixels[y * width + x] = c; }
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
        }
        /// <summary>
        /// Nothing is uploaded here, and the pixels stay only in the array above; Unity sends
        /// pending pixel changes to the GPU.
        /// </summary>
        public void Apply() { }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
        public int depth { get; set; }
        public int antiAliasing { get; set; } = 1;
    }

    public class Sprite : Object { }

    public class Mesh : Object
    {
        public Bounds bounds { get; set; } = new Bounds(Vector3.zero, Vector3.one);
    }

    public class Material : Object
    {
        sealed class Prop { public string key; public object value; }
        readonly List<Prop> props = new();

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (var p in source.props) props.Add(new Prop { key = p.key, value = p.value });
        }
        public Shader shader { get; set; }

        object Get(string key) => props.FirstOrDefault(p => p.key == key)?.value;
        void Set(string key, object value)
        {
            var p = props.FirstOrDefault(x => x.key == key);
            if (p == null) props.Add(new Prop { key = key, value = value }); else p.value = value;
        }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public void SetColor(string name, Color value) => Set(name, value);
        public Color GetColor(string name) => Get(name) is Color c ? c : Color.white;
        public void SetFloat(string name, float value) => Set(name, value);
        public float GetFloat(string name) => Get(name) is float f ? f : 0f;
        public void SetTexture(string name, Texture value) => Set(name, value);
        public Texture GetTexture(string name) => Get(name) as Texture;
    }

    public class Renderer : Component
    {
        Material[] shared = new Material[0];
        bool instanced;
        public bool enabled { get; set; } = true;

        public Material[] sharedMaterials { get => (Material[])shared.Clone(); set { shared = (Material[])(value ?? new Material[0]).Clone(); instanced = false; } }
        public Material[] materials
        {
            get
            {
                if (!instanced)
                {
                    shared = shared.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray();
                    instanced = true;
                }
                return (Material[])shared.Clone();
            }
            set { shared = (Material[])(value ?? new Material[0]).Clone(); instanced = true; }
        }
        public Material material { get => materials.FirstOrDefault(); set => SetFirst(value, true); }
        void SetFirst(Material m, bool inst)
        {
            if (shared.Length == 0) shared = new Material[1];
            shared[0] = m;
            instanced = inst;
        }

        protected virtual Bounds LocalBounds => GetComponent<MeshFilter>()?.sharedMesh?.bounds ?? new Bounds(Vector3.zero, Vector3.one);
        public Bounds bounds
        {
            get
            {
                var l = LocalBounds;
                var b = new Bounds(transform.TransformPoint(l.min), Vector3.zero);
                for (int i = 1; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(new Vector3((i & 1) != 0 ? l.max.x : l.min.x, (i & 2) != 0 ? l.max.y : l.min.y, (i & 4) != 0 ? l.max.z : l.min.z)));
                return b;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
        protected override Bounds LocalBounds => sharedMesh?.bounds ?? base.LocalBounds;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[0];
        public int positionCount { get => points.Length; set => Array.Resize(ref points, Math.Max(0, value)); }
        public void SetPosition(int index, Vector3 position) => points[index] = position;
        public Vector3 GetPosition(int index) => points[index];
    }

    public class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class ReflectionProbe : Behaviour
    {
        int renders;
        public int RenderProbe() => ++renders;
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// If no live camera is tagged MainCamera, this falls back to the first live camera of any
        /// tag; Unity returns null in that case.
        /// </summary>
        public static Camera main
        {
            get
            {
                var live = Engine.behaviours.OfType<Camera>().Where(c => c.live && !c.destroyed).ToList();
                return live.FirstOrDefault(c => c.gameObject.tag == "MainCamera") ?? live.FirstOrDefault();
            }
        }

        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public RenderTexture targetTexture { get; set; }
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        /// <summary>
        /// This stays the identity unless set, and is not derived from fieldOfView, aspect or the
        /// clip planes as in Unity. The screen and world mapping below never reads it.
        /// </summary>
        public Matrix4x4 projectionMatrix { get; set; } = Matrix4x4.identity;
        public Matrix4x4 nonJitteredProjectionMatrix { get; set; } = Matrix4x4.identity;

        Rect PixelRect => targetTexture != null ? new Rect(0, 0, targetTexture.width, targetTexture.height)
            : new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height);
        public int pixelWidth => (int)PixelRect.width;
        public int pixelHeight => (int)PixelRect.height;
        public float aspect => PixelRect.height > 0 ? PixelRect.width / PixelRect.height : 1f;

        // Half extents of the view at distance z (world units along forward).
        Vector2 Half(float z)
        {
            float h = orthographic ? orthographicSize : MathF.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z;
            return new Vector2(h * aspect, h);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var r = PixelRect;
            var half = Half(p.z);
            float nx = (p.x - r.x) / r.width * 2f - 1f, ny = (p.y - r.y) / r.height * 2f - 1f;
            return transform.position + transform.rotation * new Vector3(nx * half.x, ny * half.y, p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var r = PixelRect;
            var local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            var half = Half(local.z);
            float nx = half.x != 0 ? local.x / half.x : 0f, ny = half.y != 0 ? local.y / half.y : 0f;
            return new Vector3(r.x + (nx + 1f) * 0.5f * r.width, r.y + (ny + 1f) * 0.5f * r.height, local.z);
        }
        public Ray ScreenPointToRay(Vector3 p)
        {
            var origin = ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane));
            return new Ray(origin, orthographic ? transform.forward : origin - transform.position);
        }
    }

    public static class QualitySettings
    {
        public static string[] names => new[] { "Low", "Medium", "High" };
        /// <summary>
        /// This changes nothing here, while Unity switches the active quality level; the names
        /// above are a fixed list of three.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { }
        public static int antiAliasing { get; set; }
    }
}
