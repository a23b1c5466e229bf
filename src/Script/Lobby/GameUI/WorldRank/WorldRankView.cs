/*
 * Hosts the world ranking dialog. Initial binds the manager, lobby camera and period toggles.
 * setRankData redraws the scroll list, top three and player row from one WorldRankingData, and a
 * one-second repeating timer refreshes the countdown on the selected toggle. Selecting a different
 * toggle raises m_OnAskDataEvent with its index so the owner can supply data. Closing through the
 * dialog's return or close button restores the lobby scene and toolbar and tells the manager to
 * tear down.
 */
using System;
using Lobby;
using UnityEngine;
using UnityEngine.UI;

namespace WorldRanking
{
	public class WorldRankView : MonoBehaviour
	{
		[SerializeField]	private Canvas			m_canvas;
		[SerializeField]	private VRankScroll m_RankScroll;	//Scroll頁面
		[SerializeField]  private VTopThree m_TopThree;		//前三張
		[SerializeField]  private PlayerRankItem m_PlayerItem;//玩家資訊列
		[SerializeField]  private CWorlddRankToggleItem[] m_aryToggleItem;	  //Toggle

		private WorldRankingData m_WorldRankData;	//當前顯示資料
		/// <summary>
		/// Index of the selected toggle. Indices 0 and 2 are the periods that show a live countdown
		/// in refreshTimer.
		/// </summary>
		private int m_iToggleIndex = 0;

		public delegate void AskDataEvent(int _iToggleIndex);

		public event AskDataEvent m_OnAskDataEvent;


		/// <summary>
		/// The m world rank mgr.
		/// </summary>
		private CWorldRankMgr m_WorldRankMgr;

		/// <summary>
		/// The dialog view.
		/// </summary>
		private CGenerallyDialogView m_dialogView;


		private bool m_bFirstOpen = true;



		void Awake()
		{
			m_dialogView = GetComponent<CGenerallyDialogView>();
		}

		void Start()
		{
			m_dialogView.AddEventOnClickReturnAndCloseButton(setLeaveRankConfig);
			// The first tick comes after one second. refreshTimer reads m_WorldRankMgr, so Initial
			// must have run by then.
			InvokeRepeating("refreshTimer", 1, 1);
		}

		public void Initial(CWorldRankMgr _WorldRankMgr)
		{
			m_WorldRankMgr = _WorldRankMgr;

			if(null != Lobby.Lobby.m_lobby)
			{
				if(null == m_canvas)     
				{
					m_canvas = this.gameObject.GetComponent<Canvas>();
				}
				if(null != m_canvas)     
				{
					m_canvas.worldCamera = Lobby.Lobby.m_lobby.m_lobyCamera;
				}
			}

			//最上面的Toggle值改變時
			for(int i = 0; i < m_aryToggleItem.Length; ++i)
			{
				// Copied on each iteration so each toggle's lambda reports its own index.
				int iIndex = i;

				m_aryToggleItem[i].Init();
				m_aryToggleItem[i].m_MainToggle.onValueChanged.AddListener((bool b) => onToggleValueChanged(b, iIndex));
			}

			m_aryToggleItem[0].SetToggleEnable(true);
			m_PlayerItem.Initial();
		}

		private void refreshTimer()
		{
			if(m_iToggleIndex == 0)
			{
				string strToDayCountDown = m_WorldRankMgr.m_WorldRankData.m_dailyDataCountdown.getSecToStrHMS();
				m_aryToggleItem[m_iToggleIndex].ShowEndTime(strToDayCountDown);

			}
			else if(m_iToggleIndex == 2)
			{
				uint uiCountdownSec = m_WorldRankMgr.m_WorldRankData.m_weekDataCountdown._iCountdownSec;

				TimeSpan time2 = TimeSpan.FromSeconds(uiCountdownSec);
				// The weekly countdown shows days unpadded and the other parts as two digits, so
				// 93784 seconds becomes 1d:02:03:04.
				string str2 = time2.Days + "d:" + time2.Hours.ToString("00") + ":" + time2.Minutes.ToString("00") + ":" + time2.Seconds.ToString("00");

				m_aryToggleItem[m_iToggleIndex].ShowEndTime(str2);
			}
		}

		/// <summary>
		/// Toggle Index
		/// </summary>
		/// <param name="bSelect"></param>
		/// <param name="_iToggleIndex"></param>
		private void onToggleValueChanged(bool bSelect, int _iToggleIndex)
		{
			if(bSelect)
			{
				// Reselecting the current tab does nothing. The event needs a subscriber before a
				// different tab is picked, and the index is updated only after the event is
				// raised.
				if(m_iToggleIndex != _iToggleIndex)
				{
					CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_PAG);
					m_OnAskDataEvent(_iToggleIndex);
					m_iToggleIndex = _iToggleIndex;
				}
			}

			// Also runs on deselection, so the previously selected toggle's enabled state is
			// turned off.
			m_aryToggleItem[_iToggleIndex].SetToggleEnable(bSelect);

			refreshTimer();
		}

		/// <summary>
		/// 重新繪製資料
		/// </summary>
		private void refreshData()
		{
			refreshTimer();

			m_RankScroll.UpdateView(m_WorldRankData);

			ShowPlayerRank();
			ShowTopThree();
		}

		private void ShowPlayerRank()
		{
			m_PlayerItem.UpdateData(m_WorldRankData.m_PlayerData);
		}

		/// <summary>
		/// 顯示前三名
		/// </summary>
		private void ShowTopThree()
		{
			m_TopThree.UpdateView(m_WorldRankData.m_AryTopThreeData);
		}

		private void setEnterRank(bool bEnterRank)
		{	
			if(CGameMgr._instacne.UIMgr.m_gameToolbar !=  null)
				CGameMgr._instacne.UIMgr.m_gameToolbar.setEnterGame(bEnterRank);
		}

		private void setLeaveRankConfig()
		{
			if(null != Lobby.Lobby.m_lobby)
			{
				Lobby.Lobby.m_lobby.showOnlyInLobbyScene(true);
			}
			
			setEnterRank(false);
			m_WorldRankMgr.LeaveRankDestroy();
		}

		public void setRankData(WorldRankingData _WorldRankData)
		{
			m_WorldRankData = _WorldRankData;
			refreshData();
		}

		public void setShowDialog()
		{
			// Only the first call shows the dialog and hides the lobby-only scene. Later calls do
			// nothing.
			if(m_bFirstOpen == true)
			{
				m_bFirstOpen = false;

				setEnterRank(true);

				if(null != Lobby.Lobby.m_lobby)
				{
					Lobby.Lobby.m_lobby.showOnlyInLobbyScene(false);
				}
				
				m_dialogView.startShowDialog(null);
			}
		}

		public void CloseView()
		{
			if(null != m_dialogView)
				m_dialogView.setCloseDialog();
		}

		void OnDestroy()
		{
			CancelInvoke("refreshTimer");
		}


		[ContextMenu("testOpenDailogView")]
		private void openDailogView()
		{
			setShowDialog();
		}

	}
}
