/*
 * On Awake, adds a SpriteAnim component and starts it playing the assigned flag sprites on the
 * flag image.
 */
using UnityEngine;
using UnityEngine.UI;
using Public;

namespace GameService007
{
    public class FlagAni : MonoBehaviour
    {

        SpriteAnim m_SpriteAni;

        [SerializeField]
        private Image m_ImgFlag;

        [SerializeField]
        private Sprite[] m_sprFlag;

        private void Awake()
        {
            if (null == m_SpriteAni)
            {
                m_SpriteAni = gameObject.AddComponent(typeof(SpriteAnim)) as SpriteAnim;
                // Without an assigned image, the component is still added but nothing is played.
                if (null != m_ImgFlag)
                {
                    m_SpriteAni.Play(m_ImgFlag, m_sprFlag, 1.5f, true);
                }
            }
        }

    }
}
