/*
 * Replaces the quad that a UI Image would draw with a trapezoid whose bottom and top edges can
 * differ in width, textured from a rectangle of UV space. Create sets the four corner positions,
 * the two triangles and the UVs. The SetUVByIndex overloads swap only the UVs. Each of these marks
 * the Image's vertices dirty, so the next UI rebuild calls ModifyMesh, which writes the stored
 * arrays in place of the Image's own geometry.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;

namespace LobbyMap
{
    [RequireComponent(typeof(Image))]
    public class SectorMesh2D : BaseMeshEffect, ISectorMesh
    {
        [SerializeField]
        private Image m_image;

        [SerializeField]
        private Sprite m_Sprite;

        /// <summary>
        /// The setter finds the Image on first use and gives the sprite to it and to the backing
        /// field, so both hold the same sprite.
        /// </summary>
        public Sprite _Sprite
        {
            get { return m_Sprite; }

            set {
                if (m_image == null)
                {
                    m_image = this.transform.GetComponent<Image>();
                }
                m_image.sprite = value;

                m_Sprite = value;
            }
        }

        #region ISectorMesh
        public void SetMaterial(Material material)
        {
      
        }

        public void SetSprite(Sprite sprite)
        {
            _Sprite = sprite;
        }

        #endregion


        [SerializeField]
        Vector3[] vertices;
        [SerializeField]
        int[] trangles;
        [SerializeField]
        Vector2[] uv;
        
        [SerializeField]
        Mesh mesh;

        /// <summary>
        /// Centres the shape on the origin, with lowerLength across the bottom and higherLength
        /// across the top; for example lower 100, higher 60 and height 40 give corners (-50,-20),
        /// (50,-20), (30,20), (-30,20).
        /// </summary>
        public void Create(GameObject obj, string name, float lowerLength, float higherLength, float height, MapMassData data, float z = 0)
        {
            float h = height / 2;
            float d1 = lowerLength / 2;
            float d2 = higherLength / 2;
            float u0 = 0;
            float u1 = 0;
            float v0 = 0;
            float v1 = 0;

            Rect TextureRect = data.TextureRect;
            u0 = TextureRect.x;
            v0 = TextureRect.y;
            u1 = TextureRect.width;
            v1 = TextureRect.height;

            vertices = new Vector3[]
            {
                new Vector3 (-d1, -h , z),
                new Vector3 (d1, -h , z),
                new Vector3 (d2, h , z),
                new Vector3 (-d2, h , z)
            };


            // Splits the quad along the diagonal from corner 0 to corner 2.
            trangles = new int[] { 0, 2, 1, 0, 3, 2 };

            // UVs follow the corner order: bottom-left, bottom-right, top-right and top-left of
            // the rect.
            uv =
            new Vector2[]
            {
                new Vector2(u0, v0),
                new Vector2(u0 + u1, v0),
                new Vector2(u0 + u1, v0 + v1),
                new Vector2(u0, v0 + v1)
            };

            m_image.SetVerticesDirty();
        }

        public void SetUVByIndex(MapMassData data)
        {
            Rect TextureRect = data.TextureRect;
            float u0 = TextureRect.x;
            float v0 = TextureRect.y;
            float u1 = TextureRect.width;
            // Trims the top of the UV rect, so y 0.5 with height 0.25 gives a top v of 0.745;
            // Create does not trim.
            float v1 = TextureRect.height - 0.005f;

            uv = new Vector2[]{
                new Vector2(u0, v0),
                new Vector2(u0 + u1, v0),
                new Vector2(u0 + u1, v0 + v1),
                new Vector2(u0, v0 + v1)};

            m_image.SetVerticesDirty();
        }

        /// <summary>
        /// 設定UV
        /// </summary>
        /// <param name="rect"></param>
        public void SetUVByIndex(Rect rect)
        {
            float u0 = rect.x;
            float v0 = rect.y;
            float u1 = rect.width;
            float v1 = rect.height - 0.005f;

            uv = new Vector2[]{
                new Vector2(u0, v0),
                new Vector2(u0 + u1, v0),
                new Vector2(u0 + u1, v0 + v1),
                new Vector2(u0, v0 + v1)};

            m_image.SetVerticesDirty();
        }

        public override void ModifyMesh(VertexHelper vh)
        {
            // Clearing drops the Image's own quad, and the loops read the arrays that Create
            // filled.
            vh.Clear();
            for (int i = 0; i < 4; i++)
            {
                vh.AddVert(vertices[i], Color.white, uv[i]);
            }

            // i takes only 0 and 3, reading the two triangles.
            for (int i = 0; i < 4; i += 3)
            {
                vh.AddTriangle(trangles[i], trangles[i + 1], trangles[i + 2]);
            }
        }
    }
}
