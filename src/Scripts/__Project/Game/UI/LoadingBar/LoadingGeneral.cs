/*
 * Loading panel that picks a fresh text line only when it opens from a hidden state.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class LoadingGeneral : ADownloadMonitoring
{
	[SerializeField] private Text m_txtPoint = null;

	public override void SetActive(bool bActive)
	{
		// Resetting progress re-activates the percentage label, so it is hidden again until the
		// next progress value arrives.
		_fDownloadProgress = 0;
		m_chargeneratorDownloadProgress.gameObject.SetActive(false);

		if (bActive)
		{
			if (false == gameObject.activeInHierarchy)
			{
				setPoint();
			}
		}

		gameObject.SetActive(bActive);
	}

	public override void doDestroy()
	{

	}

	private void setPoint()
	{
		if(null != m_txtPoint)
		{
			m_txtPoint.text = ReadFile.CLoadingPoint._Instance.getNextText();
		}
	}
}
