/*
 * Flies a plane marker from one point to another with a single tween sequence, growing it from
 * nothing to a set scale along a curve and turning it toward the direction of travel. On every
 * update during the flight, the plane's anchored position goes to a callback set by
 * setUpdateCallback, and the completion callback passed to showMovePlane fires at the end. Each
 * flight replaces the stored sequence.
 */
using UnityEngine;
using DG.Tweening;

namespace BonusGame05
{
    /// <summary>
    /// 飛機移動控制
    /// </summary>
    public class CPlaneMove : MonoBehaviour, Public.IBonusPause
    {

        /// <summary>
        /// 在飛機 move update 中執行的移動參數
        /// </summary>
        private TweenCallback<Vector2> m_tweenUpdate;

        /// <summary>
        /// 飛機座標
        /// </summary>
        [SerializeField]
        private RectTransform m_rtfPlane;

        /// <summary>
        /// 飛機的移動曲線（縮放）
        /// </summary>
        [SerializeField]
        private AnimationCurve m_aniCurveScale = new AnimationCurve();

        /// <summary>
        /// 飛機的縮小到最小倍數
        /// </summary>
        [SerializeField]
        private float m_fMaxScale = 0.5f;

        /// <summary>
        /// 一次飛航到達 move time
        /// </summary>
        [SerializeField]
        private float m_fMoveTime = 1.0f;

        /// <summary>
        /// 移動的方式
        /// </summary>
        [SerializeField]
        private Ease m_easeMove = Ease.InCubic;

        /// <summary>
        /// 移動曲線
        /// </summary>
        private Sequence m_seqPlaneMoveAni;

        /// <summary>
        /// 初始化飛機的位置
        /// </summary>
        /// <param name="_v2PlanePosition"></param>
        public void initPlane(Vector2 _v2PlanePosition)
        {
            m_rtfPlane.anchoredPosition = _v2PlanePosition;
            // Zero scale hides the plane until a flight grows it.
            m_rtfPlane.localScale = Vector3.zero;
        }

        /// <summary>
        /// 設定刷新的 callback
        /// </summary>
        /// <param name="_tweenUpdate"></param>
        public void setUpdateCallback(TweenCallback<Vector2> _tweenUpdate)
        {
            m_tweenUpdate = _tweenUpdate;
        }

        /// <summary>
        /// 顯示飛機移動
        /// </summary>
        /// <param name="_v2StartPosition"></param>
        /// <param name="_v2TargetPosition"></param>
        /// <param name="_moveCallback"></param>
        public void showMovePlane(Vector2 _v2StartPosition, Vector2 _v2TargetPosition, TweenCallback _moveCallback)
        {
            // The sequence is created first, and the plane is reset to zero scale at the start
            // point before any tween is added.
            m_seqPlaneMoveAni = DOTween.Sequence();

            // 先放在起始點後馬上縮小
            m_rtfPlane.localScale = Vector3.zero;
            m_rtfPlane.anchoredPosition = _v2StartPosition;

            // 計算移動角度
            float fDegree = -Mathf.Atan2(_v2TargetPosition.y - _v2StartPosition.y, _v2TargetPosition.x - _v2StartPosition.x) * Mathf.Rad2Deg;

            // The angle is the negated direction of travel in degrees, applied as the X Euler
            // angle with Y fixed at 90 and Z at -90. Example: from (0, 0) to (100, 100), atan2
            // gives 45 degrees, so fDegree is -45.
            if (_v2StartPosition.x > _v2TargetPosition.x)
            {
                // 往左下或左上
                m_rtfPlane.localRotation = Quaternion.Euler(fDegree, 90f, -90f);
            }
            else
            {
                // 往右下或右上
                m_rtfPlane.localRotation = Quaternion.Euler(fDegree, 90f, -90f);
            }

            // Position follows m_easeMove while scale rises from zero to m_fMaxScale using the
            // curve as its ease, both over m_fMoveTime.
            m_seqPlaneMoveAni
                .Append(m_rtfPlane.DOLocalMove(_v2TargetPosition, m_fMoveTime).SetEase(m_easeMove))
                .Join(m_rtfPlane.DOScale(m_fMaxScale, m_fMoveTime).SetEase(m_aniCurveScale))
                .OnUpdate(onUpdatePlane)
                .OnComplete(_moveCallback);
        }

        /// <summary>
        /// 在飛機 update 時做的動作
        /// </summary>
        private void onUpdatePlane()
        {
            // 刷新飛機位置
            if (m_tweenUpdate != null)
                m_tweenUpdate(m_rtfPlane.anchoredPosition);
        }

        /// <summary>
        /// 銷毀
        /// </summary>
        private void OnDestroy()
        {
            // Kills the flight so it stops updating a destroyed transform and does not fire its
            // callbacks.
            if(m_seqPlaneMoveAni!=null)
                m_seqPlaneMoveAni.Kill();
        }

        public void pauseAnimation()
        {
            if (m_seqPlaneMoveAni != null)
                m_seqPlaneMoveAni.Pause();
        }

        public void unPauseAnimation()
        {
            // pauseAnimation pauses explicitly but this toggles, so unpause only resumes a
            // sequence that pauseAnimation paused.
            if (m_seqPlaneMoveAni != null)
                m_seqPlaneMoveAni.TogglePause();
        }
    }

}
