/*
 * Lazily created singleton that opens the world ranking view after its bundle loads. It serves
 * each tab from cached data when available or asks the server, and feeds replies into the view.
 * Whether m_view is set is the open flag: it is set on load and cleared by LeaveRankDestroy. Every
 * display path checks it, so replies after close only update the cache.
 */
using UnityEngine;

namespace WorldRanking
{
	/// <summary>
	/// 世界排行榜: 開啟排行榜介面, 向伺服器索取各榜資料 (封包 253, 子命令 100 今日、101 昨日、102 本週、103 上週), 收到後顯示
	/// </summary>
	public class CWorldRankMgr
	{
		private static CWorldRankMgr m_instance = null;
		public static CWorldRankMgr _instance
		{
			get
			{
				if(m_instance == null)
				{
					m_instance = new CWorldRankMgr();
				}
				return m_instance;
			}
		}

		public WorldRankData m_WorldRankData = new WorldRankData();

		private WorldRankView m_view = null;
		//目前顯示的分頁
		private int m_iShowType = 0;

		/// <summary>
		/// 排行榜是否開啟中
		/// </summary>
		public bool bIsShowRank
		{
			get { return m_view != null; }
		}

		public static void DoDestroy()
		{
			if(m_instance != null)
			{
				m_instance.m_WorldRankData.DestroySprite();
			}
			m_instance = null;
		}

		public void openRank()
		{
			// m_view is set only when loading ends, so this check passes until then.
			if(bIsShowRank)
				return;

			DialogViewSetUp.openLobbyWorldRanking(onEndBundleLoad);
		}

		private void onEndBundleLoad(GameObject obj)
		{
			m_view = obj.GetComponentInChildren<WorldRankView>(true);
			m_view.Initial(this);
			m_view.m_OnAskDataEvent += askRankData;
			//資料到之前先顯示空的榜 (列表建立時要有資料)
			m_view.setRankData(new WorldRankingData());
			// Tab 0's data is loaded first.
			askRankData(0);
		}

		/// <summary>
		/// 顯示分頁的資料: 已有還在有效期間的資料就直接顯示, 否則向伺服器索取
		/// </summary>
		private void askRankData(int _iToggleIndex)
		{
			m_iShowType = _iToggleIndex;

			if(m_WorldRankData.HasData(_iToggleIndex))
			{
				showRankData();
				return;
			}

			UILoading.ShowSimple();
			// Example: tab 2 sends [253, 102].
			byte[] message = { 253, (byte)(100 + _iToggleIndex) };
			XMain.sendMessage(message);
		}

		/// <summary>
		/// 收到排行榜封包 [253, 100~103, 種類, ...]
		/// </summary>
		public void ReceiveData(byte[] data)
		{
			switch(m_WorldRankData.ParseDataType(data))
			{
				//統計中: 目前沒有資料, 顯示空的榜
				case WorldRankData.E_PARSE_TYPE.NOW_STATISITCS:
					UILoading.Cancel();
					// An empty set replaces the current data.
					m_WorldRankData.m_NowRankData = new WorldRankingData();
					showRankData();
					break;

				case WorldRankData.E_PARSE_TYPE.REV_DATE:
					UILoading.Cancel();
					m_WorldRankData.ParseData(data);
					showRankData();
					break;

				//排行榜已更新: 清掉舊資料, 開啟中就重新索取目前的分頁
				case WorldRankData.E_PARSE_TYPE.DATA_UPDATE_FLAG:
					m_WorldRankData.DestroySprite();
					// A new WorldRankData replaces every cached tab.
					m_WorldRankData = new WorldRankData();
					if(bIsShowRank)
					{
						askRankData(m_iShowType);
					}
					break;
			}
		}

		private void showRankData()
		{
			if(!bIsShowRank)
				return;

			m_view.setRankData(m_WorldRankData.m_NowRankData);
			m_view.setShowDialog();
		}

		/// <summary>
		/// 好友狀態改變時重畫 (加好友按鈕)
		/// </summary>
		public void refreshUI_Data()
		{
			if(bIsShowRank && m_WorldRankData.m_NowRankData != null)
			{
				m_view.setRankData(m_WorldRankData.m_NowRankData);
			}
		}

		public void Close()
		{
			if(bIsShowRank)
			{
				m_view.CloseView();
			}
		}

		/// <summary>
		/// 介面關閉 (WorldRankView 離開時呼叫)
		/// </summary>
		public void LeaveRankDestroy()
		{
			// Clearing m_view marks the ranking as closed. The data object itself is kept for the
			// next open.
			m_view = null;
			m_WorldRankData.DestroySprite();
		}
	}
}
