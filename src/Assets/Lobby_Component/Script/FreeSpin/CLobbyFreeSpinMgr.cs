using UnityEngine;
using UnityEngine.UI;

namespace Lobby.FreeSpin
{
	public class CLobbyFreeSpinMgr
	{
		public enum E_FREE_SPIN_MODE { IDLE, GET_FREE_SPIN, WIAT_FREE_SPIN_COUNDOWN }
		
		public string m_sEventFree = string.Empty;

		public ushort m_ushortGameNo;
		
		private byte m_byteFreeSpin;
		public byte m_byteReSpinDiamond;
		public bool m_bCreatedFreeSpinButton;
		private E_FREE_SPIN_MODE m_eType;

		public CCountdownSec m_countdownSec = new CCountdownSec();

		private static CLobbyFreeSpinMgr m_freeSpinMgr = null;
		public static CLobbyFreeSpinMgr _instaince
		{
			get
			{
				if (m_freeSpinMgr == null)
				{
					m_freeSpinMgr = new CLobbyFreeSpinMgr();
				}
				return m_freeSpinMgr;
			}
		}

		public byte _byteFreeSpin
		{
			get 
			{
				return m_byteFreeSpin;
			}
			set 
			{
				m_byteFreeSpin = value;
				if( m_byteFreeSpin <= 0 )
				{
					m_eType = E_FREE_SPIN_MODE.WIAT_FREE_SPIN_COUNDOWN;
				}
			}
		}
		public E_FREE_SPIN_MODE _eType
		{
			get { return m_eType; }
		}

		#region rev Message
		public void revFreeSpinData214_30(ByteArray bt) 
		{
			byte byteOverData = bt.readUnsignedByte();

			if (byteOverData == 1) 
			{
				analysisFreeSpinData(bt);
				openFreeSpinBanner();
			} 
			else 
			{
				
			}
		}
		
		public void revFreeSpinData214_31(ByteArray bt)//回應免費旋轉次數
		{
			UILoading.Cancel();
			
			byte method = bt.readUnsignedByte();

			if(method == 0)
			{
				#if UNITY_EDITOR			
				UnityEngine.Debug.LogError ("revFreeSpinData214_31 今天尚未更新");
				#endif		
			}
			else
			{
				analysisFreeSpinData(bt);
			}
		}

		public void revFreeSpinData214_32(ByteArray bt)  //更新免費旋轉次數Notice
		{
			byte byteOverData = bt.readUnsignedByte();

			if( byteOverData == 0 )
			{
				//活動結束
				UnityEngine.Debug.LogError("revFreeSpinData214_32 FreeSpin活動結束");
				doDestroy();
			}
			else
			{
				analysisFreeSpinData( bt );
			}
		}

		private void analysisFreeSpinData( ByteArray bt )
		{
			m_sEventFree = bt.readStringByLength();
			m_ushortGameNo = (ushort)bt.readUInt(2);
			m_countdownSec._iCountdownSec = bt.readUInt(3);
			m_byteFreeSpin = bt.readUnsignedByte();
			m_byteReSpinDiamond = bt.readUnsignedByte();

			m_eType = (m_byteFreeSpin > 0) ? E_FREE_SPIN_MODE.GET_FREE_SPIN : E_FREE_SPIN_MODE.WIAT_FREE_SPIN_COUNDOWN;

			//判斷目前是否在顯示視窗，如果有則更新資訊。
			refreshUI();
		}

		public void revEnterFreeSpin214_33(ByteArray bt)
		{
			bt.position = 2;
			UILoading.Cancel();
			 
			byte b = bt.readUnsignedByte();
			ushort us = (ushort)bt.readUInt(2);
			bool bSucess = b == 1 ? true : false;

			if( bSucess )
			{

				UILoading.Show(0);
				m_ushortGameNo = us;
				LobbyMap.MapMgr._Instance.DirectlyEnterGame(m_ushortGameNo, false);
			}
			else
			{
				uint uiErrMsg = bt.readUInt(3);
				UIMsgBox.Show(CMessageLibrary.GetSystemMsg((int)uiErrMsg), "",  ()=>closeFreeSpinBanner() , null,
				              UIMsgBox.EMsgBoxType.MsgBoxType_Ok, UIMsgBox.EButtonSprite.OK, UIMsgBox.EButtonSprite.CANCEL,
				              "", "", EPriority.NONE, 
				              EExcutedScene.All, true, false, "");
			}
		}
		#endregion rev Message

		#region send Message

		public void sendReSpinAsk()
		{
			UILoading.ShowSimple(0);
			byte[] buffer = { 214, 31};
			bool bSendFlag = CClientToServer.sendMessage(buffer);
		}
		public void sendAskNewFreeSpinData()
		{
			byte[] buffer = { 214, 32 };
			CClientToServer.sendMessage(buffer);
		}
		public void sendEnterFreeSpinAsk()
		{
			UILoading.ShowSimple(0);
			byte[] buffer = { 214, 33 };
			bool bSendFlag = CClientToServer.sendMessage(buffer);
		}
		#endregion send Message
		private void closeFreeSpinBanner()
		{
			CLobbyFreeSpinView.doCloseDialog();
		}

		public void revFreeSpinButtonPrefab()
		{
			if (m_bCreatedFreeSpinButton)
			{
				return;
			}
			m_bCreatedFreeSpinButton = true;
			setFreeSpinButtonInToolBar();
		}
		public void refreshUI()
		{
			CLobbyFreeSpinButtonMgr.refreshUI();
			CLobbyFreeSpinView.refreshUI();
		}
		public void openFreeSpinBanner()
		{
			CLobbyFreeSpinView.openFreeSpinView();
		}
		private void setFreeSpinButtonInToolBar()
		{
			CGameMgr._instacne.UIMgr.m_gameToolbar.CreateIntaceFreenSpinEnter();
		}

		public static void doDestroy()
		{
			m_freeSpinMgr = null;
			doRemoveUI();
		}
		private static void doRemoveUI()
		{
			CLobbyFreeSpinButtonMgr.doDestory();
			CLobbyFreeSpinView.doCloseDialog();
		}
	}
}
