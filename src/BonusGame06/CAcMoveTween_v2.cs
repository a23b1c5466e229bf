/*
 * Moves a RectTransform's anchored position from where it stands when setMoveTarget is called
 * toward a target point. setMoveTarget must run before the tween updates, since each update writes
 * to the object it stored.
 */
using UnityEngine;
using AcTween;

namespace BonusGame06 {
    public class CAcMoveTween_v2 : CAcTweenCore {
        private RectTransform m_rtfMoveObject;
        private Vector2 m_v2TargetPoint;
        private Vector2 m_v2StartPoint;
        private Vector2 m_v2DeltaMove;

        public CAcMoveTween_v2()
        : base( 1f ) {
        }

        public CAcTweenCore setMoveTarget(RectTransform _rtfMoveObject , Vector2 _v2TargetPoint) {
            if (null != _rtfMoveObject) {
                m_rtfMoveObject = _rtfMoveObject;
                m_v2TargetPoint = _v2TargetPoint;
                m_v2StartPoint = m_rtfMoveObject.anchoredPosition;
                m_v2DeltaMove = m_v2TargetPoint - m_v2StartPoint;
            }
            return this;
        }

        protected override void onTweenValueUpdate() {

            // The position is start plus offset times the playing value, so 0.5 puts the object
            // halfway between start and target.
            m_rtfMoveObject.anchoredPosition = m_v2StartPoint + (m_v2DeltaMove * m_fPlayingValue);
        
        }
    }
}
