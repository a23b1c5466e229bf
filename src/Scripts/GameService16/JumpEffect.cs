/*
 * Animates one cell as a squash-and-hop: squash, stretch while rising, fall back to rest, squash
 * again, then settle, with one state per phase. The owner starts it with Jump and must call
 * UpdateRun each frame, which DollPlate does from its Update. At the top of the rise it passes the
 * code given to Jump to the registered callback, and DollPlate uses that moment to set the cell's
 * doll. Each call moves a fixed step with no deltaTime scaling, so the duration depends on the
 * frame rate.
 */
namespace GameService016{
    using UnityEngine;
    using UnityEngine.UI;

    public class JumpEffect : MonoBehaviour {
        private enum EFFECTSTATE { IDLE = 0, RETRACT, STRECTH, RETRECTBACK, RETRACT2 ,STRECTH2 }
        [SerializeField]
        private EFFECTSTATE m_eEffectState = EFFECTSTATE.IDLE;  //馬戲團狀態
        private static float MIN_PORPROTION, MAX_SIZE_PORPROTION_Y;

        public delegate void EndCallBack(int index);
        private int m_nCallBack;
        private static float MORE_POS_Y;
        private Transform m_JumpTrans;
        private Vector3 m_UnitLocalPos = new Vector3(0f, 0f, 0f),
                        m_UnitLocalSize = new Vector3(0f, 0f, 0f), 
                        UnitPosTemp = new Vector3(0f, 0f, 0f), 
                        UnitSizeTemp = new Vector3(0f, 0f, 0f);
        /// <summary>
        /// Per-call steps: m_fx for x scale and m_fy for y scale, with m_fy times m_fStrecth for
        /// the rise and m_fy times m_fRetractBack for the fall.
        /// </summary>
        private float m_fx = 0.1f, m_fy = 0.11f, m_fStrecth = 15f, m_fRetractBack = 45f;
        private EndCallBack m_EndCallBack;

        /// <summary>
        /// Rest position, captured in Awake; the rise starts from it and the fall ends at it.
        /// </summary>
        public Vector3 UnitLocalPos {
            get { return m_UnitLocalPos; }
            set { m_UnitLocalPos = value; }
        }

        public Vector3 UnitLocalSize {
            get { return m_UnitLocalSize; }
            set { m_UnitLocalSize = value; }
        }

        /// <summary>
        /// Captures position and scale when the component wakes, so the transform should already be
        /// placed by then.
        /// </summary>
        void Awake() {
            m_JumpTrans = this.transform;
            UnitLocalPos = m_JumpTrans.localPosition;
            UnitLocalSize = m_JumpTrans.localScale;
        }

        // Use this for initialization
        void Start() {

        }

        // 設置回傳
        public void setCallBack(EndCallBack _CallBack, int i) {
            // The callback later receives m_nCallBack, not i.
            m_EndCallBack = _CallBack;
        }

        // Update is called once per frame
        public void UpdateRun() {
            switch (m_eEffectState) {
                case EFFECTSTATE.IDLE:
                    break;
                case EFFECTSTATE.RETRACT:
                    Retract();
                    break;
                case EFFECTSTATE.STRECTH:
                    Strecth();
                    break;
                case EFFECTSTATE.RETRECTBACK:
                    RetrectBack();
                    break;
                case EFFECTSTATE.RETRACT2:
                    Retract2();
                    break;
                case EFFECTSTATE.STRECTH2:
                    Strecth2();
                    break;
            }
        }

        /// <summary>
        /// Restarts from RETRACT with the given code. The callback must already be set, because
        /// Strecth invokes it without a check.
        /// </summary>
        public void Jump(int _nCallBack) {
            m_eEffectState = EFFECTSTATE.RETRACT;
            m_nCallBack = _nCallBack;
        }

        // 收縮
        private void Retract() {
            // Each call widens x by m_fx and shrinks y by m_fy: from scale 1, y goes 1.0, 0.89,
            // 0.78, and the call that sees 0.78 switches to STRECTH.
            if (m_JumpTrans.localScale.y > 0.8f) {
                UnitSizeTemp = m_JumpTrans.localScale;
                UnitSizeTemp -= new Vector3(-m_fx, m_fy, 0);
                m_JumpTrans.localScale = UnitSizeTemp;
              
            } else {
                m_eEffectState = EFFECTSTATE.STRECTH;
            }
        }

        // 伸展
        private void Strecth() {
            // Scale and height change independently; only reaching the height ends this phase.
            if (m_JumpTrans.localScale.y < 1.1f) {
                UnitSizeTemp = m_JumpTrans.localScale;
                UnitSizeTemp -= new Vector3(m_fx, -m_fy, 0);
                m_JumpTrans.localScale = UnitSizeTemp;
            }

            // The cell rises about 1.65 per call (0.11 × 15), so starting from rest the seventh
            // call, at about 9.9 above rest, fires the callback.
            if (m_JumpTrans.localPosition.y < UnitLocalPos.y + 9f) {
                UnitPosTemp = m_JumpTrans.localPosition;
                UnitPosTemp += new Vector3(0, m_fy * m_fStrecth, 0);
                m_JumpTrans.localPosition = UnitPosTemp;
            } else {
                m_EndCallBack(m_nCallBack);
                m_eEffectState = EFFECTSTATE.RETRECTBACK;
            }
        }

        // 回撤
        private void RetrectBack() {
            if (this.transform.localScale.y > 1f) {
                UnitSizeTemp = m_JumpTrans.localScale;
                UnitSizeTemp -= new Vector3(-m_fx, m_fy, 0);
                m_JumpTrans.localScale = UnitSizeTemp;

            }
            // The cell falls about 4.95 per call (0.11 × 45) while y scale shrinks toward 1.
            if (this.transform.localPosition.y > UnitLocalPos.y) {
                UnitPosTemp = m_JumpTrans.localPosition;
                UnitPosTemp -= new Vector3(0, m_fy * m_fRetractBack, 0);
                m_JumpTrans.localPosition = UnitPosTemp;
            } else {
                // Snaps to the rest position, since the last step can overshoot below it.
                m_JumpTrans.localPosition = UnitLocalPos;
                m_eEffectState = EFFECTSTATE.RETRACT2;
            }
        }

        // 收縮
        private void Retract2() {
            if (m_JumpTrans.localScale.y > 0.8f) {
                UnitSizeTemp = m_JumpTrans.localScale;
                UnitSizeTemp -= new Vector3(-m_fx, m_fy, 0);
                m_JumpTrans.localScale = UnitSizeTemp;

            } else {
                m_eEffectState = EFFECTSTATE.STRECTH2;
            }
        }

        // 伸展
        private void Strecth2() {
            // Grows y back until it reaches 1, then goes IDLE, which ends the hop.
            if (m_JumpTrans.localScale.y < 1f) {
                UnitSizeTemp = m_JumpTrans.localScale;
                UnitSizeTemp -= new Vector3(m_fx, -m_fy, 0);
                m_JumpTrans.localScale = UnitSizeTemp;
            } else {
                m_eEffectState = EFFECTSTATE.IDLE;
            }
        }


    }
}
