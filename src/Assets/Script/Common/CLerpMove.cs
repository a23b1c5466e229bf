/*
 * Oscillates a target transform along local x or y around its starting position, lerping between
 * the two offsets and swapping them at each end so the motion ping-pongs.
 */
using UnityEngine;

namespace Public
{
    public class CLerpMove : MonoBehaviour
    {
        public enum E_MOVE_MODE
        {
            VERTICAL,//垂直
            HORIZONTAL,//水平
        }

        [SerializeField]
        private Transform m_transTarger;
        public E_MOVE_MODE m_eMoveType;
        public float m_fSpeed = 1.0f;
        public float m_fMiniMum=-5;
        public float m_fMaximum=5;

        private float m_fLerpSpeed;
        private float m_fMoveDistance;
        private Vector3 m_vect3Pos;

        private Vector3 m_vect3temp=Vector3.zero;

        private void Awake()
        {
            // Offsets are added to this base captured once, so later moves of the target are
            // overwritten.
            m_vect3Pos = m_transTarger.localPosition;
        }

        private void Update()
        {
            setMoveY();
        }

        private void setMoveY()
        {
            // m_fSpeed 1 gives one full sweep per second.
            m_fMoveDistance = Mathf.Lerp(m_fMiniMum,m_fMaximum, m_fLerpSpeed);
            m_fLerpSpeed += Time.deltaTime * m_fSpeed;

            //使得當前的培養液反覆的橫移做震盪(上下震盪，左右震盪)
            if (m_fLerpSpeed >= 1.0f)
            {
                // Resetting to 0 drops any overshoot; swapping reverses direction, e.g. -5 to 5,
                // then 5 to -5.
                m_fLerpSpeed = 0f;
                float temp = m_fMiniMum;
                m_fMiniMum = m_fMaximum;
                m_fMaximum = temp;
            }

            if (m_eMoveType == E_MOVE_MODE.VERTICAL)
            {
                m_vect3temp.y = m_fMoveDistance;
            }
            else
            {
                m_vect3temp.x = m_fMoveDistance;
            }

            m_transTarger.localPosition = m_vect3Pos + m_vect3temp;
        }
    }
}
