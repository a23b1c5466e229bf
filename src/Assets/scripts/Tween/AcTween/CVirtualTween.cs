/*
 * A timer built on the tween: the delay becomes the duration, and the end callback fires once that
 * time has passed.
 */
using UnityEngine.Events;

namespace AcTween
{
	/// <summary>
	/// 不改變物件的補間，當計時器用：時間到呼叫callback
	/// </summary>
	public class CVirtualTween : CAcTweenCore
	{
		public void delayToCallback(float _fDelay, UnityAction _callback)
		{
			m_fDuration = _fDelay;
			m_endCallback = _callback;
			playTween();
		}
	}
}
