// Stand-in for UnityEngine.UI's graphics: Graphic, MaskableGraphic, Text, Image, RawImage; they hold and report their state, nothing is drawn.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }
    public enum HorizontalWrapMode { Wrap = 0, Overflow = 1 }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] protected Color m_Color = Color.white;
        [SerializeField] protected Material m_Material;
        [SerializeField] bool m_RaycastTarget = true;
        /// <summary>The mesh the last canvas update built (a quad over the rect, then the object's mesh effects).</summary>
        [NonSerialized] internal VertexHelper m_Mesh;
        public virtual Color color { get { return m_Color; } set { if (m_Color == value) return; m_Color = value; SetVerticesDirty(); } }
        static Material s_defaultGraphicMaterial;
        /// <summary>The material a graphic with none set draws with (Unity's "Default UI Material"), shared by all.</summary>
        public static Material defaultGraphicMaterial { get { return s_defaultGraphicMaterial ?? (s_defaultGraphicMaterial = new Material((Shader)null) { name = "Default UI Material" }); } }
        /// <summary>
        /// Unlike Unity, setting a material here does not mark the graphic dirty for the next
        /// canvas update, and setting the same material again is not skipped.
        /// </summary>
        public virtual Material material { get { return m_Material != null ? m_Material : defaultGraphicMaterial; } set { m_Material = value; } }
        public bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
        /// <summary>The mesh is built again at the next canvas update.</summary>
        public virtual void SetVerticesDirty() { CanvasUpdate.Dirty(this); }
        public virtual void SetAllDirty() { SetVerticesDirty(); }
        public virtual void SetNativeSize() { }
        protected override void OnEnable() { SetAllDirty(); }

        internal void Rebuild()
        {
            VertexHelper vh = new VertexHelper();
            Rect r = rectTransform.rect;
            Color32 c = m_Color;
            vh.AddVert(new Vector3(r.xMin, r.yMin), c, new Vector2(0, 0));
            vh.AddVert(new Vector3(r.xMin, r.yMax), c, new Vector2(0, 1));
            vh.AddVert(new Vector3(r.xMax, r.yMax), c, new Vector2(1, 1));
            vh.AddVert(new Vector3(r.xMax, r.yMin), c, new Vector2(1, 0));
            vh.AddTriangle(0, 1, 2); vh.AddTriangle(2, 3, 0);
            foreach (BaseMeshEffect effect in GetComponents<BaseMeshEffect>())
                if (effect.isActiveAndEnabled)
                {
                    try { effect.ModifyMesh(vh); } catch (Exception e) { Debug.LogException(e); }
                }
            m_Mesh = vh;
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
        public bool maskable { get; set; } = true;
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = "";
        [SerializeField] Font m_Font;
        [SerializeField] int m_FontSize = 14;
        /// <summary>
        /// Changing the text or the font size does not call SetVerticesDirty in this stub, whereas
        /// Unity's Text rebuilds its mesh after such a change; null text becomes empty, as in
        /// Unity.
        /// </summary>
        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public Font font { get { return m_Font; } set { m_Font = value; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
        public TextAnchor alignment { get; set; }
        public HorizontalWrapMode horizontalOverflow { get; set; }
        /// <summary>An estimate: half the font size a character, the longest line.</summary>
        public virtual float preferredWidth
        {
            get { float w = 0; foreach (string line in m_Text.Split('\n')) w = Math.Max(w, line.Length * m_FontSize * 0.5f); return w; }
        }
        /// <summary>An estimate: one font size a line, lines wrapped at the rect's width.</summary>
        public virtual float preferredHeight
        {
            get
            {
                float width = rectTransform.rect.width, lines = 0;
                foreach (string line in m_Text.Split('\n'))
                    lines += horizontalOverflow == HorizontalWrapMode.Wrap && width > 0 ? Math.Max(1, (float)Math.Ceiling(line.Length * m_FontSize * 0.5f / width)) : 1;
                return lines * m_FontSize;
            }
        }
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }
        public enum FillMethod { Horizontal = 0, Vertical = 1, Radial90 = 2, Radial180 = 3, Radial360 = 4 }
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Type m_Type = Type.Simple;
        [SerializeField] float m_FillAmount = 1f;
        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Sprite overrideSprite { get; set; }
        public Type type { get { return m_Type; } set { m_Type = value; } }
        public FillMethod fillMethod { get; set; }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
        public bool preserveAspect { get; set; }
        /// <summary>Sizes the rect to the sprite's.</summary>
        public override void SetNativeSize() { if (m_Sprite != null) rectTransform.sizeDelta = m_Sprite.rect.size; }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;
        [SerializeField] Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);
        public Texture texture { get { return m_Texture; } set { if (m_Texture == value) return; m_Texture = value; SetVerticesDirty(); } }
        public Rect uvRect { get { return m_UVRect; } set { if (m_UVRect == value) return; m_UVRect = value; SetVerticesDirty(); } }
        /// <summary>Sizes the rect to the shown part of the texture.</summary>
        public override void SetNativeSize()
        {
            if (m_Texture != null) rectTransform.sizeDelta = new Vector2(Mathf.RoundToInt(m_Texture.width * m_UVRect.width), Mathf.RoundToInt(m_Texture.height * m_UVRect.height));
        }
    }
}
