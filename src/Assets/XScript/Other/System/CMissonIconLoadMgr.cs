/*
 * Builds a PNG file name and folder from a game number and an icon number, queues a download
 * through CExcutionStatusManager, and on success turns the downloaded texture into a sprite for
 * the registered listeners. Icon numbers of 100 or more come from the shared "00" folder. A lazily
 * created singleton holds the listener delegate, and doDestroy drops it so the next getInstance
 * builds a fresh instance with no listeners.
 */
using System.Collections.Generic;

using UnityEngine;

using Utility.Data;

public class CMissonIconLoadMgr
{
    public delegate void DelegateIconPictureData(Sprite _sprite, int _GameNum, byte _byteIconNum);
    private DelegateIconPictureData m_DelegateIconPictureData = null;

    public static CMissonIconLoadMgr getInstance()
    {
        if (null == m_missonIconMgr)
        {
            m_missonIconMgr = new CMissonIconLoadMgr();
        } // if

        return m_missonIconMgr;
    } // getInstance()

    public void AddDelegateMissionIconData(DelegateIconPictureData _DelegateMissionIconData)
    {
        // Removing before adding keeps a handler registered only once, even if it is added
        // repeatedly.
        m_DelegateIconPictureData -= _DelegateMissionIconData;
        m_DelegateIconPictureData += _DelegateMissionIconData;
    } // AddDelegateMissionIconData()

    public void removeDelegateMissionIconData(DelegateIconPictureData _DelegateMissionIconData)
    {
        m_DelegateIconPictureData -= _DelegateMissionIconData;
    } // removeDelegateMissionIconData()

    public void getMissionIcon(int _iGameNum, byte _byteIconNum)
    {
        string file_name;
        string path;

		// For example, game 3 with icon 105 gives "00_105.png" in "missionIcon/00", while icon 7
		// gives "03_07.png" in "missionIcon/03".
		if (100 <= _byteIconNum)
		{
			file_name = string.Format( "00_{0}.png",_byteIconNum.ToString("000"));
			path = "missionIcon/00";
		}
		else
		{
			file_name = string.Format("{0}_{1}.png",_iGameNum.ToString("00"), _byteIconNum.ToString("00"));
			path = "missionIcon/" + _iGameNum.ToString("00");
		}
        CDownloadData novice_data = new CDownloadData(file_name, path);
        // The closure captures the requested game number, because shared-folder file names start
        // with 00 instead.
        novice_data._replyResult = delegate (ADataConverterPackage<CDownloadData.DataStructure, WWW>.Data _cData) { onIconDownloadCallback(_cData, _iGameNum); };
        CExcutionStatusManager._Instance.addData(novice_data, CExcutionStatusManager.ESceneType.OTHER);
    } // getMissionIcon()

    void onIconDownloadCallback(ADataConverterPackage<CDownloadData.DataStructure, WWW>.Data _cData, int _iGameNum)
    {
        // On a download error nothing is reported, so listeners never hear about the failure.
        if (string.IsNullOrEmpty(_cData.m_sError))
        {
            string file_name   = _cData.m_result.m_sFileName.Replace(".png", string.Empty);
            // "03_07" splits into game 3 and icon 7; a part that fails to parse leaves its value
            // at 0.
            string[] tmp       = file_name.Split('_');
            int _iviewNum    = 0;
            byte _byteIconNum   = 0;
            
            for (int i = 0; i < tmp.Length; i++)
            {
                if (0 == i)
                {
                    if (int.TryParse(tmp[i], out _iviewNum))
                    {
                        
                    }
                }
                else if (1 == i)
                {
                    if (byte.TryParse(tmp[i], out _byteIconNum))
                    {
                        
                    }
                }
            }
            
            Texture2D image = _cData.m_result.m_www.texture;
            Sprite sprite = Sprite.Create(image, new Rect(0, 0, image.width, image.height), Vector2.zero);
            if (null != m_DelegateIconPictureData)
            {
				// Shared icons parse as game 0 from the "00" prefix, so the requested game number
				// is reported instead.
				if(100 <= _byteIconNum)
				{
					_iviewNum = _iGameNum;
				}

                m_DelegateIconPictureData(sprite, _iviewNum, _byteIconNum);
            }

        }
    } // onIconDownloadCallback()

	public static void doDestroy()
	{
		m_missonIconMgr  = null;
	}

	private static CMissonIconLoadMgr    m_missonIconMgr   = null;

} // class CMissonIconLoadMgr
