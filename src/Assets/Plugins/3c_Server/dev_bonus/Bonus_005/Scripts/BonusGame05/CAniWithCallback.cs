/*
 * Plays a named Animator state on demand and reports when it ends: play enables the animator and
 * stores the callback, onAniEnd disables it and invokes the callback, and pausing sets the
 * animator speed to zero.
 */
using UnityEngine;
using UnityEngine.Events;

namespace BonusGame05
{
	public class CAniWithCallback : MonoBehaviour , Public.IBonusPause
	{
		[SerializeField]
		private Animator m_callbackAnimator;

		private UnityAction m_uaEndCallback;

		void Awake()
		{
			m_callbackAnimator.enabled = false;
		}

		public void play(string _strAniName ,UnityAction _uaEndCallback)
		{
			m_uaEndCallback = _uaEndCallback;

			m_callbackAnimator.enabled = true;
			m_callbackAnimator.Play(_strAniName, 0, 0f);
		}

		public void onAniEnd()
		{
			m_callbackAnimator.enabled = false;
			if (m_uaEndCallback != null)
			{
				m_uaEndCallback();
			}
		}

		public void pauseAnimation()
		{
			m_callbackAnimator.speed = 0.0f;
		}

		public void unPauseAnimation()
		{
			m_callbackAnimator.speed = 1.0f;
		}
	}
}
