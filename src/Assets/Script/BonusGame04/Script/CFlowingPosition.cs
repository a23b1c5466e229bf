/*
 * Keeps a shadow object glued to a target: every frame it copies the target's local position,
 * shifted down by 0.2 and back by 2 on z, and initShadow makes sure the shadow's image is turned
 * on.
 */
using UnityEngine;

namespace BonusGame04 {
    public class CFlowingPosition : MonoBehaviour {
        [SerializeField]
        private Transform m_tfSelf;
        [SerializeField]
        private Transform m_tfTarget;
        [SerializeField]
        private UnityEngine.UI.Image m_imgTarget;

        private Vector3 m_v3PositionBuffer = new Vector3();

        public void initShadow() {
            if (!m_imgTarget.enabled) {
                m_imgTarget.enabled = true;
            }
        }

        void Update() {
            m_v3PositionBuffer = m_tfTarget.localPosition;
            m_tfSelf.localPosition = m_v3PositionBuffer + new Vector3(0.0f, -0.2f, 2.0f);
        }
    }
}
