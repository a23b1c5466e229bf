/*
 * Switches icon effects on and off by index. initFX hides every TextureAnimation and the Image on
 * the same GameObject, caches those Images, and moves this object under a transform held by
 * GameRoot. playFX and stopFX then switch both components for one index together, so initFX must
 * run first to fill the Image cache.
 */
using UnityEngine;
using UnityEngine.UI;
namespace GameService003
{
    public class Game08LineFX : MonoBehaviour,IFXAnis
    {
        [SerializeField]
        private TextureAnimation[] m_aryIconFXs;
        private Image[] m_imgAryIconFXs;


        public void initFX()
        {
            m_imgAryIconFXs = new Image[m_aryIconFXs.Length];
            for (int i = 0; i < m_aryIconFXs.Length; i++) 
            {
                m_aryIconFXs[i].enabled = false;
                m_imgAryIconFXs[i] = m_aryIconFXs[i].gameObject.GetComponent(typeof(Image)) as Image;
                m_imgAryIconFXs[i].enabled = false;
            }

            this.transform.SetParent(GameRoot.Instance.m_tfForGame08LineFX);
        }

        public void playFX(int _iFXindex)
        {
            m_imgAryIconFXs[_iFXindex].enabled = true;           
            m_aryIconFXs[_iFXindex].enabled = true;
        }

        public void stopFX(int _iFXindex)
        {
            m_aryIconFXs[_iFXindex].enabled = false;
            m_imgAryIconFXs[_iFXindex].enabled = false;
        }
    }
}
