/*
 * Progress panel that, when destroyed, first unloads both background sprite textures so its
 * artwork leaves memory with it.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingSchedule : ADownloadMonitoring
{
	[SerializeField] private Image m_imageBgL = null;
	[SerializeField] private Image m_imageBgR = null;

	public override void SetActive(bool bActive)
	{
		gameObject.SetActive(bActive);
	}

	public override void doDestroy()
	{
		Resources.UnloadAsset(m_imageBgL.sprite.texture);
		Resources.UnloadAsset(m_imageBgR.sprite.texture);

		Destroy(gameObject);
	}
}
