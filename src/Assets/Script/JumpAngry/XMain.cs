/*
 * Keeps one shared list of festival activity records that are fed by network packets and handed
 * out to UI code. revActivitesDataAndOpenBanner adds a record for each new prize number and fires
 * the banner event. sendGetPrize drops expired records and requests prizes for the first one left.
 * revGetPrizeData attaches the parsed rewards to the matching record and fires the prize event.
 * Each getNotUse lookup returns the first record whose flag is still false, so each view can claim
 * a record once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CFestivalActivitesDataMgr {
	public struct STR_PRIZE_DATA {
		public string m_sNumber;
		public UIRewardBox.SRewardItem m_rewardItem;

		public STR_PRIZE_DATA(STR_PRIZE_DATA _prizeData) {
			this.m_sNumber = _prizeData.m_sNumber;
			this.m_rewardItem = _prizeData.m_rewardItem;
		}
	}

	/// <summary>
	/// Per-activity state: the flags mark which UI stages have consumed the record, and the prize
	/// list stays empty until revGetPrizeData fills it.
	/// </summary>
	public class CActiveiteData {
		public string m_sPrizeNumber;
		public int m_iMapPos;

		public List<STR_PRIZE_DATA> m_listPrizeData = new List<STR_PRIZE_DATA>();
		public bool m_bShowBannered;
		public bool m_bUseButtonData;
		public bool m_bShowButton;
		public bool m_bShowGameView;

		CCountdownSec m_countdownSec = new CCountdownSec();

		public uint _iCountdownSec {
			get {
				return m_countdownSec._iCountdownSec;
			}
			set {
				this.m_countdownSec._iCountdownSec = value;
			}
		}

		/// <summary>
		/// Formats the remaining seconds as minutes:seconds with two digits each, so 125 gives
		/// "02:05"; minutes are not capped, so 6000 gives "100:00".
		/// </summary>
		public string _sCountDown {
			get {
				uint iSecond = _iCountdownSec;
				string str = (iSecond / 60).ToString("00") + ":" + (iSecond % 60).ToString("00");
				return str;
			}
		}

		/// <summary>
		/// The first reward is the main prize; getListOtherPrizeScore returns the values of the
		/// rewards after it.
		/// </summary>
		public UIRewardBox.SRewardItem getPrizeRewardItem() {
			if (m_listPrizeData.Count > 0) {
				return m_listPrizeData[0].m_rewardItem;
			}
			return null;
		}

		public uint getPrizeScore() {
			return m_listPrizeData[0].m_rewardItem.m_uintRewardValue;
		}

		/// <summary>
		/// Returns an empty list when the record has one reward or none.
		/// </summary>
		public List<uint> getListOtherPrizeScore() {
			List<uint> listValue = new List<uint>();
			for (int i = 1; i < m_listPrizeData.Count; i++) {
				listValue.Add(m_listPrizeData[i].m_rewardItem.m_uintRewardValue);
			}
			return listValue;
		}
	}

	/// <summary>
	/// Records are kept in arrival order; index 0 is the one sendGetPrize and _getEventIndex act
	/// on.
	/// </summary>
	List<CActiveiteData> m_listActiveData = new List<CActiveiteData>();

	Delegate_ValentineDay_StartActiviteBanner m_onEventStartActiviteBanner;
	public delegate void Delegate_ValentineDay_StartActiviteBanner();

	Delegate_ValentineButtonShow m_onEventStartActiviteButtonShow;
	public delegate void Delegate_ValentineButtonShow(int iMapNumber, string sMsg, GameObject obj);
	Delegate_ValentineCloseActiviteButton m_onEventCloseActiviteButton;


	public delegate void Delegate_ValentineCloseActiviteButton(string sActiviteNumber);
	Delegate_ValentineDay_RevPrize m_onEventRevPrize;




	public delegate void Delegate_ValentineDay_RevPrize();



	private static CFestivalActivitesDataMgr m_festivalActivitesDataMgr = null;
	/// <summary>
	/// Created on first access; doDestroy clears it, so the next access starts with an empty list
	/// and no subscribers.
	/// </summary>
	public static CFestivalActivitesDataMgr _instance {
		get {
			if (m_festivalActivitesDataMgr == null) {
				m_festivalActivitesDataMgr = new CFestivalActivitesDataMgr();
			}
			return m_festivalActivitesDataMgr;
		}
	}


	/// <summary>
	/// Six levels per map, rounded up: level 5 gives 1, level 12 gives 2, and level 13 gives 13/6+1
	/// = 3.
	/// </summary>
	int getMapLevelToMapCount(int iLevel) {
		if (iLevel <= 6)
			return 1;

		if (iLevel % 6 == 0) {
			return iLevel / 6;
		}
		else {
			return iLevel / 6 + 1;
		}
	}

	public void addDelegateActiviteBanner(Delegate_ValentineDay_StartActiviteBanner _event) {
		// Removing before adding keeps a handler from being registered twice when callers
		// subscribe repeatedly; removing a handler that is absent does nothing.
		m_onEventStartActiviteBanner -= _event;
		m_onEventStartActiviteBanner += _event;
	}

	public void addDelegateActiviteButtonShow(Delegate_ValentineButtonShow _event) {
		m_onEventStartActiviteButtonShow -= _event;
		m_onEventStartActiviteButtonShow += _event;
	}

	public void addDelegateCloseActiviteButton(Delegate_ValentineCloseActiviteButton _event) {
		m_onEventCloseActiviteButton -= _event;
		m_onEventCloseActiviteButton += _event;
	}


	public void AddDelegateValentineDay_RevPrizeEnd(Delegate_ValentineDay_RevPrize _event) {
		this.m_onEventRevPrize -= _event;
		this.m_onEventRevPrize += _event;
	}

	/// <summary>
	/// 取得這次獎勵到底是甚麼類型 EX:CFestivalGift Const activite 
	/// </summary>
	public static int _getEventIndex {
		get {
			// Takes the second '_'-separated part of the first record's prize number, so "a_3_b"
			// yields 3; a part that is not an integer yields 0, and an empty list also yields 0.
			if (_instance.m_listActiveData.Count > 0) {
				string[] arySubNumber = _instance.m_listActiveData[0].m_sPrizeNumber.Split('_');
				int iResult = 0;
				bool bResult = Int32.TryParse(arySubNumber[1], out iResult);
				return iResult;
			}
			return 0;
		}
	}

	public void revActivitesDataAndOpenBanner(ByteArray bt) {
		// Fields are read in order: a 2-byte level, a 2-byte countdown, then a length-prefixed
		// prize number.
		int iLevel = (int)bt.readUInt(2);
		uint iCountDownSec = bt.readUInt(2);
		string sPrizeNumber = bt.readStringByLength();

		int iResult = m_listActiveData.FindIndex(delegate (CActiveiteData data) {
			return data.m_sPrizeNumber.Equals(sPrizeNumber);
		});

		// A prize number already in the list is ignored, so a repeated packet neither resets its
		// countdown nor fires the banner again.
		if (iResult == -1) {
			CActiveiteData data = new CActiveiteData();
			data._iCountdownSec = iCountDownSec;
			data.m_sPrizeNumber = sPrizeNumber;
			data.m_iMapPos = getMapLevelToMapCount(iLevel);
			m_listActiveData.Add(data);

			//通知Banner資訊
			if (m_onEventStartActiviteBanner != null) {
				m_onEventStartActiviteBanner();
			}
		}


	}

	public void checkActiviteAndOpenButton() {


		CActiveiteData data = getNotUseButtonData();
		if (data != null) {
			//通知打開播片
			if (m_onEventStartActiviteButtonShow != null) {
				// The record is marked used only when a listener exists; without one it stays
				// pending and a later call offers it again.
				data.m_bUseButtonData = true;
				GameObject obj = CGameMgr._instacne.UIMgr.m_gameToolbar.m_aryPrefabEvent[_getEventIndex];
				m_onEventStartActiviteButtonShow(data.m_iMapPos, data.m_sPrizeNumber, obj);
			}


		}
	}

	/// <summary>
	/// 收到該活動編號的獎勵資訊，透過活動編號，把數值添加上來
	/// </summary>
	public void revGetPrizeData(ByteArray bt) {
		string sGetNumber = bt.readStringByLength();
		bool bFound = false;


		List<STR_PRIZE_DATA> listTemp = new List<STR_PRIZE_DATA>();

		// Each reward takes five bytes, one for the type and four for the value; parsing stops
		// once fewer than five bytes remain, so any trailing bytes are ignored.
		while (bt.available >= 5) {
			STR_PRIZE_DATA data = new STR_PRIZE_DATA();
			int iType = bt.readUnsignedByte();

			uint iValue = bt.readUInt(4);

			data.m_rewardItem = new UIRewardBox.SRewardItem(iType, iValue);
			listTemp.Add(data);
		}



		// Fewer than three rewards counts as a malformed packet: the screen lock taken by
		// sendGetPrize is released and the raw bytes are reported instead of stored.
		if (listTemp.Count >= 3) {

			bFound = true;
		}
		else {
			DialogMgr.ScreenUnLock();
			MainService.sendScoreErrorToGoogle("[214 2]獎勵封包長度不正確:" + Utility.CArrays.ToString(bt.ToArray()), "CValentineDayMgr.revGetPrizeData");
		}

		if (bFound) {

			bool bFoundEvent = false;
			// Rewards are appended to the first record whose prize number matches, and the prize
			// event fires once for that record.
			for (int i = 0; i < m_listActiveData.Count; i++) {
				if (m_listActiveData[i].m_sPrizeNumber == sGetNumber) {

					for (int j = 0; j < listTemp.Count; j++) {
						m_listActiveData[i].m_listPrizeData.Add(listTemp[j]);
					}


					if (m_onEventRevPrize != null) {
						m_onEventRevPrize();
					}


					bFoundEvent = true;
					break;
				}
			}
			// An unknown prize number also releases the screen and reports the server's number
			// alongside every prize number the client holds.
			if (!bFoundEvent) {
				DialogMgr.ScreenUnLock();
				string sClientList = "serverNumber" + sGetNumber + " client:" + getAllPrizeNumberString();
				MainService.sendScoreErrorToGoogle("[214 2] 無法取得對應活動編號:" + sClientList, "CValentineDayMgr.revGetPrizeData");
			}

		}
	}

	string getAllPrizeNumberString() {
		string result = string.Empty;
		for (int i = 0; i < m_listActiveData.Count; i++) {
			result += m_listActiveData[i].m_sPrizeNumber + " ";
		}
		return result;
	}

	public void sendGetPrize() {
		// Expired records are purged first, so the request names the earliest record still alive;
		// if none is left, nothing is sent and the screen is not locked.
		checkSurvialActiveRemove();


		if (m_listActiveData.Count > 0) {
			byte[] ary = new byte[] { 214, 2 };
			byte[] arySerNum = A.be.se(m_listActiveData[0].m_sPrizeNumber);
			ary = A.be.sd(ary, arySerNum);
			bool bSend = XMain.sendMessage(ary);
			UILoading.ShowSimple();
			//鎖一下螢幕，等待回應過來
			DialogMgr.ScreenLock();
		}
	}



	public void checkSurvialActiveRemove() {

		// Iterates backwards so RemoveAt does not shift unvisited items; because the countdown is
		// unsigned, the test only matches zero.
		for (int i = m_listActiveData.Count - 1; i >= 0; i--) {
			if (m_listActiveData[i]._iCountdownSec <= 0) {
				string sNumber = m_listActiveData[i].m_sPrizeNumber;
				m_listActiveData.RemoveAt(i);

				MainService.sendScoreErrorToGoogle("checkSurvialActiveRemove 刪除逾時獎勵" + sNumber, "checkSurvialActiveRemove");
			}
		}
	}

	public CActiveiteData getNotUseGameData() {
		for (int i = 0; i < m_listActiveData.Count; i++) {
			if (m_listActiveData[i].m_bShowGameView == false)
				return m_listActiveData[i];
		}
		return null;
	}

	public CActiveiteData getNotUseBannerData() {
		for (int i = 0; i < m_listActiveData.Count; i++) {
			if (m_listActiveData[i].m_bShowBannered == false)
				return m_listActiveData[i];
		}
		return null;
	}
	public CActiveiteData getNotUseButtonData() {
		for (int i = 0; i < m_listActiveData.Count; i++) {
			if (m_listActiveData[i].m_bUseButtonData == false)
				return m_listActiveData[i];
		}
		return null;
	}


	public CActiveiteData getNotShowButton() {
		for (int i = 0; i < m_listActiveData.Count; i++) {
			if (m_listActiveData[i].m_bShowButton == false)
				return m_listActiveData[i];
		}
		return null;
	}
	/// <summary>
	/// Only forwards the prize number to the close-button listeners; the list is left unchanged.
	/// </summary>
	public void setButtonRemoveAck(string sPrizeNumber) {
		if (m_onEventCloseActiviteButton != null) {
			m_onEventCloseActiviteButton(sPrizeNumber);
		}
	}


	public void removeActiveiteData(CActiveiteData data) {
		bool bResult = m_listActiveData.Remove(data);
	}

	public static void doDestroy() {
		m_festivalActivitesDataMgr = null;
	}
}
