/*
 * Animation-end hook. It notifies the server, hides this object's parent, then runs any registered
 * callbacks.
 */
using UnityEngine;

namespace LottoCollect
{
	public class CAniEndCallBack : MonoBehaviour
	{
		public delegate void DelegateAniEndCall();

		private DelegateAniEndCall m_onAniEndCall;

		public void onAniEndCall()
		{
			// clean flag (server)
			MainService.sendToServer255();

			gameObject.transform.parent.gameObject.SetActive( false );

			if(m_onAniEndCall != null)
				m_onAniEndCall();
		}

		public void AddDelegateAniEndCall( DelegateAniEndCall _onCallback )
		{
			if(_onCallback == null)
				return;

			// Removing the callback first means it is registered only once, even if it is added
			// repeatedly.
			m_onAniEndCall -= _onCallback;
			m_onAniEndCall += _onCallback;
		}
	}//public class CAniEndCallBack : MonoBehaviour
}//namespace LottoCollect
