// Stand-in for Unity's assets: sprites, textures, materials, fonts are blank placeholders that keep their values.
namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; } = 64;
        public virtual int height { get; set; } = 64;
    }
    public class Texture2D : Texture
    {
        internal Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }
    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; } = new Rect(0, 0, 64, 64);
        public Rect textureRect { get { return rect; } }
        public Vector2 pivot { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture == null ? "" : texture.name }; }
    }
    public class Material : Object
    {
        internal Material() { }
        public Material(Material source) { name = source == null ? "" : source.name; }
    }
    public sealed class Font : Object { }
}
