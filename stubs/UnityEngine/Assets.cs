// Stand-in for Unity's assets: sprites, textures, render textures, materials, shaders, fonts are blank placeholders that keep their values.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// In this stub a texture's width or height below 1 is stored as 1, and a new size discards
    /// every pixel written so far.
    /// </summary>
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, Default = 7 }
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }

    public class Texture : Object
    {
        int m_width = 64, m_height = 64;
        [NonSerialized] Color[] m_pixels;   // null: every pixel clear; made on the first write

        public virtual int width { get { return m_width; } set { m_width = Math.Max(1, value); m_pixels = null; } }
        public virtual int height { get { return m_height; } set { m_height = Math.Max(1, value); m_pixels = null; } }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;

        internal void ClearPixels() { m_pixels = null; }
        internal Color Pixel(int x, int y) { return m_pixels == null || x < 0 || y < 0 || x >= m_width || y >= m_height ? new Color(0, 0, 0, 0) : m_pixels[y * m_width + x]; }
        internal void SetPixelValue(int x, int y, Color c)
        {
            if (x < 0 || y < 0 || x >= m_width || y >= m_height) return;
            if (m_pixels == null) m_pixels = new Color[m_width * m_height];
            m_pixels[y * m_width + x] = c;
        }
        /// <summary>Copies the pixels of the source's rect to this texture at (x, y), scaled to the size given (a Blit or a read back).</summary>
        internal void CopyFrom(Texture source, Rect from, int x, int y, int w, int h)
        {
            if (source == null || source.m_pixels == null && m_pixels == null || w <= 0 || h <= 0) return;
            for (int j = Math.Max(0, -y); j < Math.Min(h, m_height - y); j++)
                for (int i = Math.Max(0, -x); i < Math.Min(w, m_width - x); i++)
                    SetPixelValue(x + i, y + j, source.Pixel((int)(from.x + (i + 0.5f) * from.width / w), (int)(from.y + (j + 0.5f) * from.height / h)));
        }
    }

    public class Texture2D : Texture
    {
        internal Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>
        /// The format and mipChain arguments are ignored here, whereas Unity uses them to choose
        /// the pixel format and whether mipmaps are made.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { }
        public void SetPixel(int x, int y, Color color) { SetPixelValue(x, y, color); }
        /// <summary>
        /// Apply does nothing in this stub, because SetPixel writes straight into the pixel array;
        /// in Unity, Apply uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply() { }
        /// <summary>Reads the active render texture's rect into this texture at (destX, destY).</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            Texture from = RenderTexture.active;
            // With no active render texture, this stub logs the error and copies nothing, whereas
            // Unity reads the screen's frame buffer when called inside a frame.
            if (from == null) { Debug.LogError("ReadPixels was called to read pixels from system frame buffer, while not inside drawing frame."); return; }
            CopyFrom(from, source, destX, destY, (int)source.width, (int)source.height);
        }
    }

    public class RenderTexture : Texture
    {
        static readonly List<RenderTexture> s_free = new List<RenderTexture>();
        public static RenderTexture active { get; set; }

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { this.width = width; this.height = height; this.format = format; }
        public RenderTextureFormat format { get; set; }
        public void Release() { ClearPixels(); }

        /// <summary>A texture from the pool of released ones of that size and format, or a new one.</summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
        {
            // The depth argument plays no part in finding a pooled texture here, unlike Unity,
            // which matches every parameter.
            RenderTexture rt = s_free.Find(t => t.width == width && t.height == height && t.format == format && !t.m_destroyed);
            if (rt == null) return new RenderTexture(width, height, depthBuffer, format) { name = "TempBuffer" };
            s_free.Remove(rt);
            return rt;
        }
        public static void ReleaseTemporary(RenderTexture temp) { if (temp != null && !s_free.Contains(temp)) s_free.Add(temp); }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; } = new Rect(0, 0, 64, 64);
        public Rect textureRect { get { return rect; } }
        public Vector2 pivot { get; private set; }
        /// <summary>The texture coordinates of the sprite's four corners.</summary>
        public Vector2[] uv
        {
            get
            {
                float w = texture == null ? rect.width : texture.width, h = texture == null ? rect.height : texture.height;
                float x0 = texture == null ? 0 : rect.xMin / w, x1 = texture == null ? 1 : rect.xMax / w, y0 = texture == null ? 0 : rect.yMin / h, y1 = texture == null ? 1 : rect.yMax / h;
                return new[] { new Vector2(x0, y1), new Vector2(x1, y1), new Vector2(x1, y0), new Vector2(x0, y0) };
            }
        }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture == null ? "" : texture.name }; }
    }

    /// <summary>A placeholder shader: every one has the main texture and color; the name is all it keeps.</summary>
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();
        static readonly Dictionary<string, int> s_ids = new Dictionary<string, int>();
        internal Shader() { }
        public bool isSupported { get { return true; } }
        /// <summary>The shader of that name (one placeholder a name).</summary>
        public static Shader Find(string name)
        {
            // Any name gives a shader in this stub, whereas Unity's Shader.Find returns null for a
            // name it does not know.
            if (!s_shaders.TryGetValue(name, out Shader s) || s.m_destroyed) s_shaders[name] = s = new Shader { name = name };
            return s;
        }
        /// <summary>A number for a property name, the same for the run.</summary>
        public static int PropertyToID(string name)
        {
            if (!s_ids.TryGetValue(name, out int id)) s_ids[name] = id = s_ids.Count + 1;
            return id;
        }
    }

    /// <summary>A placeholder material: its properties (floats, colors, textures, offsets) keep the values set.</summary>
    public class Material : Object
    {
        static readonly int s_mainTex = Shader.PropertyToID("_MainTex"), s_color = Shader.PropertyToID("_Color");
        [NonSerialized] Dictionary<int, object> m_values = new Dictionary<int, object>();
        internal Material() { }
        public Material(Shader shader) { this.shader = shader; name = shader == null ? "" : shader.name; }
        public Material(Material source)
        {
            name = source == null ? "" : source.name;
            if (source != null) { shader = source.shader; m_values = new Dictionary<int, object>(source.m_values); }
        }
        internal override Object CloneAsset() { Material m = (Material)base.CloneAsset(); m.m_values = new Dictionary<int, object>(m_values); return m; }

        public Shader shader { get; set; }
        public Color color { get { return Get(s_color, Color.white); } set { m_values[s_color] = value; } }
        public Texture mainTexture { get { return Get<Texture>(s_mainTex, null); } set { m_values[s_mainTex] = value; } }
        /// <summary>
        /// Here _MainTex and _Color always count as present, and any other property counts only
        /// once it has been set, whereas Unity asks the material's shader.
        /// </summary>
        public bool HasProperty(string name) { int id = Shader.PropertyToID(name); return id == s_mainTex || id == s_color || m_values.ContainsKey(id); }
        public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }
        public void SetFloat(int nameID, float value) { m_values[nameID] = value; }
        public float GetFloat(string name) { return Get(Shader.PropertyToID(name), 0f); }
        public void SetColor(string name, Color value) { m_values[Shader.PropertyToID(name)] = value; }
        public void SetTexture(string name, Texture value) { m_values[Shader.PropertyToID(name)] = value; }
        public void SetTextureOffset(string name, Vector2 value) { m_values[Shader.PropertyToID(name + "_ST_offset")] = value; }
        T Get<T>(int id, T otherwise) { return m_values.TryGetValue(id, out object v) && v is T t ? t : otherwise; }
    }

    public sealed class Font : Object
    {
        /// <summary>The font's own size (a dynamic font's default).</summary>
        public int fontSize { get; private set; } = 16;
    }
}
