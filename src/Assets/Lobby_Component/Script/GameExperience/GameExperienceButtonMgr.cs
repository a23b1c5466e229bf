/*
 * Manages the game-experience toolbar button and keeps it in a static field so doDestory can
 * remove it from the toolbar. Clicking opens the banner through GameExperienceMgr. Once a second
 * it checks the manager's countdown, and when the countdown has ended with a time change it sets a
 * flag. The next frame spent in the lobby map scene clears the flag and closes the whole feature,
 * and a countdown time-change event clears the flag too.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lobby.GameExperience
{
	public class GameExperienceButtonMgr : MonoBehaviour
	{
		[SerializeField]
		private Button m_Btn;

		public static GameExperienceButtonMgr m_GameExperienceBtnMgr = null;
		private void Awake()
		{
			m_GameExperienceBtnMgr = this;
		}
		
		private float m_fDeltaTime = 0.0f;
		private bool m_bReadSendAskFreeSpinInfo = false;
		private void Start()
		{
			GameExperienceMgr._instaince.m_countdownSec.AddEventMoidfyTime(resetTimer);
			m_Btn.onClick.AddListener( OnBtnClick );
		}
		private void Update()
		{
			if( m_fDeltaTime >= 1.0f )
			{
				// Subtracting instead of resetting keeps the leftover fraction, so checks stay one
				// second apart on average.
				m_fDeltaTime -= 1.0f;
				checkAskFreeSpinData();
			}
			m_fDeltaTime += Time.deltaTime;
			if( m_bReadSendAskFreeSpinInfo )
			{
				// Defers closing until the lobby map scene is current, so the feature is not torn
				// down mid-game.
				if( DialogMgr._eCurrentScene == EExcutedScene.LOBBYMAP )
				{
					m_bReadSendAskFreeSpinInfo = false;
					GameExperienceMgr._instaince.CloseGameExperience();
				}
			}
		}
		
		private void checkAskFreeSpinData()
		{
			if (GameExperienceMgr._instaince.m_countdownSec.isCountdownEnd == false)
				return ;
			
			
			if (GameExperienceMgr._instaince.m_countdownSec.isChangeTime)
			{
				m_bReadSendAskFreeSpinInfo = true;
			}
		}
		
		private void OnBtnClick()
		{
			GameExperienceMgr._instaince.OpenGameExperienceBanner();
		}

		private void resetTimer()
		{
			m_bReadSendAskFreeSpinInfo = false;
		}
		public static void doDestory()
		{
			if( m_GameExperienceBtnMgr != null )
			{
				CGameMgr._instacne.UIMgr.m_gameToolbar.removeEnhanceScrollItem(m_GameExperienceBtnMgr.gameObject);
				m_GameExperienceBtnMgr = null;
			}
		}
		private void OnDestroy()
		{
			m_GameExperienceBtnMgr = null;
		}
	}
}
