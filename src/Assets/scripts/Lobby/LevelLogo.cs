using UnityEngine;
using LobbyMap;
using UnityEngine.UI;

public class LevelLogo : MonoBehaviour 
{
	[SerializeField] private Image imgLogo;
	MapInfoMgr m_MapInfoMgr = null;

	public MapInfoMgr _MapInfoMgr
	{
		get
		{
			if (m_MapInfoMgr == null)
			{
				m_MapInfoMgr = LobbyMap.MapInfoMgr._Instance;
			}
			return m_MapInfoMgr;
		}
	}

	public void Init(int iGameRoomIndex)
	{
		imgLogo.sprite = _MapInfoMgr.GetGameLogoSprite(iGameRoomIndex);
	}
}
