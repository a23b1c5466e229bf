/*
 * Implements ISectorMesh with a MeshRenderer quad. Create builds one trapezoid mesh on a given
 * object from a bottom width, a top width and a height, and SetUVByIndex later rewrites that
 * mesh's UVs to show another region of the texture. The material is kept in a field and pushed to
 * the renderer whenever one exists. Create must run before SetUVByIndex, which writes to the mesh
 * filter that Create adds.
 */
using UnityEngine;

namespace LobbyMap
{
    public class SectorMesh : MonoBehaviour, ISectorMesh
    {
        [SerializeField]
        MeshRenderer m_oMeshRenderer;
        [SerializeField]
        MeshFilter m_oMeshFilter;

        private Material m_Material = null;

        /// <summary>
        /// Setting this before Create only stores the material, since no renderer exists yet;
        /// Create applies the stored value.
        /// </summary>
        public Material _Material
        {
            get { return m_Material; }

            set 
            {
                m_Material = value;
                if (m_oMeshRenderer != null)
                    m_oMeshRenderer.material = m_Material;
            }
        }

        #region ISectorMesh
        public void SetMaterial(Material material)
        {
            _Material = material;
        }

        public void SetSprite(Sprite sprite)
        { 
            
        }

        #endregion

        [SerializeField]
        private MapMassData[] m_arrMapData;
        [SerializeField]
        GameObject m_SelfGameObject;

        /// <summary>
        /// Vertices 0 to 3 are bottom-left, bottom-right, top-right and top-left, centred on the
        /// origin. A lowerLength of 50, higherLength of 60 and height of 20 give a bottom edge from
        /// -25 to 25 at y -10 and a top edge from -30 to 30 at y 10.
        /// </summary>
        public void Create(GameObject obj, string name, float lowerLength, float higherLength, float height,  MapMassData data, float z = 0)
        {
            float h = height / 2;
            float d1 = lowerLength / 2;
            float d2 = higherLength / 2;
            float u0 = 0;
            float u1 = 0;
            float v0 = 0;
            float v1 = 0;

            //先取得UV資訊
            m_SelfGameObject = obj;

            Rect TextureRect = data.TextureRect;
            u0 = TextureRect.x;
            v0 = TextureRect.y;
            u1 = TextureRect.width;
            v1 = TextureRect.height;

            //加MeshFilter
            m_oMeshFilter = m_SelfGameObject.AddComponent<MeshFilter>();
            //加MeshRenderer
            m_oMeshRenderer = m_SelfGameObject.AddComponent<MeshRenderer>();

            //加Mesh 
            Mesh newMesh = new Mesh();

            Vector3[] vertices =
            {
                new Vector3 (-d1, -h , z),
                new Vector3 (d1, -h , z),
                new Vector3 (d2, h , z),
                new Vector3 (-d2, h , z)
            };

            Vector3[] normals =
            {
                new Vector3 (0, 0, -1),
                new Vector3 (0, 0, -1),
                new Vector3 (0, 0, -1),
                new Vector3 (0, 0, -1)
            };

            // Both triangles wind clockwise as seen from −Z, matching the −Z normals, so the face
            // shows to a camera looking along +Z.
            int[] tri = { 0, 2, 1, 0, 3, 2 };

            // The rect's x and y give the UV corner for vertex 0, and its width and height give
            // the extent, so rect (0.25, 0, 0.25, 0.5) maps to u 0.25–0.5 and v 0–0.5.
            Vector2[] uvs =
            {
                new Vector2(u0, v0),
                new Vector2(u0 + u1, v0),
                new Vector2(u0 + u1, v0 + v1),
                new Vector2(u0, v0 + v1)
            };

            newMesh.vertices = vertices;
            newMesh.triangles = tri;
            newMesh.normals = normals;
            newMesh.uv = uvs;
            newMesh.name = name;


            m_oMeshRenderer.material = m_Material;
            m_oMeshRenderer.receiveShadows = false;
            m_oMeshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            m_oMeshFilter.mesh = newMesh;
        }

        /// <summary>
        /// 用來設定左右上下遮罩
        /// UV會跟EasyMap中的UV有算法上的差別,所以要非常限制
        /// </summary>
        /// <param name="data"></param>
        public void SetUVByIndex(MapMassData data)
        {
            Rect TextureRect = data.TextureRect;
            float u0 = TextureRect.x;
            float v0 = TextureRect.y;
            float u1 = TextureRect.width;
            // The top is pulled in by 0.005, the right edge is clamped to 0.9996 once it reaches
            // 0.99, and a left edge of exactly 0 moves to 0.0005. For example, rect (0.75, 0,
            // 0.25, 0.985) gives u 0.75–0.9996 and v 0–0.98.
            float v1 = TextureRect.height-0.005f;

            float v2 = v0 + v1;
            float u2 = u0 + u1;

            if (u2 >= 0.99f)
                u2 = 0.9996f;

            if (u0 == 0)
                u0 = 0.0005f;

            Vector2[] uvs =
            {
                new Vector2(u0, v0),
                new Vector2(u2, v0),
                new Vector2(u2, v2),
                new Vector2(u0, v2)
            };

            // Writes to the mesh built in Create, so Create must have run first.
            m_oMeshFilter.sharedMesh.uv = uvs;
        }

        /// <summary>
        /// 用來設定左右上下遮罩
        /// UV會跟EasyMap中的UV有算法上的差別,所以要非常限制
        /// </summary>
        /// <param name="rect"></param>
        public void SetUVByIndex(Rect rect)
        {
            // Applies the same clamping as the MapMassData overload, but takes the rect directly.
            float u0 = rect.x;
            float v0 = rect.y;
            float u1 = rect.width;
            float v1 = rect.height - 0.005f;

            float v2 = v0 + v1;
            float u2 = u0 + u1;

            if (u2 >= 0.99f)
                u2 = 0.9996f;

            if (u0 == 0)
                u0 = 0.0005f;

            Vector2[] uvs =
            {
                new Vector2(u0, v0),
                new Vector2(u2, v0),
                new Vector2(u2, v2),
                new Vector2(u0, v2)
            };

            m_oMeshFilter.sharedMesh.uv = uvs;
        }
    }
}
