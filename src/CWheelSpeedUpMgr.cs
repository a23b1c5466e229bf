/*
 * Speed-up purchase dialog. revSpeedUpInfo stores the server's offer data on the player manager.
 * On the first arrival it opens the dialog through the toolbar; on later arrivals it refreshes an
 * open dialog. refresh parses that data into one CSpeedUpBuyItem row per offer. The remaining
 * speed-up time is shown as a countdown redrawn every second, and updateEndTime shows or hides the
 * time tip when the remaining seconds change. Each row asks for confirmation before sending a
 * purchase message that carries its day count.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ReadFile;
using UITools;


namespace Lobby
{
	public class CSpeedUpBuyItem : MonoBehaviour
	{
		public Button m_btnBuy;
		public UIModifiedCharGenerator m_buyDay;
		public UIModifiedCharGenerator m_buyDiamond;
		public UIModifiedCharGenerator m_saleOff;
		int m_iDay = 0;
		int m_iDiamond = 0;
		int m_iSaleOff = 0;
		void Awake()
		{
			m_btnBuy.onClick.AddListener(onClick);
		}
		void onSendBuy()
		{
			// The day count goes in the last byte. It comes from readUnsignedByte in refresh, so
			// it fits in 0–255.
			byte[] info = { 0xFB, 0x0B, (byte)m_iDay };
			bool bSucess = XMain.sendMessage(info);
		}
		void onClick()
		{
			CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_BUTTON);
			// System message 1208 is formatted with the diamond cost as {0} and the day count as
			// {1}.
			string sMsg = string.Format(CMessageLibrary.GetSystemMsg(1208), m_iDiamond.ToString(), m_iDay.ToString());
			UIMsgBox.Show(sMsg, string.Empty, onSendBuy);
		}
		public void setBuyDay(int iDay)
		{
			m_iDay = iDay;
			m_buyDay.ShowWords(m_iDay.ToString());
		}
		public void setBuyDiamond(int iDiamond)
		{
			m_iDiamond = iDiamond;
			m_buyDiamond.ShowWords(m_iDiamond.ToString());
		}
		public void setSaleOff(int iPercent)
		{
			m_iSaleOff = iPercent;
			m_saleOff.ShowWords(m_iSaleOff.ToString()+"%");
		}
	}

	public class CWheelSpeedUpMgr : CGenerallyDialogView
	{
		private static CWheelSpeedUpMgr m_instance = null;

		public GameObject m_prefabBuyItem;
		public Button m_btnExit;
		public UIModifiedCharGenerator m_endTime;
		[SerializeField]
		private Image m_imageTimeTip;
		private int m_iTick = 0;
		private TimeSpan m_time;
		
		[SerializeField]
		private RectTransform m_buyGroup;
		public List<CSpeedUpBuyItem> m_listBuyItem = new List<CSpeedUpBuyItem>();

		// 暫時時間紀錄
		private uint m_iTempTime = 0xFFFFFFFF;

		public void onClickBtn(GameObject obj)
		{
			if(m_btnExit.gameObject == obj)
			{
				setCloseDialog();
			}
		}
		protected override void Awake()
		{
			base.Awake();
			m_instance = this;
			m_endTime.ShowWords("00:00:00");

			// 每秒更新一次到期時間
			InvokeRepeating("refreshEndTime", 1.0f, 1.0f);
		}
		protected override void Start()
		{
			base.Start();

			// 關閉按鈕
			m_btnExit.onClick.AddListener(()=> { onClickBtn(m_btnExit.gameObject); });

			refresh();
			startShowDialog();
		}

		void OnDestroy()
		{
			m_instance = null;
			// Stops the once-a-second countdown redraw started in Awake.
			CancelInvoke("refreshEndTime");
		}

		private void updateEndTime()
		{
			// Skips the work when the remaining seconds have not changed. m_iTempTime starts at
			// the largest uint, so the first call is not skipped unless the value equals that
			// maximum.
			if( m_iTempTime == CGameMgr._instacne._playerMgr._iEndSpeedUpSec)
				return ;

			m_iTempTime = CGameMgr._instacne._playerMgr._iEndSpeedUpSec;

			if(m_iTempTime > 0)
			{
				// 顯示剩餘時間
				if(m_imageTimeTip.gameObject.activeSelf == false)
				{
					m_imageTimeTip.gameObject.SetActive(true);
				}
				refreshEndTime();
			}
			else if(m_iTempTime <= 0 && m_imageTimeTip.gameObject.activeSelf)
			{
				// For a uint, <= 0 only holds at 0, so the tip is hidden once the time has run
				// out.
				m_imageTimeTip.gameObject.SetActive(false);
			}
		}
		private void refreshEndTime()
		{
			m_time = TimeSpan.FromSeconds(CGameMgr._instacne._playerMgr._iEndSpeedUpSec);
			string sTime;
			// Format examples: 90061 seconds shows as "1d:01:01" (seconds dropped), 3725 as
			// "01:02:05", and 65 as "01:05".
			if(m_time.Days > 0)
			{
				sTime = string.Format("{0}d:{1}:{2}", m_time.Days.ToString("0"), m_time.Hours.ToString("00"), m_time.Minutes.ToString("00")); 
			}
			else if(m_time.Hours > 0)
			{
				sTime = string.Format("{0}:{1}:{2}", m_time.Hours.ToString("00"), m_time.Minutes.ToString("00"), m_time.Seconds.ToString("00")); 
			}
			else
			{
				sTime = string.Format("{0}:{1}", m_time.Minutes.ToString("00"), m_time.Seconds.ToString("00")); 
			}
			m_endTime.ShowWords(sTime);
		}

		private void refresh()
		{
			updateEndTime();
			if(null == CGameMgr._instacne._playerMgr.m_byteArraySpeedUpInfo)
				return;

			ByteArray bp = CGameMgr._instacne._playerMgr.m_byteArraySpeedUpInfo;

			// Data layout after the two skipped bytes: one count byte, then all day bytes, then
			// all diamond values, then all discount bytes. Each group is in row order.
			bp.position = 2;
			int iCount = bp.readUnsignedByte();
			// Rows are only ever added, never removed. With a count of 3 starting from empty, rows
			// land at y 0, -90 and -180. If a later count is smaller, the extra rows keep their
			// old values.
			while(iCount > m_instance.m_listBuyItem.Count)
			{
				GameObject obj	= GameObject.Instantiate<GameObject>(m_instance.m_prefabBuyItem, m_instance.m_buyGroup.transform);
				obj.transform.localScale	= Vector3.one;
				CSpeedUpBuyItem buyItem	= obj.GetComponent<CSpeedUpBuyItem>();
				m_instance.m_listBuyItem.Add(buyItem);
				obj.transform.localPosition	= new Vector3(0, -90 * (m_instance.m_listBuyItem.Count - 1));
			}

			for(int i =0 ;i < iCount; i++)
			{
				int iDay = bp.readUnsignedByte();
				m_instance.m_listBuyItem[ i ].setBuyDay(iDay);
			}
			for(int i = 0; i < iCount; i++)
			{
				int iDia = bp.readInt(2);
				m_instance.m_listBuyItem[i].setBuyDiamond(iDia);
			}
			for(int i = 0; i < iCount; i++)
			{
				int iSaleOff = bp.readUnsignedByte();
				m_instance.m_listBuyItem[i].setSaleOff(iSaleOff);
			}
		}

		public static void updateEndtime()
		{
			if(null != m_instance)
				m_instance.updateEndTime();
		}

		public static void revSpeedUpInfo(ByteArray bt)
		{
			bool bInit = true;
			// bInit is true only if offer data was already stored before this call.
			bInit = (null == CGameMgr._instacne._playerMgr.m_byteArraySpeedUpInfo)? false : true;
			CGameMgr._instacne._playerMgr.m_byteArraySpeedUpInfo = bt;
			if(false == bInit)
			{
				// The first arrival opens the dialog through the toolbar. Later arrivals only
				// refresh a dialog that is already open.
				CLobbyGameToolbar.onEnterWheelSpeedUp();
			}
			else
			{
				if(null != m_instance)
					m_instance.refresh();
			}
		}
	}
}
