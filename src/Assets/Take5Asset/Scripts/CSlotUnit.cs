/*
 * Holds one reel cell: init caches the cell's Image and transform, sizes it and stores the sprite
 * lists, and setIcon picks a sprite by index while keeping that index for getIconIndex. CBarUnit
 * moves cells through _Trans and hides or shows them with setEnable.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Public
{
    ///////////////////////////////////////
    ///bar裡的格子單元
    ///////////////////////////////////////
    public class CSlotUnit : MonoBehaviour
    {
        /// <summary>
        /// Assigned in init; null until init runs.
        /// </summary>
        public Transform _Trans;
        protected Image m_Image;
        //格子內的圖片編號
        protected int m_iIconIndex;
        //儲存格子內全部圖片
        protected Sprite[] m_arySprite;

        protected Sprite[] m_aryBlurSprite;
        //儲存全部圖片 未使用
        protected Texture[] m_aryTexture;

        protected Texture[] m_aryBlurTexture;

        private int m_iWidth;
        private int m_iHeight;


        //初始化
        public void init(int iWidth, int iHeight, Sprite[] arySprite, Sprite[] aryBlurSprite)
        {
            m_Image = GetComponent<Image>();
            _Trans = transform;
            m_arySprite = arySprite;
            m_aryBlurSprite = aryBlurSprite;
            m_iWidth = iWidth;
            m_iHeight = iHeight;
            m_Image.rectTransform.sizeDelta = new Vector2(m_iWidth, m_iHeight);
            // Icon 2 is applied first; if the list has fewer sprites, the Image keeps its own
            // sprite.
            setIcon(2);
        }
        //替換圖片
        public virtual void setIcon(int index, bool _bBlur = false)
        {
            if (m_Image == null) return;
            // The index is stored even when out of range, so getIconIndex can report a value no
            // sprite shows.
            m_iIconIndex = index;
            if (m_iIconIndex >= 0 && m_iIconIndex < m_arySprite.Length)
            {
                // The blur sprite is used only when the blur list covers the index; otherwise the
                // current sprite stays.
                if (_bBlur)
                {
                    if (null != m_aryBlurSprite && m_iIconIndex < m_aryBlurSprite.Length)
                        m_Image.sprite = m_aryBlurSprite[m_iIconIndex];
                }
                else
                    m_Image.sprite = m_arySprite[m_iIconIndex];
            }
        }

        public int getIconIndex()
        {
            return m_iIconIndex;
        }
        public void setEnable(bool b)
        {
            m_Image.enabled = b;
        }
    }
}
