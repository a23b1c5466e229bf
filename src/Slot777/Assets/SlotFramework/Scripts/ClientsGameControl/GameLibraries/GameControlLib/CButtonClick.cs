using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityEngine.Events;

namespace Public
{
	// <summary>
	//	Button helpers: long press handling and click listeners
	// </summary>
	public class CButtonClick : MonoBehaviour 
	{

		protected bool m_bLongPress = false;
		private UnityEvent	m_onLongPress = new UnityEvent();

		public bool _bLongPress // long press button state start and close
		{
			set{
				m_bLongPress = value;
			}
		}

		// Update is called once per frame
		void Update () 
		{
			if (m_bLongPress)
			{
				m_onLongPress.Invoke();	
			}
		}


		public void SetButtonOnButtonLongPress( Button _btn, UnityAction _unityactionOnLongPress = null, UnityAction _unityactionOnCancelLongPress = null, bool _bRemoveAllListeners = true, float _fHoldTime = 0.0f,	UnityAction<float> _unityactionTiming = null , UnityAction _unityactionTimingStart = null , UnityAction _unityactionTimingEnd = null )
		{
			if (null != _btn)
			{
				UIButtonLongPress _btnLongPress = _btn.gameObject.GetComponent<UIButtonLongPress>();
				if (null == _btnLongPress)
				{
					_btnLongPress = _btn.gameObject.AddComponent<UIButtonLongPress>();		
				}
						
				if (_bRemoveAllListeners)
				{
					_btnLongPress._onLongPress.RemoveAllListeners();
					_btnLongPress._onCancelLongPress.RemoveAllListeners();
				}
				_btnLongPress._onLongPress.AddListener( () => onBtnLongPress( _btn, true, _unityactionOnLongPress) );		
				_btnLongPress._onCancelLongPress.AddListener( () => onBtnLongPress( _btn, false, _unityactionOnCancelLongPress) );	

				if (null != _unityactionTimingStart)
				{
					_btnLongPress._onTimingStrat.AddListener( _unityactionTimingStart );	
				}
						
				if (null != _unityactionTimingEnd)
				{
					_btnLongPress._onTimingEnd.AddListener( _unityactionTimingEnd );	
				}		
						
				if (null != _unityactionTiming)
				{
					_btnLongPress._onTiming.AddListener( _unityactionTiming );	
				}		

				if (0.0f < _fHoldTime)
				{
					_btnLongPress.fHoldTime = _fHoldTime;
				}
			}
		}


		// <summary>
		// Starts or cancels the long press of a button
		// </summary>
		// <param name="_btn">Button Control</param>
		// <param name="_bPress">Is button press.</param>
		// <param name="_unityaction">Custom extra func.</param>
		// <returns>void.</returns>
		public void onBtnLongPress( Button _btn, bool bPress, UnityAction _unityaction)
		{
			if (bPress)
			{				
				if (_btn.interactable)
				{
					m_bLongPress = true;
					if (null != _unityaction)
					{
						m_onLongPress.RemoveAllListeners();
						m_onLongPress.AddListener( _unityaction );	
					}
				}
			}
			else
			{
				m_bLongPress = false;
				m_onLongPress.RemoveAllListeners();
				if (null != _unityaction)
				{
					_unityaction();	
				}
			}
		}


		// <summary>
		// when Button press will trigger Action
		// </summary>
		// <param name="_btn">Button Control.</param>
		// <param name="_unityactionOnClick">Custom extra func.</param>
		// <param name="_bRemoveAllListeners">Default:true,will clear Listenters.</param>
		// <returns>return void.</returns>
		public static void SetButtonOnClick(Button _btn, UnityAction _unityactionOnClick, bool _bRemoveAllListeners = true)
		{
			if (null != _btn)
			{
				if (_bRemoveAllListeners)
				{
					_btn.onClick.RemoveAllListeners();
				}
				_btn.onClick.AddListener( _unityactionOnClick );
			}
		}
	}
}
