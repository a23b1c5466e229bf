/*
 * Counts down whole seconds in real time from when the duration is set, letting callers poll for
 * the end or for each one-second change, and format the remainder as a TimeSpan string.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Events;

public class CCountdownSec
{
	private float m_fStartTimer = 0;
	private uint m_iCountdownSec;
	private uint m_iOldTime = uint.MaxValue;

	private UnityEvent m_eventModifyTimer = new UnityEvent ();


	public CCountdownSec ()
	{

	}

	public CCountdownSec (uint iCountdownsSec)
	{
		_iCountdownSec = iCountdownsSec;
	}

	public uint _iCountdownSec {
		get {
			// realtimeSinceStartup ignores time scale; once elapsed reaches the duration the
			// result clamps to 0 instead of wrapping the uint.
			if (Time.realtimeSinceStartup - m_fStartTimer >= m_iCountdownSec) {
				return 0;
			}

			// Elapsed time is truncated, e.g. duration 10 with 3.7 s elapsed gives 10 - 3 = 7.
			return m_iCountdownSec - (uint)(Time.realtimeSinceStartup - m_fStartTimer);
		}
		set {
			m_iCountdownSec = value;
			m_fStartTimer = Time.realtimeSinceStartup;
			// Seeds the cache so isChangeTime reports only later steps.
			m_iOldTime = _iCountdownSec;
			m_eventModifyTimer.Invoke ();
		}
	}

	public bool isCountdownEnd {
		get {
			if (_iCountdownSec <= 0) {
				return true;
			}
			return false;
		}
	}

	public bool isChangeTime {
		get {
			// Reading updates the cache, so this is true once per whole-second step and must be
			// polled.
			if (m_iOldTime != _iCountdownSec) {
				m_iOldTime = _iCountdownSec;

				return true;
			}
			return false;
		}
	}

	public string getSecToStrHMS()
	{
		return TimeSpan.FromSeconds(_iCountdownSec).ToString();
	}

    public void AddEventMoidfyTime(UnityAction _action)
    {
        // Removing first stops the same action being registered twice.
        m_eventModifyTimer.RemoveListener(_action);
        m_eventModifyTimer.AddListener(_action);
    }

}
