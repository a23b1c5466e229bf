/*
 * Sways a group of suns from side to side and passes sun-fall requests on to individual suns. init
 * records the group's anchored position and starts a looping tween on x. Each tween update writes
 * only the new x, and y stays at the value captured in init. showSunFall forwards to the SunAni at
 * the given index. Update advances the sway unless paused. Pausing here does not pause the
 * individual SunAni objects, which have their own pause methods.
 */
using UnityEngine;
using UnityEngine.Events;
using AcTween;
using Public;

namespace BonusGame06
{
    /// <summary>
    /// 控制太陽上升的腳本
    /// </summary>
    public class SunsMgr : MonoBehaviour,IBonusPause
    {
        [SerializeField]
        private SunAni[] m_aniArySun;

        /// <summary>
        /// 左右移動的太陽群物件
        /// </summary>
        [SerializeField]
        private RectTransform m_rtfSunMgr;

        /// <summary>
        /// 左右移動時間
        /// </summary>
        [SerializeField]
        private float m_fMoveSunMgrTime = 2;

        /// <summary>
        /// 左右移動距離
        /// </summary>
        [SerializeField]
        private float m_fMoveDistance = 5;

        /// <summary>
        /// 左右移動的動畫曲線
        /// </summary>
        [SerializeField]
        private AnimationCurve m_aniCurveMove = new AnimationCurve();

        /// <summary>
        /// 左右移動的動畫
        /// </summary>
        private CAcTweenCore m_acTwMoveSunMgr = new CAcTweenCore(1, 0, 1);

        /// <summary>
        /// Cached anchored position. setPositionX changes only x, so y keeps the value read in
        /// init.
        /// </summary>
        private Vector2 m_v2SunsMgrPosition = new Vector2();
        /// <summary>
        /// 物件更新
        /// </summary>
        private bool m_bAcAniActive = true;

        /// <summary>
        /// 初始化
        /// </summary>
        public void init()
        {
            m_v2SunsMgrPosition = m_rtfSunMgr.anchoredPosition;
            // Sways from the current x to x plus m_fMoveDistance; with x at 0 and distance 5, it
            // moves from 0 to 5 along the curve over m_fMoveSunMgrTime seconds and loops.
            m_acTwMoveSunMgr.setTargetValue(m_rtfSunMgr.anchoredPosition.x + m_fMoveDistance, m_rtfSunMgr.anchoredPosition.x)
                .setDurationTime(m_fMoveSunMgrTime)
                .setAnimationCurve(m_aniCurveMove)
                .setLoop(true)
                .setUpdateCallBack(setPositionX)
                .playTween();
        }

        /// <summary>
        /// 太陽掉下來的動畫
        /// </summary>
        /// <param name="_iSunIndex"></param>
        /// <param name="_uaSunAniCallback"></param>
        public void showSunFall(int _iSunIndex, UnityAction _uaSunAniCallback)
        {
            // An out-of-range index is ignored and its callback is never called.
            if (0 <= _iSunIndex && m_aniArySun.Length > _iSunIndex)
            {
                m_aniArySun[_iSunIndex].showSunfall(_uaSunAniCallback);
            }
        }


        private void setPositionX(float _fMoveX)
        {
            m_v2SunsMgrPosition.x = _fMoveX;
            m_rtfSunMgr.anchoredPosition = m_v2SunsMgrPosition;
        }
        private void Update()
        {
            if (m_bAcAniActive)
            {
                m_acTwMoveSunMgr.UpdateTween();
            } 
        }

        public void pauseAnimation()
        {
            // Only the sway tween stops; the sun animators keep running unless they are paused
            // separately.
            m_bAcAniActive = false;
        }

        public void unPauseAnimation()
        {
            m_bAcAniActive = true;
        }
    }
}
