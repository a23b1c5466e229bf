/*
 * Holds back notifications for Facebook accounts until that user's picture loads, then posts them
 * to NotificationLogger with it. Other notifications are posted at once without a picture. init
 * must run first: it empties the queue and subscribes the picture callback, removing any earlier
 * subscription so repeated calls leave just one.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Lobby {
	public class CToolBarNoticeData {
		private List<STR_NOTICE_DATA> m_listNoticeData = new List<STR_NOTICE_DATA> ();

		private static CToolBarNoticeData m_toolbarNoticeData = null;
		public static CToolBarNoticeData _instacne {
			get {
				if (m_toolbarNoticeData == null) {
					m_toolbarNoticeData = new CToolBarNoticeData();
				}
				return m_toolbarNoticeData;
			}
		}

		public void init() {
			m_listNoticeData.Clear ();
			Utility.FbFriendManager.getInstance ().removeDelegateFriendPictureData (onCallbackFbHeadLoad);
			Utility.FbFriendManager.getInstance ().AddDelegateFriendPictureData (onCallbackFbHeadLoad);
		}

		//  FB頭像載入完成後送出通知
		private void onCallbackFbHeadLoad(Utility.FbFriendManager.EFbDataType _eFbDataType, string _sId, string _sName, Sprite _Sprite, string sMessage) {
			// Walks backwards so RemoveAt leaves the indices still to visit valid. Every queued
			// entry with this id is posted with the same sprite before the friend data is cleared.
			for (int i = m_listNoticeData.Count - 1; i >= 0; i--) {
				if (m_listNoticeData [i].m_sID == _sId) {
					NotificationLogger._instance.addData (new NotificationLogger.Data (m_listNoticeData [i].m_sMsg, m_listNoticeData [i].m_eType, _Sprite, string.Empty));
					m_listNoticeData.RemoveAt (i);
					Utility.FbFriendManager.getInstance ().ClearFbFriend (_sId, true);
				}
			}
		}

		public void addNotiveData(string sMsg, string sAccount, NotificationLogger.Data.EType e_type) {
			if (string.IsNullOrEmpty (sAccount)) {
				return;
			}
			// An account counts as Facebook only if its first character is the digit 1. The id is
			// what remains after removing the first two characters.
			string sPrefix = sAccount.Substring (0, 1);
			int iPrefix = 0;
			bool bFbAccount = false;
			if (int.TryParse (sPrefix, out iPrefix)) {
				if (iPrefix == 1) {
					bFbAccount = true;
				}
			}
			if (bFbAccount) {
				//  FB帳號：先載入頭像再通知
				string sFbId = sAccount.Remove (0, 2);
				STR_NOTICE_DATA noticeData = new STR_NOTICE_DATA ();
				noticeData.m_sMsg = sMsg;
				noticeData.m_sID = sFbId;
				noticeData.m_eType = e_type;
				m_listNoticeData.Add (noticeData);
				Utility.FbFriendManager.getInstance ().GetFbSprite (sFbId);
			} else {
				// A null sprite means the notification is shown without a picture.
				NotificationLogger._instance.addData (new NotificationLogger.Data (sMsg, e_type, (Sprite)null, string.Empty));
			}
		}

		public enum E_WIN_TYPE {
			BIG_WIN = 0,
			HUGE_WIN = 1,
			MEGA_WIN = 2,
		}

		private struct STR_NOTICE_DATA {
			public string m_sMsg;
			public string m_sID;
			public NotificationLogger.Data.EType m_eType;
		}
	}
}
