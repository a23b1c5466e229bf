/*
 * Runs the game-experience feature as a lazily created singleton driven by messages 214/11 and
 * 214/12. Message 11 stores the game number and countdown and opens the banner, whose play button
 * sends 214/12 with the game number. The reply either enters the game behind a loading screen or
 * shows an error whose OK closes the banner. doDestroy drops the singleton and removes the button
 * and banner, so the next _instaince call starts with fresh state.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lobby.GameExperience
{
	public class GameExperienceMgr
	{
		private static ushort m_ushortGameNo;
		private static ushort m_ushortTime;
		public bool m_bCreatedGameExperienceButton = false;

		public CCountdownSec m_countdownSec = new CCountdownSec();
		private static GameExperienceMgr m_GameExperienceMgr  = null;
		public static GameExperienceMgr _instaince
		{
			get
			{
				if( m_GameExperienceMgr == null)
				{
					m_GameExperienceMgr = new GameExperienceMgr();
				}
				return m_GameExperienceMgr;
			}
		}

		public void revGameExperienceData214_11(ByteArray bt)
		{
			// Skips the first two bytes before reading the payload fields.
			bt.position = 2;
			m_ushortGameNo = (ushort)bt.readUInt(2);
			// The cast keeps only the low 16 bits of the value read.
			m_ushortTime = (ushort)bt.readUInt(3);
			m_countdownSec._iCountdownSec =  m_ushortTime;
			OpenGameExperienceBanner();
		}

		public void revGameExperienceData214_12(ByteArray bt)
		{
			bt.position = 2;
			UILoading.Cancel();

			byte b = bt.readUnsignedByte();
			
			// Only a byte of 1 counts as success; any other value is followed by an error message
			// id.
			bool bSucess = b == 1 ? true : false;
			
			if( bSucess )
			{
				
				UILoading.Show(0);
				LobbyMap.MapMgr._Instance.DirectlyEnterGame(m_ushortGameNo, false);

				LobbyMap.MapInfoMgr._iCurrentStageStar = 3;
			}
			else
			{
				uint uiErrMsg = bt.readUInt(3);
				UIMsgBox.Show(CMessageLibrary.GetSystemMsg((int)uiErrMsg), "",  ()=>CloseGameExperienceBanner() , null,
				              UIMsgBox.EMsgBoxType.MsgBoxType_Ok, UIMsgBox.EButtonSprite.OK, UIMsgBox.EButtonSprite.CANCEL,
				              "", "", EPriority.NONE, 
				              EExcutedScene.All, true, false, "");
			}
		}
		
		public void CloseGameExperience()
		{
			doDestroy();
		}
		private void CloseGameExperienceBanner()
		{
			GameExperienceView.doCloseDialog();
		}
		public void OpenGameExperienceBanner()
		{
			GameExperienceView.openGameExperienceView(SentBt);
		}
		
		public void revGameExperienceButtonPrefab()
		{
			// Creates the toolbar button once per manager instance; the fresh instance after
			// doDestroy starts with the flag cleared.
			if (m_bCreatedGameExperienceButton)
			{
				return;
			}
			m_bCreatedGameExperienceButton = true;
			setGameExperienceButtonInToolBar();
		}
		
		private void setGameExperienceButtonInToolBar()
		{
			CGameMgr._instacne.UIMgr.m_gameToolbar.CreateIntanceGameExperienceEnter();
		}
		
		public static void doDestroy()
		{
			// Static game number and time are not cleared, only the instance and its UI.
			m_GameExperienceMgr = null;
			doRemoveUI();
		}
		
		private static void doRemoveUI()
		{
			GameExperienceButtonMgr.doDestory();
			GameExperienceView.doCloseDialog();
		}
		
		public void SentBt()
		{
			byte[] buffer = null;
			// Sends the 214, 12 header followed by the low byte of the game number.
			buffer = new byte[] { 214, 12, (byte)m_ushortGameNo };
			bool blfalg = XMain.sendMessage(buffer);
		}
	}
}
