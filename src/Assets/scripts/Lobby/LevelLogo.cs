/*
 * Shows a level's game logo fetched from MapInfoMgr, which is looked up lazily through its
 * singleton; the object is hidden for every level type and state not listed in SetStatus.
 */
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

	/// <summary>
	/// 依關卡狀態顯示: 已開啟的一般關卡顯示該關遊戲的 Logo, 其他狀態隱藏
	/// </summary>
	public void SetStatus(int iLevelIndex, ELevelType eLevelType, ELevelState eState)
	{
		bool bShow = eLevelType == ELevelType.GENERAL && (eState == ELevelState.OPEN || eState == ELevelState.SELECTED);
		if (bShow)
			Init(iLevelIndex);
		gameObject.SetActive(bShow);
	}
}
