/*
 * Moves a float from a start value to a target over a duration, after an optional delay. It has no
 * timing source of its own: the owner must call UpdateTween every frame. Fluent setters configure
 * it, and playTween sets the clock to minus the delay. Each update turns elapsed time into a 0..1
 * progress, optionally reshapes it through an AnimationCurve, and interpolates. The result goes to
 * onTweenValueUpdate, which subclasses override and which by default calls the update callback.
 * When the end is reached without looping, it snaps to the target, deactivates and fires the end
 * callback.
 */
using UnityEngine;
using UnityEngine.Events;

namespace AcTween
{
	/// <summary>
	/// 數值補間：延遲後在持續時間內由起始值跑到目標值(有動畫曲線時依曲線取值)，
	/// 由使用者在自己的Update呼叫UpdateTween推動
	/// </summary>
	public class CAcTweenCore
	{
		protected float m_fTargetValue;
		protected float m_fStartValue;
		protected float m_fDuration;
		protected float m_fDelayTime;
		/// <summary>
		/// 已播放時間，延遲中為負值
		/// </summary>
		protected float m_fPlayingTime;
		/// <summary>
		/// 目前的補間值
		/// </summary>
		protected float m_fPlayingValue;
		protected bool m_bIsActive;
		protected bool m_bLoop;
		protected AnimationCurve m_aniCurve;
		protected UnityAction<float> m_updateCallback;
		protected UnityAction m_endCallback;

		public bool bIsActive { get { return m_bIsActive; } }

		public CAcTweenCore(float _fTargetValue = 1f, float _fStartValue = 0f, float _fDuration = 1f)
		{
			m_fTargetValue = _fTargetValue;
			m_fStartValue = _fStartValue;
			m_fDuration = _fDuration;
			m_fPlayingValue = _fStartValue;
		}

		/// <summary>
		/// 設定數值：from為目標值(曲線為1時)，to為起始值(曲線為0時)
		/// </summary>
		public CAcTweenCore setTargetValue(float from, float to)
		{
			m_fTargetValue = from;
			m_fStartValue = to;
			return this;
		}

		public CAcTweenCore setDurationTime(float _fDuration)
		{
			m_fDuration = _fDuration;
			return this;
		}

		public CAcTweenCore setDelay(float _fDelay)
		{
			m_fDelayTime = _fDelay;
			return this;
		}

		public CAcTweenCore setAnimationCurve(AnimationCurve _aniCurve)
		{
			m_aniCurve = _aniCurve;
			return this;
		}

		public CAcTweenCore setLoop(bool _bLoop)
		{
			m_bLoop = _bLoop;
			return this;
		}

		public CAcTweenCore setUpdateCallBack(UnityAction<float> _updateCallback)
		{
			m_updateCallback = _updateCallback;
			return this;
		}

		public CAcTweenCore setAniEndCallBack(UnityAction _endCallback)
		{
			m_endCallback = _endCallback;
			return this;
		}

		/// <summary>
		/// 從頭播放(先等延遲)，_bUpdateNow為true時立即以起始值更新一次
		/// </summary>
		public void playTween(bool _bUpdateNow = false)
		{
			// Time counts up through the delay: with a 0.5 s delay it starts at -0.5, and the
			// first value comes once it reaches 0.
			m_fPlayingTime = -m_fDelayTime;
			m_bIsActive = true;
			if (_bUpdateNow)
			{
				// Progress 0 gives the start value, or the curve's value at 0 when a curve is set.
				updateValue(0f);
			}
		}

		public void stopTween()
		{
			m_bIsActive = false;
		}

		/// <summary>
		/// 清除延遲、曲線、循環與callback並停止
		/// </summary>
		protected void resetTweeen()
		{
			// Start, target and duration are kept; only timing state and behaviour settings are
			// cleared.
			m_bIsActive = false;
			m_bLoop = false;
			m_fDelayTime = 0f;
			m_fPlayingTime = 0f;
			m_aniCurve = null;
			m_updateCallback = null;
			m_endCallback = null;
		}

		/// <summary>
		/// 每幀呼叫，_bIgnoreTimeScale為true時用不受timeScale影響的時間
		/// </summary>
		public void UpdateTween(bool _bIgnoreTimeScale = false)
		{
			if (!m_bIsActive)
			{
				return;
			}

			// Unscaled time keeps the tween running while Time.timeScale is 0.
			m_fPlayingTime += _bIgnoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
			if (m_fPlayingTime < 0f)
			{
				return;
			}

			if (m_fPlayingTime < m_fDuration)
			{
				updateValue(m_fPlayingTime / m_fDuration);
			}
			else if (m_bLoop && m_fDuration > 0f)
			{
				// Looping keeps the overshoot: with duration 1 and time 1.25, the next progress is
				// 0.25; the end callback never fires while looping.
				m_fPlayingTime %= m_fDuration;
				updateValue(m_fPlayingTime / m_fDuration);
			}
			else
			{
				// Clamps so the last value is exactly the target; a zero duration ends on the
				// first update after the delay.
				m_fPlayingTime = m_fDuration;
				updateValue(1f);
				m_bIsActive = false;
				if (m_endCallback != null)
				{
					// Called after deactivation, so the callback can restart the tween with
					// playTween.
					m_endCallback();
				}
			}
		}

		private void updateValue(float _fProgress)
		{
			float fRate = (null != m_aniCurve) ? m_aniCurve.Evaluate(_fProgress) : _fProgress;
			// Linear interpolation: start 10, target 20 and rate 0.3 give 13; curve values outside
			// 0..1 overshoot the range.
			m_fPlayingValue = m_fStartValue + (m_fTargetValue - m_fStartValue) * fRate;
			onTweenValueUpdate();
		}

		/// <summary>
		/// 數值更新時呼叫，子類別覆寫以套用到物件
		/// </summary>
		protected virtual void onTweenValueUpdate()
		{
			if (m_updateCallback != null)
			{
				m_updateCallback(m_fPlayingValue);
			}
		}
	}
}
