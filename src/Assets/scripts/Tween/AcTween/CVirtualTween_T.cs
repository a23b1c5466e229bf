/*
 * The same timer with a stored parameter: doCallback is set as the end callback and passes the
 * parameter on.
 */
using UnityEngine.Events;

namespace AcTween
{
	/// <summary>
	/// 帶參數的計時器：時間到以設定的參數呼叫callback
	/// </summary>
	public class CVirtualTween<T> : CAcTweenCore
	{
		private UnityAction<T> m_paramCallback;
		private T m_param;

		public void delayToCallback(float _fDelay, UnityAction<T> _callback, T _param)
		{
			m_paramCallback = _callback;
			m_param = _param;
			m_fDuration = _fDelay;
			// Each call overwrites the stored callback and parameter, so only the latest pair is
			// delivered.
			m_endCallback = doCallback;
			playTween();
		}

		private void doCallback()
		{
			if (m_paramCallback != null)
			{
				m_paramCallback(m_param);
			}
		}
	}
}
