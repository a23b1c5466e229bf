/*
 * Places one map object inside a MapBlock according to its MapObjectsData, and records its level
 * index and EMapObjectType. SetData activates the object, parents it under the block and applies
 * rotation, scale and a position with a fixed depth. The GM and the object's own RectTransform are
 * looked up on first use and cached.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/*
 * @ 用于控制 关卡的按钮
 */

namespace LobbyMap
{
	[System.Serializable]
	public class MapObject : MonoBehaviour {
        [SerializeField]
        public int m_iLevelIndex;//从0开始
        [SerializeField]
        protected MapObjectsData m_ObjectData;

        [SerializeField]
        protected GM m_GM;

        [SerializeField]
        protected EMapObjectType m_iType = EMapObjectType.DECORATION;

        [SerializeField]
        private RectTransform m_rtfSelf;


        /// <summary>
        /// Lookup order is the cached field, then GM._Instance, then a GM on the scene object
        /// LobbyMap or LobbyMap (Clone). A failed lookup returns null and is retried on the next
        /// read.
        /// </summary>
        protected GM _GM
        {
            get
            {
                if (m_GM == null)
                {
                    m_GM = GM._Instance;
                    if (m_GM == null)
                    {
                        GameObject sm = GameObject.Find("LobbyMap");
                        if (sm == null)
                            sm = GameObject.Find("LobbyMap (Clone)");
                        if (sm != null)
                        {
                            m_GM = sm.GetComponent<GM>();
                        }
                    }
                }
                return m_GM;
            }
        }

        public MapObjectsData _ObjectData
        {
            get
            {
                return m_ObjectData;
            }
            set
            {
                // Null is ignored, so the data can only be replaced, never cleared.
                if (value != null)
                    m_ObjectData = value;
            }
        }

        public int iLevelIndex
        {
            get { return m_iLevelIndex; }
            set { m_iLevelIndex = value; }
        }
        public EMapObjectType iType
        {
            get { return m_iType; }
            set { m_iType = value; }
        }

        public UnityEngine.RectTransform _rtfSelf
        {
            get {
                // When the field is not set in the inspector, the component is fetched from this
                // GameObject on first read and then cached.
                if (m_rtfSelf == null) {
                    m_rtfSelf = this.gameObject.GetComponent<RectTransform>();
                }

                return m_rtfSelf;
            }
            set
            {
                m_rtfSelf = value;
            }
        }

        private void Awake(){}

        public void SetIndex(int index, EMapObjectType type)
		{
			this.iLevelIndex = index;
			this.iType = type;
		}

        public void SetData(MapObjectsData data ,MapBlock block)
        {
            Transform tfRootBlock = block.transform;
            // The block's angle is read here because relative-rotation data is defined against the
            // block's own rotation.
            float fAngle = block.GetAngle();

            this.gameObject.SetActive(true);
            this.transform.SetParent(tfRootBlock);
            // Sibling index 2 keeps the object after the block's first two children;
            // MountObjectMgr.HideBtnsOnOneBlock only walks children from index 2 upward.
            this.transform.SetSiblingIndex(2);
			if (data.bRelativeRotation == true) {
				Vector3 vNewRotation = data.vRotation;
				vNewRotation.z = vNewRotation.z - fAngle;
				this.transform.localEulerAngles = Vector3.zero;
			} else {
				this.transform.localEulerAngles = data.vRotation;
			}
			// Scale and position are local, so they are measured in the block's space after
			// reparenting.
			this.transform.localScale = data.vRelativeScale;
            Vector3 vPos = data.vRelativePos;
            
            // z is forced to -0.1 whatever the data holds, so every placed object sits at the same
            // depth relative to its block.
            vPos.z = -0.1f;
            this.transform.localPosition = vPos;

        }
	 }
}
