/*
 * Decodes lobby-map packets from the server and passes the results to map state and the UI.
 * onRevLobbyMapData wraps the raw bytes in a ByteArray, resets the per-message fields and switches
 * on data[1] to pick one handler. Each handler sets the read position itself and parses
 * fixed-width fields into static fields. It then updates MapInfoMgr, pushes an ELobbyMessageType
 * event to LobbyMapMessageCenter, or hands the packet to ProcessOfPassOneLevel. All state is
 * static and shared between messages, so ticket, diamond and friend data parsed from one packet is
 * reused by later pushes until it is overwritten or Clear runs.
 */
using Public.PacketAPI.LobbyMap;
using UnityEngine;

namespace LobbyMap
{
	public class RevLobbyMapData
	{
		/// <summary>
		/// Holds -1 until a packet sets it. DiamondAndTicketFormat stores the raw byte,
		/// NormalMissionFeedBack stores 1 or 0 from a flag, and every event that carries ticket
		/// data forwards whatever value is current.
		/// </summary>
		private static int iNumTargetTickets = -1;

		//是否需要秀"顯示任務"的對話框
		public static bool m_bShowMissionDlg = false;

		// 解鎖寶石數量
		private static uint iNumDiamonds = 0;

		// 現有門票數
		private static byte iNumTickets = 0;

		// 下次可以使用門票的時間
		private static int iLockedTime = 0;

		/// 選取朋友邀請數量
		private static byte iNumInvitations = 0;

		// 好友清單
		private static string[] strArrayFriends = null;

		/// <summary>
		/// Only GetEnoughTickets writes this, as a log text that ends with the level index.
		/// </summary>
		public static string m_strUnLockSuccess = string.Empty;

		/// <summary>
		/// Resets the ticket data that survives between packets as well as the per-message fields.
		/// LobbyMapController.DoDestroy calls this so a new session starts from these values.
		/// </summary>
		public static void Clear()
		{
			m_bShowMissionDlg = false;

			iNumTargetTickets = -1;

			// 解鎖寶石數量
			iNumDiamonds = 0;

			// 現有門票數
			iNumTickets = 0;

			// 下次可以使用門票的時間
			iLockedTime = 0;

			// 選取朋友邀請數量
			iNumInvitations = 0;

			// 好友清單
			strArrayFriends = null;

			m_strUnLockSuccess = string.Empty;

			iErrorCode = 0;
			iLevelIndex = 0;
			iNumStars = 0;
			iNumStarsOf6Levels = 0;
			iCurrnetWork = 0;
			iTargetWork = 0;
			iTarget = 0;
			iCurrent = 0;
			lLimitedTime = 0;
		}

		/// 根據 協議類型 和 bt 內容 去做處理
		public static bool onRevLobbyMapData(ref byte[] data)
		{
			// Every handler sets bt.position before it reads, so where the wrapper starts does not
			// matter; flag bytes are read straight from data.
			ByteArray bt = new ByteArray(data);

			// 局部變數歸0
			iErrorCode = 0;
			// These resets cover only the per-message fields. Diamonds, tickets, invitations,
			// friends and locked time are kept, so a QUERY_SUCCESS push can carry values parsed
			// from an earlier packet.
			iLevelIndex = 0;
			iNumStars = 0;
			iNumStarsOf6Levels = 0;
			iCurrnetWork = 0;
			iTargetWork = 0;
			iTarget = 0;
			iCurrent = 0;
			lLimitedTime = 0;

			// In test mode the packet is dropped before any parsing, and the method still reports
			// true.
			if (XMain.m_instance.m_bTestMode)
			{
				return true;
			}

			// Byte 1 picks the handler, and types 8 and 9 share one handler. A value with no case
			// is ignored, and the method still returns true.
			switch (data[1])
			{
				case 0:
					UnLockLevel(bt, data);

					break;
				case 1:
					QueryLevelMission(bt, data);

					break;
				case 2:
					PlayLevelGame(bt, data);

					break;
				case 3:
					UpdateLevelData(bt, data);

					break;
				case 4:
					MissionFailure(bt, data);

					break;
				case 5:
					PassLevelMission(bt, data);
					break;
				case 6:
					NotifyUnlockLevelResult(bt, data);
					break;
				case 8:
				case 9:
					SendFriendIDListForUnlockLevel(bt, data);
					break;
				case 10:
					QueryNumOfStars(bt, data);
					break;
				case 19:
					//2015.05.29 修改為門票達成目標的通知
					GetEnoughTickets(bt, data);
					break;
				case 21:
					GetSomeTickets(bt, data);
					break;
			}

			return true;
		}


		public static void EditorModePrintLog(string msg)
		{
		}


		// 2015.04.16-----------------------------------------------
		private static void GetSomeTickets(ByteArray bt, byte[] data)
		{
			lLimitedTime = 0;

			// The level index takes bytes 2-3, so the ticket block starts at byte 4.
			bt.position = 2;

			iLevelIndex = bt.readUInt(2);

			//2010.10.02新加, 來自於門票必需的解鎖寶石數量
			DiamondAndTicketFormat(bt, 4);
			// lLimitedTime was zeroed just above, so the dialog always receives 0 for it here.
			LobbyMapMessageCenter._Instance.Push(ELobbyMessageType.SHOW_SKIP_DLG,
				(int)iLevelIndex, 0, 0, 0, iNumTargetTickets, (int)iNumDiamonds,
				(int)iNumTickets, (int)iNumInvitations, 0, lLimitedTime, strArrayFriends,
				iLockedTime, 0);

			string strMsg = "查詢,關卡: " + iLevelIndex + " 目標門票 " + iNumTargetTickets + ", 下次使用門票時間: " + iLockedTime + ", 解鎖寶石數量 " + iNumDiamonds + ", 現有門票數 " + iNumTickets + ", 邀請數量 " + iNumInvitations;
			EditorModePrintLog(strMsg);
		}

		// 2015.05.29---------------------------------------
		private static void GetEnoughTickets(ByteArray bt, byte[] data)
		{
			bt.position = 2;

			iLevelIndex = bt.readUInt(2);

			m_strUnLockSuccess = "門票達成目標:" + iLevelIndex;

			//2014.02.23 add 於通知系統放置訊息
			EditorModePrintLog(m_strUnLockSuccess);
            Lobby.NotificationLogger._instance.addData(new Lobby.NotificationLogger.Data(CMessageLibrary.GetSystemMsg(1218), Lobby.NotificationLogger.Data.EType.NONE, null, string.Empty));

			// The level's social status is updated before TICKETS_ENOUGH is pushed, so listeners
			// of that event find the map data already changed.
			MapInfoMgr._Instance.UpdateSocialStatus((int)iLevelIndex, true);
			LobbyMapMessageCenter._Instance.Push(ELobbyMessageType.TICKETS_ENOUGH, (int)iLevelIndex, 0, 0, 0);
		}

		/// 2011.04.15 查詢每個Game 星星數量
		private static void QueryNumOfStars(ByteArray bt, byte[] data)
		{
			bt.position = 2;

			iLevelIndex = bt.readUInt(2);
			// Three bytes hold a decimal number whose digits are the star counts of six levels,
			// lowest digit first; StarsConvertToArray splits it into those digits.
			iNumStarsOf6Levels = bt.readUInt(3);
			EditorModePrintLog("星星查詢 : " + iNumStarsOf6Levels);
			MapInfoMgr._Instance.SetStars((int)iLevelIndex, StarsConvertToArray((int)iNumStarsOf6Levels));
			LobbyMapMessageCenter._Instance.Push(ELobbyMessageType.QUERY_STARS_NUMBER_OF_SMALL_MAP, (int)iLevelIndex, (int)iNumStarsOf6Levels);
		}

		/// 2015.11.18 加分關第一次解鎖
		private static void NotifyUnlockLevelResult(ByteArray bt, byte[] data)
		{
			// Byte 2 is the success flag, so the level index starts at byte 3.
			bt.position = 3;

			iLevelIndex = bt.readUInt(2);
			// data[2] = 1：代表解鎖成功  data[2] = 0: 解鎖失敗
			if (data[2] == 1)
			{
				iNumStars = 0;
				EditorModePrintLog("解鎖 iLevelIndex:" + iLevelIndex + " iNumStars:" + iNumStars);

				// Only bonus levels go on straight into ProcessOfPassOneLevel; other levels just
				// log.
				if (MapInfoMgr._Instance.IsBonus((int)iLevelIndex))
					ProcessOfPassOneLevel._Instance.NoWait_DirectlyWork();
			}
		}

		/// 2015.11.18 送朋友清單的結果
		private static void SendFriendIDListForUnlockLevel(ByteArray bt, byte[] data)
		{
			// Only the failure value 0 is handled, with a message box; any other value does
			// nothing.
			byte success = data[2];
			if (success == 0)
			{
				EditorModePrintLog("加分關解關卡,送朋友清單失敗");
				UIMsgBox.Show(CMessageLibrary.GetSystemMsg(116), string.Empty, null, null, UIMsgBox.EMsgBoxType.MsgBoxType_Ok, UIMsgBox.EButtonSprite.OK, UIMsgBox.EButtonSprite.CANCEL, string.Empty, string.Empty, EPriority.NONE, EExcutedScene.All, true, false, string.Empty);
			}
		}

		/// 2017.02.07 通關
		private static void PassLevelMission(ByteArray bt, byte[] data)
		{
			bt.position = 2;

			//遊戲館house中的index,非local
			iLevelIndex = bt.readUInt(2);
			// The star count is taken straight from byte 4, the byte right after the two-byte
			// level index.
			iNumStars = data[4];
			EditorModePrintLog("過關 iLevelIndex:" + iLevelIndex + " iNumStars:" + iNumStars);

			// The player's total grows by exactly one per pass, whatever star count the packet
			// carries.
			CGameMgr._instacne._playerMgr._ushortTotalStars++;

			MapInfoMgr._Instance.MissionComplete((int)iLevelIndex, iNumStars);	// 設定似乎沒有意義, 之後需 Query 動態資料

			if (Lobby.Lobby.m_lobby.m_bEnterGame)
			{
				MapInfoMgr._bPassMission = true;

				// Bonus levels keep an empty animation type, and other levels request the
				// star-accumulation animation.
				string strAnimationType = string.Empty;
				// 正常星星累積動畫
				if (!MapInfoMgr._Instance.IsBonus((int)iLevelIndex)) strAnimationType = "preAllStars";

				// The whole raw packet is buffered for ProcessOfPassOneLevel before StartWork in
				// both branches; only the StartWork flag differs between being in a game and being
				// in the lobby.
				ProcessOfPassOneLevel._Instance.SetMsgPacketToBuffer(0, data);
				// 2017.08.11 檢查並等待關卡隊列資料(防錯)才進行此項工作
				ProcessOfPassOneLevel._Instance.StartWork(false);

				//2016.07.05 遊戲任務完成詢問
				Public.ATask.AddGameTaskStateAnimation((int)iLevelIndex, Public.ATask.ETaskStatus.SUCCESS, strAnimationType, MapInfoMgr._Instance.AssignNumOfStarsToAnimation);
			}
			else
			{
				ProcessOfPassOneLevel._Instance.SetMsgPacketToBuffer(0, data);
				// 2017.08.11 檢查並等待關卡隊列資料(防錯)才進行此項工作
				ProcessOfPassOneLevel._Instance.StartWork(true);
			}
		}

		public static void MissionFailure(ByteArray bt, byte[] data)
		{
			EditorModePrintLog("任務失敗");
			bt.position = 2;
			//遊戲館house中的index,非local
			iLevelIndex = bt.readUInt(2);

			// Inside a game the failure becomes a task-state message; in the lobby it is pushed as
			// MISSION_FAILURE with -1 in the second slot.
			if (Lobby.Lobby.m_lobby.m_bEnterGame)
			{
				Public.ATask.AddGameTaskStateMessage((int)iLevelIndex, Public.ATask.ETaskStatus.FAILURE);
			}
			else
			{
				LobbyMapMessageCenter._Instance.Push(ELobbyMessageType.MISSION_FAILURE, (int)iLevelIndex, -1, 0, 0);
			}
		}

		/// 2017.02.07 UnLockLevelResult
		private static void UnLockLevel(ByteArray bt, byte[] data)
		{
			// 失敗
			if (data[2] == 0)
			{
				// A failure packet has 0 in byte 2 and a three-byte error code at byte 3. No level
				// is sent, so the event carries -1 for it.
				bt.position = 3;
				iErrorCode = bt.readInt(3);
				LobbyMapMessageCenter._Instance.Push(ELobbyMessageType.UNLOCK_FAILURE, -1, 0, iErrorCode, 0);
			}
			else // 成功
			{
				SuccessUnlockLevel(bt, data);
			}
		}

		/// 2011.04.15 成功解鎖一關
		private static void SuccessUnlockLevel(ByteArray bt, byte[] data)
		{
			// After the flag byte, the level index takes bytes 3-4, the star count takes byte 5,
			// and the diamond and ticket block starts at byte 6.
			bt.position = 3;
			iLevelIndex = bt.readUInt(2);
			iNumStars = bt.readUnsignedByte();
			DiamondAndTicketFormat(bt, 6);

			MapInfoMgr._iCurrentStageStar = iNumStars;

			lLimitedTime = 0;
			// The freshly parsed stars and ticket block are pushed together, and the time slot is
			// 0 because lLimitedTime was just cleared.
			LobbyMapMessageCenter._Instance.Push(ELobbyMessageType.UNLOCK_SUCCESS, (int)iLevelIndex, 0, 0, iNumStars, iNumTargetTickets, (int)iNumDiamonds, (int)iNumTickets, (int)iNumInvitations, 0, 0, strArrayFriends, iLockedTime, 0);
			string strMsg = "解鎖成功 , 第" + iLevelIndex + "關, 星星數量: " + iNumStars + " 目標門票 " + iNumTargetTickets + ", 下次使用門票時間: " + iLockedTime + ", 解鎖寶石數量 " + iNumDiamonds + ", 現有門票數 " + iNumTickets + ", 邀請數量 " + iNumInvitations;
			EditorModePrintLog(strMsg);
		}

		/// 2017.02.07 進入關卡請求的回覆
		private static void PlayLevelGame(ByteArray bt, byte[] data)
		{
			// 進入關卡失敗
			if (data[2] == 0)
			{
				EditorModePrintLog("關卡進入失敗");

				// A failure carries a three-byte error code at byte 3.
				bt.position = 3;
				iErrorCode = bt.readInt(3);

				LobbyMapMessageCenter._Instance.Push(ELobbyMessageType.ENTER_GAME_FAILURE, -1, -1, 0, iErrorCode);
				EditorModePrintLog("關卡進入失敗 :" + iLevelIndex);
			}
			else // 進入關卡成功
			{
				bt.position = 3;
				iLevelIndex = bt.readUInt(2);
				// 進入關卡成功
				LobbyMapMessageCenter._Instance.Push(ELobbyMessageType.ENTER_GAME_SUCCESS, (int)iLevelIndex, -1, 0, iErrorCode);
				//記錄當前關卡
				MapInfoMgr._iCurrentMapStage = (int)iLevelIndex;
				// The entered level is stored in the MapInfoMgr static first, and then that
				// level's mission progress is loaded.
				MapInfoMgr._Instance.AssignedMissionProgressByLevelIndex((int)iLevelIndex);
				EditorModePrintLog(" 進入遊戲館  iLevelIndex:" + iLevelIndex);
			}
		}

		// 2017.02.07
		private static void UpdateLevelData(ByteArray bt, byte[] data)
		{
			//StageIndex (2byte) + 任務目標數 (3byte)  + 完成任務數 (3byte)
			bt.position = 2;
			iLevelIndex = bt.readUInt(2);
			iTarget = bt.readInt(3);
			iCurrent = bt.readInt(3);
			// Progress is kept as a truncated whole percentage: current 30 of target 120 gives
			// 0.25 * 100 = 25.
			iCurrnetWork = (int)(((float)iCurrent / (float)iTarget) * 100.0f);
			EditorModePrintLog("關卡更新ievel" + iLevelIndex + " iCurrnetWork:" + iCurrnetWork);
			MapInfoMgr._Instance.UpdateMissionProgress((int)iLevelIndex, iCurrent, iTarget);
		}

		private static int iErrorCode = 0;

		// 關卡索引
		private static uint iLevelIndex = 0;

		private static int iNumStars = 0;

		/// 查詢星星數量：6關的星星數以十進位各佔一位
		private static uint iNumStarsOf6Levels = 0;

		/// 現在任務完成數量
		private static int iCurrnetWork;

		/// 總任務數量
		private static int iTargetWork;

		// 目標
		private static int iTarget = 0;

		// 當前
		private static int iCurrent = 0;

		// 下次可以送出解鎖的時間(0代表可以解鎖)
		private static long lLimitedTime;

		/// 關卡查詢回覆 0 = 失敗, 1 = 未完成關卡的任務資料, 2 = 已完成關卡的星星數量
		private static void QueryLevelMission(ByteArray bt, byte[] data)
		{
			// Byte 2 selects the kind of reply, and each kind's payload starts at byte 3.
			switch (data[2])
			{
				// 失敗
				case 0:
					bt.position = 3;
					string strErrorMsg = MainService.ShowErrorMsg(bt, 3, null);
					EditorModePrintLog("關卡查詢失敗" + Utility.CArrays.ToString(data));
					break;
				// 成功一 查詢還沒完成關卡
				case 1:
					NormalMissionFeedBack(bt, data);
					break;
				// 成功二 查詢已完成關卡
				case 2:
					MissionComplete(bt, data);
					break;
			}
		}

		/// 未完成關卡的任務資料
		private static void NormalMissionFeedBack(ByteArray bt, byte[] data)
		{
			int iTotalCountdown = 0;
			int iCurrentCountdown = 0;

			bt.position = 3;    // 指定閱讀位元為3的位置

			// Fixed part: level index at bytes 3-4, stars at byte 5, target at bytes 6-8 and
			// current at bytes 9-11. After them come the two countdowns, the flag, the reward
			// count, the resend index and a string, in that order.
			iLevelIndex = bt.readUInt(2);
			iNumStars = bt.readUnsignedByte();
			iTarget = bt.readInt(3);    // iTargetWork
			iCurrent = bt.readInt(3);   // iCurrnetWork

			// Here the work fields hold raw counts, while UpdateLevelData stores a percentage in
			// iCurrnetWork.
			iCurrnetWork = iCurrent;
			iTargetWork = iTarget;
			iCurrentCountdown = bt.readShort();    // 現在倒數時間
			iTotalCountdown = bt.readShort();  // 總遊戲的倒數長度
			bool contrlOp1 = bt.readBool();      // 使用完"門票"會顯示的訊息
			int completeRewardNumber = bt.readUnsignedByte();    //	完成任務獎勵提示訊息
			uint todayResendURL = bt.readUInt(2);  // 今日一則
			string todayResendURLText = bt.readStringByLength();

			CGameMgr._instacne._gameDataMgr.m_mapMission.setMapMission((int)iLevelIndex, iNumStars, completeRewardNumber, todayResendURL, todayResendURLText);

			// The flag replaces whatever count DiamondAndTicketFormat last stored, leaving only 1
			// or 0.
			if (contrlOp1) iNumTargetTickets = 1;
			else iNumTargetTickets = 0;

			EditorModePrintLog("查詢 , 第" + iLevelIndex + "關, 星星數量: " + iNumStars + "目前任務 " + iCurrnetWork + ", 總任務數量 " + iTargetWork + ",iCurrentCountdown " + iCurrentCountdown + ", iTotalCountdown " + iTotalCountdown + ", 門票是否足夠: " + contrlOp1);

			//2014.02.19 update牽扯任務timer
			MapInfoMgr._Instance.UpdateLevelDataTable((int)iLevelIndex, iNumStars, iTarget, iCurrent, iCurrentCountdown, iTotalCountdown,
				contrlOp1, completeRewardNumber, (int)todayResendURL, todayResendURLText);
			//查詢任務的返回

			LobbyMapMessageCenter._Instance.Push(ELobbyMessageType.QUERY_SUCCESS, (int)iLevelIndex, iCurrnetWork, iTargetWork, iNumStars, iNumTargetTickets, (int)iNumDiamonds, (int)iNumTickets, (int)iNumInvitations, 0, iTotalCountdown, iCurrentCountdown, strArrayFriends, iLockedTime, 0);
		}

		/// 已完成關卡的資料
		private static void MissionComplete(ByteArray bt, byte[] data)
		{
			// A completed level sends only its index and star count. The mission value and target
			// statics are therefore zeroed, and the table update gets -1 countdowns and no resend
			// text.
			bt.position = 3;

			iLevelIndex = bt.readUInt(2);
			iNumStars = bt.readUnsignedByte();

			MapInfoMgr._iCurrentStageStar = iNumStars;
			MapInfoMgr._iCurrentMissionVaule = 0;
			MapInfoMgr._iMissionMaxTarget = 0;

			//2015.04.17 update的方向一致
			MapInfoMgr._Instance.UpdateLevelDataTable((int)iLevelIndex, iNumStars, 0, 0, -1, -1,
				false, 0, 0, null);

			LobbyMapMessageCenter._Instance.Push(ELobbyMessageType.MISSION_FINISH, (int)iLevelIndex, 0, iNumStars, 0);
		}

		/// 2011.04.15 關卡解鎖資料  解鎖成功命令behind 2bte index 為何，數量1 byte
		private static void DiamondAndTicketFormat(ByteArray bt, int iStartPos)
		{
			// Block layout: a two-byte diamond count, a one-byte target ticket count, then an
			// optional three-byte locked time, an optional one-byte ticket count, and an optional
			// one-byte invitation count followed by that many strings. Each optional field is read
			// only while bytes remain.
			bt.position = iStartPos;   // 指定閱讀位元位置
			iNumDiamonds = bt.readUInt(2);
			iNumTargetTickets = bt.readUnsignedByte();

			// Initial
			iLockedTime = 0;
			// The optional fields are cleared first, so a shorter packet does not keep values from
			// an earlier message.
			iNumTickets = 0;
			iNumInvitations = 0;
			strArrayFriends = null;

			// 接下來資訊 皆非必要訊息
			if (bt.available > 0)
				iLockedTime = (int)bt.readUInt(3);

			if (bt.available > 0)
				iNumTickets = bt.readUnsignedByte();

			if (bt.available > 0)
			{
				iNumInvitations = bt.readUnsignedByte();
				// iNumInvitations is a byte, so at most 255 friend IDs are read. A count of 0
				// gives an empty array, not null.
				strArrayFriends = new string[iNumInvitations];

				for (int iIndex = 0; iIndex < iNumInvitations; ++iIndex)
				{
					strArrayFriends[iIndex] = bt.readStringByLength();
				}
			}

			// The block itself carries no level, so the caller must parse iLevelIndex before this
			// runs.
			MapInfoMgr._Instance.UpdateDiamondsAndTicketsForMission((int)iLevelIndex, (int)iNumDiamonds, iNumTargetTickets, iNumTickets, strArrayFriends);
		}

		/// <summary>
		/// 將星星總數按十進位逐位拆成6個byte (最低位在前)
		/// </summary>
		/// <param name="allStars"></param>
		/// <returns></returns>
		private static byte[] StarsConvertToArray(int allStars)
		{
			byte[] Ret = new byte[6];
			// Example: 352 gives {2,5,3,0,0,0}. Zero or negative input returns six zeros, and
			// digits past the sixth are dropped, so 1234567 gives {7,6,5,4,3,2}.
			if (allStars > 0)
			{
				int iIndex = 0;
				int iQuotient;
				for (int iRemain = allStars; iRemain > 0 && iIndex < 6; iRemain = iQuotient)
				{
					iQuotient = iRemain / 10;
					Ret[iIndex++] = (byte)(iRemain - (iQuotient * 10));
				}
			}
			return Ret;
		}
	}
}
