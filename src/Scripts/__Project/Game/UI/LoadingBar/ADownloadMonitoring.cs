/*
 * Base for a loading-screen panel that mirrors download state onto optional sliders and
 * character-generator labels. Each property setter stores the value and redraws the related
 * widgets at once, so callers only assign progress, count or total. Subclasses decide how the
 * panel is shown and torn down through SetActive and doDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using UITools;

public abstract class ADownloadMonitoring : MonoBehaviour
{
	// =========
	[SerializeField] private Slider m_sliderProgress = null;
	[SerializeField] private Slider m_sliderCount = null;

	[SerializeField] protected UICharGenerator m_chargeneratorDownloadProgress = null;

	[SerializeField] protected UICharGenerator m_chargeneratorDownloadTotalNumber = null;

	[SerializeField] protected UICharGenerator m_chargeneratorDownloadTotalProgress = null;

	private float m_fDownloadProgress = 0;

	private uint m_iDownloadCount = 0;
	private uint m_iDownloadTotalCount = 0;


	// =========
	public float _fDownloadProgress
	{
		set
		{
			m_fDownloadProgress = value;
			UpdataDownloadProgress();
		}
		get
		{
			return m_fDownloadProgress;
		}
	}

	public uint _iDownloadCount 
	{
		set
		{ 
			m_iDownloadCount = value;
			UpdataDownloadCount();
		}
		get
		{
			return m_iDownloadCount;
		}
	}
	public uint _iDownloadTotalCount
	{
		set
		{
			m_iDownloadTotalCount = value;
			// This property is write-only. A new total redraws the same count text and bar that a
			// new count does.
			UpdataDownloadCount();
		}
	}


	private void UpdataDownloadProgress()
	{
		if (null != m_sliderProgress)
		{
			// Progress is expected as a fraction, which toPercentage scales, so 0.456 shows as
			// "46%".
			m_sliderProgress.value = _fDownloadProgress;
		}

		if (null != m_chargeneratorDownloadProgress)
		{
			m_chargeneratorDownloadProgress.gameObject.SetActive(true);
			m_chargeneratorDownloadProgress.ShowWork(toPercentage(_fDownloadProgress) + "%");
		}
	}

	private void UpdataDownloadCount()
	{
		if (null != m_chargeneratorDownloadTotalNumber)
		{
			m_chargeneratorDownloadTotalNumber.gameObject.SetActive(true);
			m_chargeneratorDownloadTotalNumber.ShowWork( m_iDownloadCount.ToString() + "/" + m_iDownloadTotalCount.ToString() );
		}

		// A zero total skips the division and leaves the bar at its last value. For example, 3 of
		// 12 sets it to 0.25.
		if ((null != m_sliderCount) && m_iDownloadTotalCount != 0)
		{
			m_sliderCount.value = (float)m_iDownloadCount / (float)m_iDownloadTotalCount;
		}

		if (null != m_chargeneratorDownloadTotalProgress)
		{
			m_chargeneratorDownloadTotalProgress.gameObject.SetActive(true);
			// The percentage is read back from the count slider, so 3 of 12 shows "25%".
			m_chargeneratorDownloadTotalProgress.ShowWork(toPercentage(m_sliderCount.value) + "%");
		}
	}

	private string toPercentage(float _fValue)
	{
		// Mathf.RoundToInt sends halves to the even neighbour: 0.125 gives 12.5, which shows as
		// "12".
		return Mathf.RoundToInt(_fValue * 100).ToString();
	}

	public bool getActive()
	{
		return this.gameObject.activeSelf;
	}

	public abstract void SetActive(bool bActive);

	public abstract void doDestroy();

}
