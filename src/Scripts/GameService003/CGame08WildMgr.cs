/*
 * Shows and hides wild objects by index. initFX deactivates every object, then playFX or stopFX
 * activates or deactivates one. An index outside the array throws.
 */
using UnityEngine;
namespace GameService003
{
    public class CGame08WildMgr : MonoBehaviour,IFXAnis
    {
        [SerializeField]
        private GameObject[] m_goWild;

        public void initFX()
        {
            for (int i = 0; i < m_goWild.Length; i++)
            {
                m_goWild[i].SetActive(false);
            }
        }

        public void playFX(int _iFXindex)
        {
            m_goWild[_iFXindex].SetActive(true);
        }

        public void stopFX(int _iFXindex)
        {
            m_goWild[_iFXindex].SetActive(false);
        }
    }
}
