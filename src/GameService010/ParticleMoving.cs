/*
 * Shows and hides a sprite-animated particle image on one slot bar. Init must run before
 * openParticle or closeParticle, since it creates the Image they drive.
 */
using UnityEngine;
using UnityEngine.UI;
using Public;

namespace GameService010
{
    public class ParticleMoving : MonoBehaviour
    {
        public GameObject m_goParticle;

        private Image m_image;
        [SerializeField]
        private SpriteAnim m_SpriteAni;
        private SpriteGroup m_SpriteGroup;
        /// <summary>
        /// Scene searches fill any reference not set in the inspector; NormalGame.init instantiates
        /// the SpriteGroup before calling this, so it can be found.
        /// </summary>
        public void Init()
        {
            if (null == m_SpriteGroup)
                m_SpriteGroup = FindObjectOfType(typeof(SpriteGroup)) as SpriteGroup;

            if (null == m_SpriteAni)
                m_SpriteAni = FindObjectOfType(typeof(SpriteAnim)) as SpriteAnim;

            GameObject particle = Instantiate(m_goParticle, this.transform);
            particle.transform.localPosition = Vector3.zero;
            particle.transform.localScale = Vector3.one;
            m_image = particle.GetComponent<Image>();
        }

        public void openParticle()
        {
            m_image.enabled = true;
            // Without init frames, the effect loops at 1.5; with them, PlayWithInit plays the init
            // frames first at 2.0.
            if (m_SpriteGroup.getInitEffect.Length == 0)
            {
                m_SpriteAni.Play(m_image, m_SpriteGroup.getSprEffect, 1.5f, true);
            }
            else
            {
                m_SpriteAni.PlayWithInit(m_image, m_SpriteGroup.getInitEffect, m_SpriteGroup.getSprEffect, 2.0f);
            }
            
        }

        public void closeParticle()
        {
            m_image.enabled = false;
            m_SpriteAni.Stop(m_image, true);
        }
    }
}
