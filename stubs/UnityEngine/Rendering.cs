// Stand-in for Unity's rendering components: renderers, meshes, particle systems, cameras and Graphics. Nothing is drawn:
// they keep their values, cameras map screen points, particle systems play for their duration on the loop.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }
}

namespace UnityEngine
{
    public struct SortingLayer
    {
        readonly int m_value;
        internal SortingLayer(int value) { m_value = value; }
        public int value { get { return m_value; } }
    }

    public class MaterialPropertyBlock
    {
        internal readonly Dictionary<int, object> m_values = new Dictionary<int, object>();
        public void SetFloat(int nameID, float value) { m_values[nameID] = value; }
    }

    public class Renderer : Component
    {
        [SerializeField] Material m_material;
        [SerializeField] bool m_enabled = true, m_receiveShadows = true;
        [SerializeField] int m_sortingOrder;
        [SerializeField] string m_sortingLayerName = "Default";
        [SerializeField] ShadowCastingMode m_shadows = ShadowCastingMode.On;
        [NonSerialized] bool m_instanced;
        [NonSerialized] readonly MaterialPropertyBlock m_block = new MaterialPropertyBlock();

        public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
        public Material sharedMaterial { get { return m_material; } set { m_material = value; m_instanced = false; } }
        /// <summary>This renderer's own copy of its material, made on the first use, as Unity does.</summary>
        public Material material
        {
            get
            {
                if (m_material != null && !m_instanced) { m_material = new Material(m_material) { name = m_material.name + " (Instance)" }; m_instanced = true; }
                return m_material;
            }
            set { sharedMaterial = value; }
        }
        public int sortingOrder { get { return m_sortingOrder; } set { m_sortingOrder = value; } }
        public string sortingLayerName { get { return m_sortingLayerName; } set { m_sortingLayerName = value; } }
        public bool receiveShadows { get { return m_receiveShadows; } set { m_receiveShadows = value; } }
        public ShadowCastingMode shadowCastingMode { get { return m_shadows; } set { m_shadows = value; } }
        public void SetPropertyBlock(MaterialPropertyBlock properties) { m_block.m_values.Clear(); foreach (var p in properties.m_values) m_block.m_values[p.Key] = p.Value; }
        public void GetPropertyBlock(MaterialPropertyBlock dest) { dest.m_values.Clear(); foreach (var p in m_block.m_values) dest.m_values[p.Key] = p.Value; }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public sealed class TrailRenderer : Renderer { }
    public sealed class ParticleSystemRenderer : Renderer { }

    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_sprite;
        [SerializeField] Color m_color = Color.white;
        public SpriteRenderer() { sharedMaterial = new Material(Shader.Find("Sprites/Default")) { name = "Sprites-Default" }; }
        public Sprite sprite { get { return m_sprite; } set { m_sprite = value; } }
        public Color color { get { return m_color; } set { m_color = value; } }
    }

    public sealed class Mesh : Object
    {
        /// <summary>
        /// These arrays are handed out as stored, so editing a returned array in place changes the
        /// mesh here; Unity's getters return copies that must be assigned back.
        /// </summary>
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public int[] triangles { get; set; } = new int[0];
    }

    public sealed class MeshFilter : Component
    {
        [SerializeField] Mesh m_mesh;
        /// <summary>
        /// Here both this and mesh return the stored mesh itself; Unity's mesh getter duplicates an
        /// assigned shared mesh on first use, so edits through mesh here also reach every filter
        /// sharing it.
        /// </summary>
        public Mesh sharedMesh { get { return m_mesh; } set { m_mesh = value; } }
        /// <summary>The filter's mesh; a new empty one when none is set, as Unity makes.</summary>
        public Mesh mesh { get { if (m_mesh == null) m_mesh = new Mesh { name = "" }; return m_mesh; } set { m_mesh = value; } }
    }

    /// <summary>Plays for its duration (5 s, looping) on the loop; it starts when enabled and stops when disabled.</summary>
    public sealed class ParticleSystem : Component
    {
        [SerializeField] float m_duration = 5f;
        [SerializeField] bool m_looping = true, m_playOnAwake = true;
        [NonSerialized] bool m_playing, m_paused;
        [NonSerialized] float m_time;

        public float time { get { return m_time; } set { m_time = Math.Max(0f, value); } }
        public bool isStopped { get { return !m_playing && !m_paused; } }
        public void Play()
        {
            if (!m_playing) m_time = m_paused ? m_time : 0f;
            m_playing = true; m_paused = false;
            Ticker.Add(this, Tick);
        }
        public void Stop() { m_playing = m_paused = false; }

        void OnEnable() { if (m_playOnAwake) { m_playing = false; m_paused = false; Play(); } }
        void OnDisable() { Stop(); m_time = 0f; }
        void Tick()
        {
            if (!m_playing) return;
            m_time += Time.deltaTime;
            if (m_time < m_duration) return;
            if (m_looping) m_time %= m_duration;
            else { m_time = m_duration; m_playing = false; }
        }
    }

    /// <summary>A camera: nothing is rendered; screen points map to the world orthographically around it.</summary>
    public sealed class Camera : Behaviour
    {
        [SerializeField] bool m_orthographic;
        [SerializeField] float m_orthographicSize = 5f;
        [SerializeField] RenderTexture m_targetTexture;

        /// <summary>The first enabled camera tagged "MainCamera", or null.</summary>
        public static Camera main { get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); } }
        public bool orthographic { get { return m_orthographic; } set { m_orthographic = value; } }
        public float orthographicSize { get { return m_orthographicSize; } set { m_orthographicSize = value; } }
        public RenderTexture targetTexture { get { return m_targetTexture; } set { m_targetTexture = value; } }
        /// <summary>
        /// Does nothing in this stub; Unity renders the camera's view here.
        /// </summary>
        public void Render() { }
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float w = m_targetTexture != null ? m_targetTexture.width : Screen.width, h = m_targetTexture != null ? m_targetTexture.height : Screen.height;
            // This mapping is orthographic even when orthographic is false; Unity uses the
            // perspective frustum then.
            Vector3 local = new Vector3((position.x / w * 2f - 1f) * m_orthographicSize * w / h, (position.y / h * 2f - 1f) * m_orthographicSize, position.z);
            return transform.position + transform.rotation * local;
        }
    }

    /// <summary>Nothing is drawn: a blit copies the source's pixel values into the destination (the screen keeps nothing).</summary>
    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest)
        {
            if (dest != null && source != null) dest.CopyFrom(source, new Rect(0, 0, source.width, source.height), 0, 0, dest.width, dest.height);
        }
        /// <summary>
        /// The material and pass are ignored, so the pixels are copied unchanged; Unity draws the
        /// source through the material's shader.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { Blit(source, dest); }
        /// <summary>Copies the texture into the screen rect of the active render texture (the screen itself keeps nothing).</summary>
        public static void DrawTexture(Rect screenRect, Texture texture)
        {
            RenderTexture to = RenderTexture.active;
            if (to != null && texture != null) to.CopyFrom(texture, new Rect(0, 0, texture.width, texture.height), (int)screenRect.x, (int)screenRect.y, (int)screenRect.width, (int)screenRect.height);
        }
    }
}
