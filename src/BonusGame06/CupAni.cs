/*
 * Animates one cup by tweening its local y toward one of two configured heights, or its y and z
 * rotation back to 0, and runs a caller's callback when each move ends. Both tweens advance only
 * from Update, so pausing skips that work and sets the Animator speeds to 0. A separate tips
 * Animator is shown, sped up and hidden on request.
 */
using UnityEngine;
using AcTween;
using UnityEngine.Events;

namespace BonusGame06 {
    public class CupAni : MonoBehaviour , Public.IBonusPause {

        [SerializeField]
        private float m_fSelectShowHight = 200;

        [SerializeField]
        private float m_fOtherShowHight = 100;

        [SerializeField]
        private Animator m_aniCup;
	
		[SerializeField]
        private AnimationCurve m_aniCurveMove = new AnimationCurve();

        [SerializeField]
		private float m_fMoveTime = 0.5f;
		
		[SerializeField]
		private Animator m_aniCupBtnTips;

        private UnityAction m_CupAniCallBack;

        AcTween.CAcTweenCore m_CupMoveY = new CAcTweenCore();
        AcTween.CAcTweenCore m_CupRotationZ = new CAcTweenCore();

        /// <summary>
        /// This is set only once a rise has finished. showCupDown checks it, so a down request made
        /// before or during a rise is ignored and its callback never runs.
        /// </summary>
        private bool m_bCupInTop;

        bool m_bPauseUpdate;

        public void showCupUp(UnityAction _CupAniCallBack) {
            m_CupAniCallBack = _CupAniCallBack;
            // The Animator is off while the tween writes the transform, and the end callback turns
            // it back on with the looping clip.
            m_aniCup.enabled = false;
            m_CupMoveY.setTargetValue(m_fOtherShowHight, 0).setDurationTime(m_fMoveTime)
                .setAnimationCurve(m_aniCurveMove).setUpdateCallBack(setCupPositionY).setAniEndCallBack(onCupInTop).playTween();
            m_bCupInTop = false;
        }

        private void onCupInTop() {
            m_bCupInTop = true;
            m_aniCup.enabled = true;
            m_aniCup.Play( "Cup_Loop_Select" , 0 , 0f );

            if (m_CupAniCallBack != null) {
                m_CupAniCallBack();
            }
        }

        public void showCupSelect(UnityAction _CupAniCallBack) {
            m_CupAniCallBack = _CupAniCallBack;
            m_aniCup.enabled = false;
            // This is the same rise as showCupUp, but to the select height, and it ends in
            // onCupInSelect.
            m_CupMoveY.setTargetValue(m_fSelectShowHight, 0).setDurationTime(m_fMoveTime)
                .setAnimationCurve(m_aniCurveMove).setUpdateCallBack(setCupPositionY).setAniEndCallBack(onCupInSelect).playTween();
            m_bCupInTop = false;
        }

        private void onCupInSelect() {
            m_bCupInTop = true;
            m_aniCup.enabled = true;
            m_aniCup.Play( "Cup_Loop_Select" , 0 , 0f );

            if (m_CupAniCallBack != null) {
                m_CupAniCallBack();
            }
        }

        public void showCupDown(UnityAction _CupAniCallBack) {
			if(m_bCupInTop){
	            m_CupAniCallBack = _CupAniCallBack;
	            m_aniCup.enabled = false;
	            // The drop starts from the current y and angle. The caller's callback is the
	            // position tween's end callback, while the rotation tween has the same duration
	            // and no end callback.
	            m_CupMoveY.setTargetValue( 0f , transform.localPosition.y ).setDurationTime( m_fMoveTime ).setAnimationCurve( m_aniCurveMove ).setUpdateCallBack( setCupPositionY ).setAniEndCallBack( m_CupAniCallBack ).playTween();
                m_CupRotationZ.setTargetValue( 0f , transform.localRotation.z ).setDurationTime( m_fMoveTime ).setAnimationCurve( m_aniCurveMove ).setUpdateCallBack( setCupRotationZ ).playTween();
			}
        }

        public void showCupBtnTips() {
            m_aniCupBtnTips.gameObject.SetActive( true );
            m_aniCupBtnTips.speed = 1f;
        }

        public void speedUpTips() {
            m_aniCupBtnTips.speed = 2.0f;
        }

        public void closeCupBtnTips() {
            m_aniCupBtnTips.gameObject.SetActive( false );
        }

        private void setCupPositionY(float _fPositionY) {
            transform.localPosition = new Vector3( transform.localPosition.x, _fPositionY , 0f );
        }

        private void setCupRotationZ(float _fRotationZ) {
            // The value is used as the raw z of a quaternion with w fixed at 1. showCupDown starts
            // from localRotation.z, so it moves that same component back to 0.
            transform.localRotation = new Quaternion(0f,0f,_fRotationZ,1f);
        }

        private void Update() {
            if (m_bPauseUpdate == false) {
                m_CupMoveY.UpdateTween();
                m_CupRotationZ.UpdateTween( false );
            }
        }

        public void pauseAnimation() {
            m_bPauseUpdate = true;
            m_aniCup.speed = 0f;
            m_aniCupBtnTips.speed = 0f;
        }

        /// <summary>
        /// The tips speed comes back as 1 even if speedUpTips had set it to 2.
        /// </summary>
        public void unPauseAnimation() {
            m_bPauseUpdate = false;
            m_aniCup.speed = 1f;
            m_aniCupBtnTips.speed = 1f;
        }
    }
}
