/*
 * Animates a bonus doll that jumps along a cubic Bezier curve from a given point to a fixed
 * target. Awake caches the shared SpriteGroup, shows the complete-state body sprites and hides the
 * object. MoveDollPos places and activates the doll, then setStart builds the four control points
 * in m_arrPos, using getLeft, getCenter and getLeftCenter to choose their x positions and order
 * from the doll index. Update then moves the doll one step per frame for 20 frames, switches to
 * COMPLETE and reports BONUSDOLLFALLEND through the callback registered by setCallBack.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameService016
{
    public class BonusDoll : MonoBehaviour
    {
        private enum BONUS_STATE : int
        {
            IDLE = 0,
            JUMP,
            COMPLETE
        }

        /// <summary>
        /// Only JUMP has behavior in Update; in IDLE and COMPLETE the doll stays where it is.
        /// </summary>
        [SerializeField]
        private BONUS_STATE m_eBonusState;
        public delegate void EndCallBack(int index);

        [SerializeField]
        private Image UpBody;      //上身
        [SerializeField]
        private Image DownBody;    //下身

        private SpriteGroup m_SpriteGroup;
        /// <summary>
        /// Frame counter for the jump. It is reset to 0 only when a jump finishes, so a jump
        /// restarted mid-flight continues from the current count.
        /// </summary>
        private int m_iTick = 0;
        private Vector2 m_MovePos = Vector2.zero;
        /// <summary>
        /// Four Bezier points written by setStart: start, two control points and end.
        /// </summary>
        private Vector2[] m_arrPos;
        /// <summary>
        /// Gates the jump in Update; setStart sets it and finishing the jump clears it.
        /// </summary>
        private bool m_bStart = true;
        private EndCallBack m_EndCallBack;
        void Awake()
        {
            // The scene must contain GameService16Main/Canvas with a SpriteGroup child, otherwise
            // Find returns null and Awake throws.
            Transform Gameplay = GameObject.Find("GameService16Main/Canvas").transform;
            if (m_SpriteGroup == null)
                m_SpriteGroup = Gameplay.Find("SpriteGroup").GetComponent<SpriteGroup>();
            UpBody.sprite = m_SpriteGroup.m_sprDollUpbody[(int)SpriteGroup.EDOLLUPBODY.COMPLETE];
            DownBody.sprite = m_SpriteGroup.getDolltDownSprite((int)SpriteGroup.EDOLLUPBODY.COMPLETE);
            // Starts hidden; MoveDollPos activates it.
            gameObject.SetActive(false);
        }
        void Start()
        {
        }
        void Update()
        {
            switch (m_eBonusState)
            {
                case BONUS_STATE.JUMP:
                    if (m_bStart)
                    {
                        // Time is counted in frames, not seconds, so t runs 0.05, 0.10 ... 1.0
                        // over 20 frames and the jump's duration depends on frame rate.
                        m_iTick++;
                        m_MovePos = getPointBezier(ref m_arrPos, m_iTick / 20f);
                        gameObject.transform.localPosition = new Vector3(m_MovePos.x, m_MovePos.y, 0);
                        if (m_iTick >= 20)
                        {
                            m_iTick = 0;
                            m_bStart = false;
                            m_eBonusState = BONUS_STATE.COMPLETE;
                            // m_EndCallBack is invoked without a null check, so setCallBack must
                            // have been called before a jump completes.
                            m_EndCallBack((int)EndCall.END_CALL_ID.BONUSDOLLFALLEND);
                        }
                    }
                    break;
            }

        }
        public void setCallBack(EndCallBack _CallBack, int i)
        {
            m_EndCallBack = _CallBack;
        }
        public void MoveDollPos(Vector2 _BonusPos, int m_iBonusDoll)
        {
            gameObject.transform.localPosition = new Vector3(_BonusPos.x, _BonusPos.y);
            gameObject.SetActive(true);

            //起始點
            Vector2 StartPos = new Vector2(transform.localPosition.x, transform.localPosition.y);
            //目標點
            Vector2 EndPos = new Vector2(-252f, -150f);
            // Control points are built before the state becomes JUMP because Update reads m_arrPos
            // on the next frame.
            setStart(StartPos, EndPos, m_iBonusDoll);
            m_eBonusState = BONUS_STATE.JUMP;
        }

        /// <summary>
        /// Evaluates a cubic Bezier in power form, a*t³ + b*t² + c*t + P0, with coefficients
        /// derived from the four points. At t = 0 the result is P0; at t = 1 it is a + b + c + P0,
        /// which equals P3. aryPos must hold at least four points; it is passed by ref but only
        /// read.
        /// </summary>
        public static Vector2 getPointBezier(ref Vector2[] aryPos, float t)
        {
            float ax, bx, cx;//x係數
            float ay, by, cy;//y係數
            float t2, t3;
            //求出係數
            cx = 3 * (aryPos[1].x - aryPos[0].x);
            bx = 3 * (aryPos[2].x - aryPos[1].x) - cx;
            ax = aryPos[3].x - aryPos[0].x - cx - bx;

            cy = 3 * (aryPos[1].y - aryPos[0].y);
            by = 3 * (aryPos[2].y - aryPos[1].y) - cy;
            ay = aryPos[3].y - aryPos[0].y - cy - by;

            t2 = t * t;
            t3 = t2 * t;

            Vector2 vecRe;
            vecRe.x = ax * t3 + bx * t2 + cx * t + aryPos[0].x;
            vecRe.y = ay * t3 + by * t2 + cy * t + aryPos[0].y;
            return vecRe;
        }

        /// <summary>
        /// True for indices 0..32 whose remainder mod 6 is 0, 1 or 2. For example, 7 gives true and
        /// 9 gives false. setStart uses it to choose the order of the two middle control points.
        /// </summary>
        public bool getLeft(int index)
        {
            bool bLeft = false;
            switch (index)
            {
                case 0:
                case 1:
                case 2:
                case 6:
                case 7:
                case 8:
                case 12:
                case 13:
                case 14:
                case 18:
                case 19:
                case 20:
                case 24:
                case 25:
                case 26:
                case 30:
                case 31:
                case 32:
                    {
                        bLeft = true;
                        break;
                    }
            }
            return bLeft;
        }

        /// <summary>
        /// True for indices 2..33 whose remainder mod 6 is 2 or 3; setStart gives these indices
        /// fixed control-point x values.
        /// </summary>
        public bool getCenter(int index)
        {
            bool bCenter = false;

            switch (index)
            {
                case 2:
                case 3:
                case 8:
                case 9:
                case 14:
                case 15:
                case 20:
                case 21:
                case 26:
                case 27:
                case 32:
                case 33:
                    {
                        bCenter = true;
                        break;
                    }
            }
            return bCenter;
        }

        /// <summary>
        /// True for indices 2..32 with remainder 2 mod 6, which is exactly the overlap of getCenter
        /// and getLeft.
        /// </summary>
        public bool getLeftCenter(int index)
        {
            bool bCenter = false;

            switch (index)
            {
                case 2:
                case 8:
                case 14:
                case 20:
                case 26:
                case 32:
                    {
                        bCenter = true;
                        break;
                    }
            }
            return bCenter;
        }

        public void setStart(Vector2 StartPos, Vector2 EndPos, int iindex)
        {
            Vector2 Middle;
            Vector2 left, right;
            // The control points sit 300 above the start, or 500 for index 30 and above.
            int iheight = 300;
            if (iindex >= 30)
            {
                iheight = 500;
            }
            // Both middle control points share this y, which pulls the curve upward between start
            // and end.
            Middle = new Vector2((StartPos.x + EndPos.x) / 2, StartPos.y + iheight);

            if (getCenter(iindex))
            {
                if (getLeftCenter(iindex))
                {
                    left = new Vector2(-227, Middle.y);
                    right = new Vector2(-202, Middle.y);
                }
                else
                {
                    left = new Vector2(-280, Middle.y);
                    right = new Vector2(-306, Middle.y);
                }
            }
            else
            {
                // For non-center indices the middle points use the start x and the midpoint x.
                // Example: start (100, 0), end (-252, -150), index 4 gives Middle (-76, 300).
                // Index 4 is not in getLeft, so the points become (100, 0), (100, 300), (-76,
                // 300), (-252, -150).
                left = new Vector2(Middle.x, Middle.y);
                right = new Vector2(StartPos.x, Middle.y);
            }

            if (getLeft(iindex))
            {
                m_arrPos = new Vector2[]{new Vector2(StartPos.x,StartPos.y),
                                         new Vector2(left.x,Middle.y),
                                         new Vector2(right.x,Middle.y),
                                         new Vector2(EndPos.x, EndPos.y)
                                        };
            }
            else
            {
                m_arrPos = new Vector2[]{new Vector2(StartPos.x,StartPos.y),
                                          new Vector2(right.x,Middle.y),
                                          new Vector2(left.x,Middle.y),
                                          new Vector2(EndPos.x, EndPos.y)
                                        };
            }
            // Re-arms Update so that the next JUMP state animates.
            m_bStart = true;
        }
    }
}
