/*
 * Positions one segment of a circular map band around a center point and shows the MapMassData
 * entry at its current data index. Create builds a child mesh object and hands it that entry: a 3D
 * SectorMesh, or a UI Image plus SectorMesh2D, chosen by m_bType. SetCenter must run before
 * SetPos, because positions are computed from the stored center and radius. SetPos, SetNextPos and
 * Rotate keep the angle in radians, although Create and Rotate take degrees. SetUVByIndex switches
 * the shown entry and picks the open or locked material from its bOpen flag.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LobbyMap
{
    /// <summary>
    /// 地圖圓弧上的一格：以圓心為軸放在某個角度(弧度)，顯示 MapMassData 指定的貼圖區塊，其上掛關卡按鈕與美化物
    /// </summary>
    public class MapBlock : MonoBehaviour
    {
        public Transform m_Parent;                  // Block 自身(旋轉的物件)
        public Transform m_UpperContent;            // 關卡資訊(logo)放置處

        /// <summary>
        /// Read through _Mesh, which casts it to ISectorMesh and yields null when the component
        /// does not implement it.
        /// </summary>
        [SerializeField] private Component m_Mesh;  // ISectorMesh
        [SerializeField] private SectorMap m_SectorMap;
        [SerializeField] private Material m_Material;
        [SerializeField] private bool m_bType = true;        // true: Mesh, false: UI 的 SectorMesh2D
        [SerializeField] private int m_iDataIndex = -1;      // 目前顯示的 MapMassData index
        [SerializeField] private float m_fAngle;             // 在圓上的角度(弧度)
        [SerializeField] private float m_fBlockAngle;        // 一格的角度(弧度)
        [SerializeField] private float m_fSelfRotZ;
        [SerializeField] private Vector3 m_vCenter;
        [SerializeField] private float m_fRadius;

        public Material _Material
        {
            get { return m_Material; }
            // Before Create there is no mesh, so the value is only stored; Create applies it to
            // the new mesh.
            set { m_Material = value; if (_Mesh != null) _Mesh.SetMaterial(value); }
        }

        public bool _Type { get { return m_bType; } set { m_bType = value; } }

        private ISectorMesh _Mesh { get { return m_Mesh as ISectorMesh; } }

        private SectorMap _SectorMap
        {
            get
            {
                // Falls back to the SectorMap singleton when no map was passed to Create.
                if (m_SectorMap == null)
                    m_SectorMap = SectorMap._Instance;
                return m_SectorMap;
            }
        }

        private MapMassData _Data
        {
            get
            {
                MapMassData[] arrData = _SectorMap == null ? null : _SectorMap.m_arrMapData;
                // A missing map, a missing array or an out-of-range index gives null, which
                // callers treat as nothing to show: a map index of -1, closed, and no UV or
                // material change.
                if (arrData == null || m_iDataIndex < 0 || m_iDataIndex >= arrData.Length)
                    return null;
                return arrData[m_iDataIndex];
            }
        }

        public void Create(string name, float fEularAngle, float fSelfRotZ, float lowerLength, float higherLength, float height, int index, int iTotalCount, SectorMap sectorMap)
        {
            m_SectorMap = sectorMap;
            // The block width arrives in degrees and is stored in radians so SetNextPos can add it
            // directly to angles in radians.
            m_fBlockAngle = fEularAngle * Mathf.Deg2Rad;
            m_fSelfRotZ = fSelfRotZ;
            m_iDataIndex = index;

            GameObject goMesh = new GameObject(name);
            // The mesh goes under m_Parent when it is set, so it moves with the rotating object;
            // otherwise it goes under this transform.
            goMesh.transform.SetParent(m_Parent != null ? m_Parent : transform, false);
            if (m_bType)
            {
                m_Mesh = goMesh.AddComponent<SectorMesh>();
            }
            else
            {
                // The UI variant gets an Image on the same object before SectorMesh2D is added,
                // and it starts with no sprite.
                goMesh.AddComponent<Image>();
                m_Mesh = goMesh.AddComponent<SectorMesh2D>();
                _Mesh.SetSprite(null);
            }

            // The material is applied even when the index has no data; such a block keeps
            // m_Material but gets no geometry.
            _Mesh.SetMaterial(m_Material);
            MapMassData data = _Data;
            if (data != null)
                _Mesh.Create(goMesh, name, lowerLength, higherLength, height, data);
        }

        public void SetCenter(Vector3 vCenter, float fRadius)
        {
            m_vCenter = vCenter;
            m_fRadius = fRadius;
        }

        // 放到圓上 fAngle(弧度) 的位置，並沿切線轉正
        public void SetPos(float fAngle)
        {
            m_fAngle = fAngle;
            // The angle is measured clockwise from the +Y axis. With fAngle 0 the block sits at
            // center+(0,r,0); with π/2 it sits at center+(r,0,0).
            transform.localPosition = m_vCenter + new Vector3(Mathf.Sin(fAngle), Mathf.Cos(fAngle), 0) * m_fRadius;
            // Turning Z by minus the angle keeps the block tangent to the circle. At π/2 (90°) the
            // rotation is m_fSelfRotZ−90.
            transform.localEulerAngles = new Vector3(0, 0, m_fSelfRotZ - fAngle * Mathf.Rad2Deg);
        }

        // 接到相鄰 Block 的另一側：dir 0 往正角度(前一格)，1 往負角度(後一格)
        public void SetNextPos(float fNeighborAngle, int dir)
        {
            // Example: with a 10° block (≈0.1745 rad) and a neighbor at 0, dir 0 gives 0.1745; any
            // other dir value gives −0.1745.
            SetPos(dir == 0 ? fNeighborAngle + m_fBlockAngle : fNeighborAngle - m_fBlockAngle);
        }

        public void Rotate(float fDeltaEularAngle)
        {
            // The delta is in degrees and is converted before being added to the radian angle; the
            // position is recomputed from the stored center.
            SetPos(m_fAngle + fDeltaEularAngle * Mathf.Deg2Rad);
        }

        public float GetAngle()
        {
            return m_fAngle;
        }

        public float GetEularAnagle()
        {
            return m_fAngle * Mathf.Rad2Deg;
        }

        // 顯示第 iDataIndex 筆 MapMassData：開放的用地圖材質，未開放的用鎖住的材質
        public void SetUVByIndex(int iDataIndex, Material material, Material lockedMaterial)
        {
            // The index is stored before the lookup, so an invalid index still changes what
            // GetTextureIndex reports, although nothing is redrawn.
            m_iDataIndex = iDataIndex;
            MapMassData data = _Data;
            if (data == null)
                return;

            if (_Mesh != null)
                _Mesh.SetUVByIndex(data);
            // If the mesh is missing, the UVs are skipped but the chosen material is still stored.
            SetMaterial(data.bOpen ? material : lockedMaterial);
        }

        public void SetMaterial(Material material)
        {
            _Material = material;
        }

        public int GetTextureIndex()
        {
            // Returns the data index last set by Create or SetUVByIndex; it may lie outside the
            // data array.
            return m_iDataIndex;
        }

        public int GetMapIndex()
        {
            MapMassData data = _Data;
            return data == null ? -1 : data._iMapIndex;
        }

        public bool IsOpen()
        {
            MapMassData data = _Data;
            return data != null && data.bOpen;
        }
    }
}
