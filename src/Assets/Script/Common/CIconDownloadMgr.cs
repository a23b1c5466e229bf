/*
 * Lazily created singleton that queues low-priority downloads through CExcutionStatusManager and
 * passes each successful result to all registered icon delegates. Every delegate receives every
 * download, not only the ones it asked for, so each must filter the results itself and unregister
 * when its owner is destroyed.
 */
using UnityEngine;
using Utility;
using Utility.Data;

//	記得用的物件要在OnDstroy 刪除	removeDelegateIconData
public class CIconDownloadMgr
{
	public delegate void DelegateIconPictureData (Utility.Data.ADataConverterPackage<CDownloadData.DataStructure, WWW>.Data data);

	DelegateIconPictureData m_delegateIconPictureData;

	#region instance
	private static CIconDownloadMgr m_iconDownloadMgr = null;

	public static CIconDownloadMgr getInstance ()
	{
		if (m_iconDownloadMgr == null) {
			m_iconDownloadMgr = new CIconDownloadMgr ();
		}

		return m_iconDownloadMgr;
	}

    #endregion

    public void AddDelegateIconData(DelegateIconPictureData _delegateMissionIconData)
    {
        // Removing before adding stops a delegate from being subscribed twice.
        m_delegateIconPictureData -= _delegateMissionIconData;
        m_delegateIconPictureData += _delegateMissionIconData;
    }

    public void removeDelegateIconData(DelegateIconPictureData _delegateMissionIconData)
    {
        m_delegateIconPictureData -= _delegateMissionIconData;
    }

    public void getIconDownload (string sFileName, string sSubfolder = "")
	{
        CDownloadData temp = new CDownloadData(sFileName, sSubfolder, ThreadPriority.Low, false);

		temp._replyResult = onEventDowloadCallback;

		CExcutionStatusManager._Instance.addData (temp, CExcutionStatusManager.ESceneType.OTHER);
	}

	private void onEventDowloadCallback (ADataConverterPackage<CDownloadData.DataStructure, WWW>.Data data)
	{
		// Failed downloads, those with a non-empty WWW error, reach no delegate.
		if (string.IsNullOrEmpty (data.m_result.m_www.error)) {
            if (m_delegateIconPictureData != null)
            {
                m_delegateIconPictureData(data);
            }
		}
	}

	public static void doDestroy ()
	{
		// Clears only the static reference; the next getInstance call builds a fresh manager with
		// no delegates.
		m_iconDownloadMgr = null;
	}
}
