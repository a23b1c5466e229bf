/*
 * A UI mesh effect that feeds a dissolve shader through extra UV channels of every vertex. Each
 * vertex gets the dissolve amount in uv1.x and the sprite's rectangle in normalized texture
 * coordinates in uv2 (min) and uv3 (max). The rectangle is read from the Image's sprite on Start
 * and OnEnable. Changing the amount through _Dissolove marks the vertices dirty, so ModifyMesh
 * runs again.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class Dissolove : BaseMeshEffect
{
    public Shader m_Shader;

    [SerializeField]
    private Material m_Material;
    public Material material
    {
        get
        {
            // Built lazily from m_Shader on first access; HideAndDontSave keeps it out of the
            // hierarchy and out of saved scenes.
            if (m_Material == null)
            {
                m_Material = new Material(m_Shader);
                m_Material.hideFlags = HideFlags.HideAndDontSave;
            }
            return m_Material;
        }
    }

    [SerializeField]
    private Image m_Image;

    [SerializeField]
    [Range(0, 1)]
    private float m_fDissolove = 0.25f;
    public float _Dissolove
    {
        set
        {
            // Out-of-range values are clamped, so 1.5 becomes 1 and -0.2 becomes 0.
            m_fDissolove = Mathf.Clamp(value, 0, 1);
            _SetDirty();
        }
        get
        {
            return m_fDissolove;
        }
    }

    [SerializeField]
    private Vector4 m_Result = new Vector4(0, 0, 1, 1);

    void Start()
    {
        m_Image = GetComponent<Image>();
        GetSizeUVData();
    }

    void OnEnable()
    {
        // OnEnable runs before Start, so on first enable m_Image holds only its serialized value;
        // Start then looks it up and computes again.
        GetSizeUVData();
    }

    void GetSizeUVData()
    {
        if (null != m_Image)
        {
            Sprite s = m_Image.sprite;
            // Pixel rectangle divided by texture size. For a sprite from (64, 0) to (128, 64) in a
            // 256 by 256 texture, the result is (0.25, 0, 0.5, 0.25).
            m_Result = new Vector4(s.textureRect.min.x / s.texture.width, s.textureRect.min.y / s.texture.height, s.textureRect.max.x / s.texture.width, s.textureRect.max.y / s.texture.height);
        }
    }

    public override void ModifyMesh(VertexHelper vh)
    {
        if (!IsActive())
            return;
        UIVertex l_Vertex = new UIVertex();
        for (int i = 0; i < vh.currentVertCount; i++)
        {
            vh.PopulateUIVertex(ref l_Vertex, i);
            l_Vertex.uv1.x = m_fDissolove;
            l_Vertex.uv2 = new Vector2(m_Result.x, m_Result.y);
            l_Vertex.uv3 = new Vector2(m_Result.z, m_Result.w);
            vh.SetUIVertex(l_Vertex, i);
        }
    }

    void _SetDirty()
    {
        if (graphic)
            graphic.SetVerticesDirty();
    }
}
