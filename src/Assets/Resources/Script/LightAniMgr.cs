/*
 * On start, loops the left and right light sets in restart mode and the bottom set in ping-pong
 * mode; all three must be assigned in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game004
{
    public class LightAniMgr : MonoBehaviour
    {
        [SerializeField]
        private LightAni m_LightAni_L = null;
        [SerializeField]
        private LightAni m_LightAni_R = null;
        [SerializeField]
        private LightAni m_LightAni_Botton = null;
        // 開始時觸發
        private void Start()
        {
            m_LightAni_L.PlayLightAni();
            m_LightAni_R.PlayLightAni();
            m_LightAni_Botton.PlayLightAni(true);
        }
    }
}
