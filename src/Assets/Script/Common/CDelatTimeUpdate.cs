/*
 * Drives a progress value from 0 to 1 over a given duration and reports it each tick; at 1 it
 * either calls the end callback and stops, or wraps to 0. Ticks come from runUpdate, called by the
 * owner or, when bAddDelegate is set, by CCoroutine between startUpdate and the end or doDestroy.
 */
using UnityEngine;

namespace Utility
{
	public class CDelatTimeUpdate
	{
		public delegate void runUpdateMagnigicationNowTime (float fMagnigicationNowTime);
		public delegate void runUpdateEnd ();

		//true	碰上fDelatTime就結束
		//false	碰上fDelatTime就從頭開始
		private bool m_bAllowEnd;
		private bool m_bAddDelegate;
		private bool m_bRunStatus;

		private float m_fMagnigicationNowTime;
		private float m_fMagnigication;


		private runUpdateMagnigicationNowTime m_runUpdateNowTimeCallback;
		private runUpdateEnd m_runUpdateEndCallback; 

		public CDelatTimeUpdate (float fDelatTime, runUpdateMagnigicationNowTime runUpdateNowTimeCallback, runUpdateEnd runUpdateEndCallback, bool bAllowEnd = true, bool bAddDelegate = false)
		{
			m_runUpdateEndCallback = runUpdateEndCallback;
			m_runUpdateNowTimeCallback = runUpdateNowTimeCallback;

			// Progress per second, e.g. a duration of 2 gives 0.5, so progress reaches 1 after
			// about 2 s.
			m_fMagnigication = 1 / fDelatTime;

			_bAllowEnd = bAllowEnd;
			m_bAddDelegate = bAddDelegate;
		}

		public bool _bAllowEnd
		{
			get{ return m_bAllowEnd; }
			set{ m_bAllowEnd = value; }
		}

		public bool _bRunStatus
		{
			get{ return m_bRunStatus;}
		}


		public void startUpdate ()
		{
			// Progress is reset even when already running, so a second call restarts without
			// registering again.
			m_fMagnigicationNowTime = 0f;

			if (m_bRunStatus == false) {
				m_bRunStatus = true;

				if (m_bAddDelegate) {


					CCoroutine.getInstance ().addUpdateDelegate (runUpdate);

				}
			}
		}

		//用在non Mono的物件	在銷毀的時候刪除此物件
		public void doDestroy ()
		{
			if (m_bRunStatus == true) {
				if (m_bAddDelegate) {

					CCoroutine.getInstance ().removeUpdateDelegate (runUpdate);

				}
			}
		}

		public void runUpdate ()
		{
			if (m_bRunStatus == false) {
				return;
			}

			// Progress is reported before it advances, so the first tick reports 0.
			if (m_fMagnigicationNowTime >= 1f) {
				if (_bAllowEnd) {
					if (m_runUpdateEndCallback != null) {
						m_runUpdateEndCallback ();
					}

					m_bRunStatus = false;

					if (m_bAddDelegate) {

						CCoroutine.getInstance ().removeUpdateDelegate (runUpdate);

					}
				} else {
					if (m_runUpdateNowTimeCallback != null) {
						// In looping mode a final 1 is reported before wrapping.
						m_runUpdateNowTimeCallback (1);
					}

					m_fMagnigicationNowTime = 0;
				}
			} else {
				if (m_runUpdateNowTimeCallback != null) {
					m_runUpdateNowTimeCallback (m_fMagnigicationNowTime);
				}

				m_fMagnigicationNowTime += Time.deltaTime * m_fMagnigication;
			}
		}
	}
}
