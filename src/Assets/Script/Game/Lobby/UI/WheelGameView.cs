/*
 * Rotates the wheel graphic around Z. init sets the resting angle, setEndEngle stores a second
 * angle, and showWheelRotate tweens between the two over m_fRotationTime, shaped by the curve.
 * Update moves the tween forward each frame.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Lobby
{
	public class CWheelGameView : MonoBehaviour
	{
		[SerializeField]
		private RectTransform m_rtfWheel;

		[SerializeField]
		private RectTransform m_rtfWheelBG;

		// 旋轉動畫
		[SerializeField]
		private AnimationCurve m_aniCurveRotate;
		[SerializeField]
		private float m_fRotationTime = 3.0f;

		private AcTween.CAcTweenCore m_acTwRotation = new AcTween.CAcTweenCore(1f, 0f, 1.0f);

		private float m_fStartAngle = 0.0f ,m_fEndAngle = 0.0f;

		public void init(float _fStartAngle)
		{
			m_rtfWheel.localRotation = Quaternion.Euler(0, 0, _fStartAngle);
			m_fStartAngle = _fStartAngle;
		}

		public void setBGAngle(float _fBGAngle)
		{
			// The background gets a fixed 10-degree offset added to the given angle.
			m_rtfWheelBG.localRotation = Quaternion.Euler(0, 0, 10.0f + _fBGAngle);
		}

		public void setEndEngle(float _fEndAngle)
		{
			m_fEndAngle = _fEndAngle;
		}

		public void showWheelRotate(UnityAction _endCallback)
		{
			// The tween runs from the end angle back to the start angle, so setEndEngle must be
			// called first. The callback fires when the tween finishes.
			m_acTwRotation.setDurationTime(m_fRotationTime)
						.setTargetValue(from: m_fEndAngle, to: m_fStartAngle)
						.setUpdateCallBack(setWheelAngle)
						.setAnimationCurve(m_aniCurveRotate)
						.setAniEndCallBack(_endCallback)
						.playTween();
		}

		private void setWheelAngle(float _fAngle)
		{
			m_rtfWheel.localRotation = Quaternion.Euler(0, 0, _fAngle);
		}

		void Update()
		{
			m_acTwRotation.UpdateTween();
		}
	}//class CWheelGameView
}
