/*
 * Holds one symbol cell: in Start it looks up its sprite array in SpritePool by m_SpriteName and
 * then shows frames from that array or from the pool's two wild arrays, recording the shown index
 * in m_iSpriteIndex.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameService003
{
    public class SlotUnit : MonoBehaviour
    {
        public Image m_iImage;
        public RectTransform m_rTransform;
        public int m_iSpriteIndex;
        public string m_SpriteName;
        Sprite[] m_sSpriteList;

        void Awake()
        {
        }

        void Start()
        {
            bool isSuccess = SpritePool.Instance.m_SpriteDic.TryGetValue(m_SpriteName, out m_sSpriteList);
        }

        public void setSprite(int spriteIndex)
        {
            // Calls before Start has found the array, or for a name not in the pool, change
            // nothing.
            if (m_sSpriteList != null)
            {
                m_iImage.sprite = m_sSpriteList[spriteIndex];
                m_iSpriteIndex = spriteIndex;
            }
        }

        public void changeWildSprite(int index)
        {
            m_iImage.sprite = SpritePool.Instance.m_spriteWild[index];
            // Index 11 marks a wild cell, the same value initNormalGame counts for full wild
            // columns.
            m_iSpriteIndex = 11;
        }

        public void changeWildSprite2(int index)
        {
            m_iImage.sprite = SpritePool.Instance.m_spriteWild2[index];
            m_iSpriteIndex = 11;
        }
    }
}
