/*
 * Drops a transform's local y to a target height and then plays two smaller rebounds, advancing
 * one step per frame from Update. DoBounce stores the target, restitution, callback and speed
 * scale, then enters FALLDOWN. FallDown, Bounce_1 and Bounce_2 each add to m_fTimer, work out a
 * per-frame step m_fVSpeed, move the cached position temp and write it back through fixPos. In
 * FINISH the callback runs, Reset restores the timer, speeds and acceleration, and the state
 * returns to IDLE.
 */
using UnityEngine;

namespace Bounce
{
    public class doBounce : MonoBehaviour
    {
        private enum ESTATE
        {
            IDLE,
            FALLDOWN,
            BOUNCE_1,
            BOUNCE_2,
            FINISH
        }

        [SerializeField]
        private ESTATE m_eState;

        private Transform m_ObjTrans;
        private float m_fTargetY;
        private float m_fV0Speed;
        private float m_fVSpeed;
        private float m_fHeight;
        private float m_fTimer;

        private float m_fCoefficient_Of_Restitution = 0.2f;
        private float m_fAcceleration = 40;

        /// <summary>
        /// Working copy of the local position. Only its y changes during a bounce, and the whole
        /// vector is written back each frame, so x and z stay as captured in DoBounce.
        /// </summary>
        private Vector3 temp = new Vector3(0, 0, 0);

        public delegate void BounceCallBack();

        private BounceCallBack m_BounceCallBack;
    


        void Update()
        {
            switch (m_eState)
            {
                case ESTATE.IDLE:
                    {

                    }
                    break;
                case ESTATE.FALLDOWN:
                    {
                        FallDown();
                    }
                    break;
                case ESTATE.BOUNCE_1:
                    {
                        Bounce_1();
                    }
                    break; case ESTATE.BOUNCE_2:
                    {
                        Bounce_2();
                    }
                    break;
                case ESTATE.FINISH:
                    {
                        if (null != m_BounceCallBack)
                        {
                            m_BounceCallBack();
                        }
                        Reset();
                        m_eState = ESTATE.IDLE;
                    }
                    break;
                default:
                    break;
            }
        }

        public void DoBounce(Transform _ObjTrans, float _fTargetY, float _fCoefficient_Of_Restitution, BounceCallBack _BounceCallBack, bool _bRelative = false ,float _fSpeed = 1.0f)
        {
            m_ObjTrans = _ObjTrans;
            m_fTargetY = _fTargetY;

            // A negative coefficient keeps the current value, which is 0.2 unless an earlier call
            // changed it.
            if (_fCoefficient_Of_Restitution < 0)
            {

            }
            else
            {
                m_fCoefficient_Of_Restitution = _fCoefficient_Of_Restitution;
            }


            m_BounceCallBack = _BounceCallBack;
            // The speed factor scales acceleration until Reset sets it back to 40 after the bounce
            // finishes.
            m_fAcceleration *= _fSpeed;

            temp = m_ObjTrans.localPosition;
            // Relative mode treats _fTargetY as an offset: y 100 with -50 gives a target of 50 and
            // a height of 50.
            if (_bRelative)
            {
                m_fHeight = Mathf.Abs(m_fTargetY);
                m_fTargetY = m_ObjTrans.localPosition.y + m_fTargetY;
            }
            else
            {
                m_fHeight = Mathf.Abs(m_ObjTrans.localPosition.y - m_fTargetY);
            }

            m_eState = ESTATE.FALLDOWN;
        }

        void FallDown()
        {
            m_fTimer += Time.deltaTime;

            // The step is subtracted straight from y, so it is per frame and grows with time: with
            // acceleration 40, at 0.1 s it is 1 + 4 = 5 units.
            m_fVSpeed = 1 + m_fAcceleration * m_fTimer;
            if (m_ObjTrans.localPosition.y >= m_fTargetY)
            {
                // When the next step would pass the target, snap to it and start the first rebound
                // with the step scaled by restitution: 5 × 0.2 gives 1.
                if (temp.y - m_fVSpeed < m_fTargetY)
                {
                    temp.y = m_fTargetY;
                    m_fTimer = 0;
                    m_fHeight = m_fTargetY + m_fHeight * (m_fCoefficient_Of_Restitution * m_fCoefficient_Of_Restitution);
                    m_fV0Speed = m_fVSpeed * m_fCoefficient_Of_Restitution;
                    m_eState = ESTATE.BOUNCE_1;
                }
                else
                {
                    temp.y -= m_fVSpeed;
                }
            }

            fixPos();

        }

        void Bounce_1()
        {
            m_fTimer += Time.deltaTime;

            // The upward step shrinks over time and then turns negative. With V0 1 and
            // acceleration 40 it is 2 at the start and 0 at 0.05 s, after which the object falls
            // back.
            m_fVSpeed = 1 + m_fV0Speed - m_fAcceleration * m_fTimer;
            if (m_ObjTrans.localPosition.y >= m_fTargetY)
            {
                // Landing below the target ends this rebound; the second starts from the landing
                // step's size times restitution.
                if (temp.y + m_fVSpeed < m_fTargetY)
                {
                    temp.y = m_fTargetY;

                    m_fTimer = 0;

                    m_fHeight = Mathf.Abs(m_fHeight - m_fTargetY);
                    m_fHeight = m_fTargetY + m_fHeight * (m_fCoefficient_Of_Restitution * m_fCoefficient_Of_Restitution);

                    m_fV0Speed = Mathf.Abs(m_fVSpeed) * m_fCoefficient_Of_Restitution;

                    m_eState = ESTATE.BOUNCE_2;
                }
                else
                {
                    temp.y += m_fVSpeed;
                }
            }

            fixPos();
        }

        void Bounce_2()
        {
            m_fTimer += Time.deltaTime;

            m_fVSpeed = 1 + m_fV0Speed - m_fAcceleration * m_fTimer;
            if (m_ObjTrans.localPosition.y >= m_fTargetY)
            {
                // The second landing ends the effect; Update runs the callback and the reset on
                // the next frame.
                if (temp.y + m_fVSpeed < m_fTargetY)
                {
                    temp.y = m_fTargetY;
                    m_fTimer = 0;
                    m_eState = ESTATE.FINISH;
                }
                else
                {
                    temp.y += m_fVSpeed;
                }
            }
                
            fixPos();
        }

        void Reset()
        {
            m_fTimer = 0;
            m_fV0Speed = 0;
            m_fVSpeed = 0;
            m_fAcceleration = 40;
        }

        void fixPos()
        {
            m_ObjTrans.localPosition = temp;
        }
    }
}
