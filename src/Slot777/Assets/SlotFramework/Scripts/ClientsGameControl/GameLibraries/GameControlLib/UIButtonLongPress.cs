/*
 * Tracks a press on a UI element. Pointer down starts timing, and Update adds frame time and
 * reports progress until the hold reaches fHoldTime, then fires the end and long-press events
 * once. Pointer up, or the pointer leaving the element, releases the press: it fires cancel after
 * a long press, or end-of-timing before one.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Public
{
	// <summary>
	//	Button long press: holding the button fHoldTime seconds fires _onLongPress, releasing it after that fires
	//	_onCancelLongPress; while held, _onTiming reports the share of the hold time passed (0..1)
	// </summary>
	public class UIButtonLongPress : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
	{
		public float fHoldTime = 1.0f;

		public UnityEvent _onLongPress = new UnityEvent();
		public UnityEvent _onCancelLongPress = new UnityEvent();
		public UnityEvent _onTimingStrat = new UnityEvent();
		public UnityEvent _onTimingEnd = new UnityEvent();
		public UnityFloatEvent _onTiming = new UnityFloatEvent();

		[System.Serializable]
		public class UnityFloatEvent : UnityEvent<float> { }

		private bool m_bHold = false;
		private bool m_bLongPress = false;
		private float m_fHoldTime = 0.0f;

		public void OnPointerDown(PointerEventData eventData)
		{
			m_bHold = true;
			m_bLongPress = false;
			m_fHoldTime = 0.0f;
			_onTimingStrat.Invoke();
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			release();
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			release();
		}

		void Update()
		{
			// After the long press fires, Update stops counting until the next pointer down.
			if (!m_bHold || m_bLongPress)
				return;

			m_fHoldTime += Time.deltaTime;
			// E.g. with fHoldTime 1 and 0.25 s held, progress reports 0.25; with fHoldTime 2 it
			// reports 0.125.
			_onTiming.Invoke(Mathf.Clamp01(m_fHoldTime / fHoldTime));
			if (m_fHoldTime >= fHoldTime)
			{
				m_bLongPress = true;
				_onTimingEnd.Invoke();
				_onLongPress.Invoke();
			}
		}

		private void release()
		{
			// Exit and up can both arrive for one press; the flag makes the second call do
			// nothing.
			if (!m_bHold)
				return;

			m_bHold = false;
			if (m_bLongPress)
			{
				m_bLongPress = false;
				_onCancelLongPress.Invoke();
			}
			else
			{
				_onTimingEnd.Invoke();
			}
		}
	}
}
