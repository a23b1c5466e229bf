/*
 * Holds the sprite arrays for the doll, line and explosion images, and hands out lower-body doll
 * sprites by index. Awake copies the lower-body array from the SpriteAdd component on
 * m_pSpriteObj, but only when that array exists and is not empty.
 */
using UnityEngine;

namespace GameService016
{
    /// <summary>圖檔群組</summary>
    public class SpriteGroup : MonoBehaviour
    {
        /// <summary>魔偶娃娃上半身圖檔編號</summary>
        public enum EDOLLUPBODY
        {
            /// <summary>完整的無色娃娃(顏色0的第一層)</summary>
            COMPLETE = 20,
        }

        /// <summary>解壓縮時的圖檔庫</summary>
        [SerializeField]
        private GameObject m_pSpriteObj;
        /// <summary>
        /// Read once in Awake to obtain its lower-body sprites.
        /// </summary>
        private SpriteAdd m_pSpriteAdd;

        /// <summary>魔偶娃娃的上半身圖檔庫</summary>
        public Sprite[] m_sprDollUpbody;
        /// <summary>魔偶娃娃的下半身圖檔庫</summary>
        private Sprite[] m_sprDollDownBody;

        /// <summary>線圖庫</summary>
        public Sprite[] m_Line;

        /// <summary>爆炸圖庫</summary>
        public Sprite[] m_Boom;

        private void Awake()
        {
            m_pSpriteAdd = m_pSpriteObj.GetComponent<SpriteAdd>();

            if (m_pSpriteAdd.m_sprDollDownBody != null)
            {
                if (m_pSpriteAdd.m_sprDollDownBody.Length > 0)
                {
                    m_sprDollDownBody = m_pSpriteAdd.m_sprDollDownBody;
                }
            }
        }

        /// <summary>取得魔偶娃娃下半身圖檔</summary>
        /// <param name="_iIndex">圖檔編號</param>
        /// <returns>圖片</returns>
        public Sprite getDolltDownSprite(int _iIndex)
        {
            Sprite _sprDollDown = null;

            // Returns null for an index out of range or for an empty slot.
            if (_iIndex >= 0 && _iIndex < m_sprDollDownBody.Length)
            {
                if (m_sprDollDownBody[_iIndex] != null)
                {
                    _sprDollDown = m_sprDollDownBody[_iIndex];
                }
            }

            return _sprDollDown;
        }        
    }
}
