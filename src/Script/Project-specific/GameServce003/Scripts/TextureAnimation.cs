/*
 * Plays a sprite sequence, looked up by name in SpritePool, on an Image. init loads the sprites
 * once and rewinds to the first frame; it runs at Start and again at OnDisable, so re-enabling
 * starts the sequence over. Update advances the frame.
 */
using UnityEngine;
using UnityEngine.UI;
using DataCenter;

namespace GameService003
{
    public class TextureAnimation : MonoBehaviour
    {
        public Image m_image;
        public string m_sSpriteName;
        public float m_fFrequency;
        public bool m_bLooping;

        Sprite[] m_spriteList;
        float m_fTimer;
        int m_iIndex;
        bool m_bOverPlay = false;

        void Start()
        {
            init();
        }

        void OnDisable()
        {
            init();
        }

        void Update()
        {
            if (m_spriteList == null)
                return;

            if (!m_bOverPlay)
            {
                // The timer grows by 1 per Update call, so m_fFrequency counts frames: at 3, each
                // sprite shows for three updates.
                m_fTimer += 1f;
                if (m_fTimer >= m_fFrequency)
                {
                    if (m_iIndex < m_spriteList.Length - 1)
                    {
                        m_iIndex++;
                    }
                    else if (m_bLooping)
                    {
                        m_iIndex = 0;
                    }
                    else
                    {
                        m_bOverPlay = true;
                        // Without looping, the last sprite stays set, but the image is made fully
                        // transparent and Update stops advancing.
                        m_image.color = new Color(1, 1, 1, 0);
                    }
                    m_image.sprite = m_spriteList[m_iIndex];
                    m_fTimer = 0f;
                }
            }
        }

        void init()
        {
            if (m_spriteList == null)
            {
                SpritePool.Instance.m_SpriteDic.TryGetValue(m_sSpriteName, out m_spriteList);
            }
            m_image.color = Color.white;
            m_image.sprite = m_spriteList[0];
            m_bOverPlay = false;
            m_fTimer = 0;
            m_iIndex = 0;
        }
    }
}
