/*
 * Toggles wild effect objects by index. initFX hides them all; playFX and stopFX then turn one on
 * or off. The index must lie within the serialized array.
 */
using UnityEngine;
namespace GameService003
{
    public class CWildFXMgr : MonoBehaviour,IFXAnis
    {
        [SerializeField]
        private GameObject[] m_goAryWildFX;

        public void initFX()
        {
            for (int i = 0; i < m_goAryWildFX.Length; i++)
            {
                m_goAryWildFX[i].SetActive(false);
            }
        }

        public void playFX(int _iFXindex)
        {
            m_goAryWildFX[_iFXindex].SetActive(true);
        }

        public void stopFX(int _iFXindex)
        {
            m_goAryWildFX[_iFXindex].SetActive(false);
        }
    }
}
