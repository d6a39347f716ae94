// Stand-in for Unity UI's Graphic, Text and Image, and UnityEngine's Canvas, CanvasGroup and Font (Unity is not here): they hold their values; the mesh is rebuilt when dirtied, nothing is drawn.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class Font : Object { }

    public sealed class Canvas : Behaviour { }

    public sealed class CanvasGroup : Behaviour
    {
        float alphaField = 1f;
        public float alpha { get => alphaField; set => alphaField = Mathf.Clamp01(value); }
        public bool interactable { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }
}

namespace UnityEngine.UI
{
    public class VertexHelper
    {
        internal readonly List<Vector3> positions = new();
        internal readonly List<Color> colors = new();
        public void Clear() { positions.Clear(); colors.Clear(); }
        internal void AddVert(Vector3 position, Color color) { positions.Add(position); colors.Add(color); }
    }

    public class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        [System.NonSerialized] VertexHelper mesh;

        public virtual Color color { get => m_Color; set { m_Color = value; SetVerticesDirty(); } }
        public RectTransform rectTransform => transform as RectTransform ?? gameObject.AddComponent<RectTransform>();

        protected override void OnEnable() { base.OnEnable(); SetAllDirty(); }
        public virtual void SetAllDirty() => SetVerticesDirty();
        /// <summary>
        /// The mesh is rebuilt at once while the graphic is active, whereas Unity only marks it
        /// dirty and rebuilds at the next canvas update.
        /// </summary>
        public virtual void SetVerticesDirty()
        {
            if (!isActiveAndEnabled) return;
            OnPopulateMesh(mesh ??= new VertexHelper());
        }

        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            var r = rectTransform.rect;
            vh.AddVert(new Vector3(r.xMin, r.yMin), color);
            vh.AddVert(new Vector3(r.xMin, r.yMax), color);
            vh.AddVert(new Vector3(r.xMax, r.yMax), color);
            vh.AddVert(new Vector3(r.xMax, r.yMin), color);
        }
    }

    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
        public Font font { get; set; }
        protected override void OnPopulateMesh(VertexHelper vh) => vh.Clear(); // glyphs are not laid out here
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] float m_FillAmount = 1f;
        [SerializeField] Sprite m_Sprite;
        public Sprite sprite { get => m_Sprite; set { if (m_Sprite == value) return; m_Sprite = value; SetAllDirty(); } }
        public float fillAmount { get => m_FillAmount; set { value = Mathf.Clamp01(value); if (m_FillAmount == value) return; m_FillAmount = value; SetVerticesDirty(); } }
    }
}
