/*
 * Keeps the client's four friend lists (friends, suggestions, invitations sent and invitations
 * received) as dictionaries keyed by player ID, and updates them from server packets.
 * RevFriendInfo reads the command byte of each packet. Depending on the command, it parses a batch
 * of records with revAddFriendInfo, moves one ID between lists with ChangeFriendStatus, edits a
 * stored friend in place, or removes an ID. Every record goes through revFriendInfo, which routes
 * it by _eType to an Add method. Each Add drops the local player and keeps the ID out of the other
 * lists, so an Add never leaves an ID in two lists. Each change calls revInfoRefreshUI to redraw
 * the matching lobby views, and the static accessors reach the one instance through
 * CGameMgr._instacne.
 */
using System.Collections.Generic;
using Friend;
using UnityEngine;
using Lobby;


public class CFriendsMgr
{
	/// <summary>
	/// Record from the latest player-detail request. AddAskPlayerInfo sets it and the dialog load
	/// callback ExecuteBeforeDefaultEndleLoad reads it.
	/// </summary>
	private CFriendInfo m_CurrentFriendInfo;

    #region " const & property "
    /// <summary>
    /// The static getters return these same dictionary objects, so callers such as changeFriendInfo
    /// and setFriendGiftStatus edit the stored entries in place.
    /// </summary>
    public Dictionary<string, CFriendInfo> m_dictFriendsList = new Dictionary<string, CFriendInfo>();
    /// <summary>
    /// AddSuggestionList admits an ID here only while that ID is in none of the other three lists.
    /// </summary>
    public Dictionary<string, CFriendInfo> m_dictSuggestionList = new Dictionary<string, CFriendInfo>();
    public Dictionary<string, CFriendInfo> m_dictInvitedList = new Dictionary<string, CFriendInfo>();
    public Dictionary<string, CFriendInfo> m_dictBeInvitedList = new Dictionary<string, CFriendInfo>();
    #endregion

    #region " private function "
    
	// 建議好友清單封包 Type = 10
    void AddSuggestionList( CFriendInfo friendInfo)
    {
		//是否自己
		if( isExistSelf( friendInfo))
			return;
			
        //確認是否已有此ID加入建議好友名單
        if (m_dictSuggestionList.ContainsKey(friendInfo._sID)) 
			return;

        //確認是否已有此ID在好友名單中
        if (m_dictFriendsList.ContainsKey(friendInfo._sID))
			return;

        //確認是否已有此ID在已發送邀請名單中
        if (m_dictInvitedList.ContainsKey(friendInfo._sID))
			return;

        //確認是否已有此ID在已被邀請名單中
        if (m_dictBeInvitedList.ContainsKey(friendInfo._sID))
            return;

        // Reached only when the ID is not the local player and is absent from all four lists, so
        // Add cannot meet a duplicate key. Unlike the other Add methods, a suggestion never
        // displaces an ID already held elsewhere, and every rejected case returns before the
        // refresh below.
        m_dictSuggestionList.Add(friendInfo._sID, friendInfo);

        revInfoRefreshUI(E_FRIEND_INFO_TYPE.TYPE_SUGGUEST_FRIEND);
    }

    // 好友清單封包 Type = 11
    void AddFriendList( CFriendInfo friendInfo)
    {
		//是否自己
		if( isExistSelf( friendInfo))
			return;
        //如果已被發送邀請名單 、被邀請名單 、建議好友名單裡有此ID則先清除掉
        RemoveExistList( friendInfo._sID, true);
        
        // RemoveExistList has just cleared the ID from the other three lists, and isExistSelf
        // returned early if it was already a friend, so this Add cannot meet a duplicate key and
        // the ID ends up only here.
        m_dictFriendsList.Add(friendInfo._sID, friendInfo);
        
        revInfoRefreshUI(E_FRIEND_INFO_TYPE.TYPE_FRIEND);
    }

    // 送出邀請好友清單封包 Type = 12
    void AddInvitedList(CFriendInfo friendInfo)
    {
		//是否自己
		if(isExistSelf( friendInfo))
			return;
		
        //如果已被建議好友名單裡有此ID則先清除掉
        RemoveExistList(friendInfo._sID, true);

        // The removal above reaches every other list, including the friend list, so an ID that
        // arrives as a sent invitation is dropped from the friends and reported to
        // COtherPlayerData.CheckRemoveID.
        m_dictInvitedList.Add(friendInfo._sID, friendInfo);
        
        revInfoRefreshUI(E_FRIEND_INFO_TYPE.TYPE_INVITED);
    }

    //被邀請好友清單封包 Type = 13
    void AddBeInvitedList(CFriendInfo friendInfo)
    {
		//是否自己
		if( isExistSelf( friendInfo))
			return;
			
        //如果已被建議好友名單裡有此ID則先清除掉
        RemoveExistList(friendInfo._sID, true);
        
          m_dictBeInvitedList.Add(friendInfo._sID, friendInfo);
		// Raises the friend-request tip on the lobby toolbar for each received invitation that is
		// stored; self records and duplicates returned earlier and raise nothing.
		CLobbyToolbarPingingTipMgr.setToolBarUpTip( CLobbyToolbarPingingTipMgr.E_LOBBY_PINYING.FRIEND_REUEST, true);  
        revInfoRefreshUI(E_FRIEND_INFO_TYPE.TYPE_BE_INVITED);
    }

    void AddAskPlayerInfo(CFriendInfo friendInfo)
    {
        // Refreshes the stored entry if the ID is in any list; the dialog shows the incoming
        // object itself either way.
        updateFriendInfo(friendInfo);
        // Assigned before the dialog opens because ExecuteBeforeDefaultEndleLoad reads this field,
        // so the callback shows whichever record was stored last.
        m_CurrentFriendInfo = friendInfo;
        
        DlgInfo dlgInfo = DialogViewSetUp.openOtherPlayerInfo(ExecuteBeforeDefaultEndleLoad);
    }

    void ExecuteBeforeDefaultEndleLoad(GameObject _gameObject)
    {
        // Fills the other-player view from the record saved by AddAskPlayerInfo.
        COtherPlayerData.initPlayerInfo(m_CurrentFriendInfo);
    }
    
    /// <summary>
    /// is self player info
    /// </summary>
    bool isExistSelf( Friend.CFriendInfo friendInfo)
    {
        bool isExist = false;

       	// For the local player the caller's record is rewritten to TYPE_PLAYER_SELF, which matches
       	// no case below, and the result is already true.
       	if( CGameMgr._instacne._playerMgr._sID == friendInfo._sID)
       	{
       		friendInfo._eType = Friend.E_FRIEND_INFO_TYPE.TYPE_PLAYER_SELF;
			isExist = true;
       	}
        
        // Apart from the self check, returns true only when the ID already sits in the list its
        // own _eType names. For example, a TYPE_FRIEND record whose ID is already a friend. Other
        // types, such as TYPE_ASK_PLAYER_INFO, add nothing here.
        switch (friendInfo._eType)
        {
            case Friend.E_FRIEND_INFO_TYPE.TYPE_SUGGUEST_FRIEND:
                if (m_dictSuggestionList.ContainsKey(friendInfo._sID))
                {
                    isExist = true;
                }
                break;

            case Friend.E_FRIEND_INFO_TYPE.TYPE_FRIEND:
                if (m_dictFriendsList.ContainsKey(friendInfo._sID))
                {
                    isExist = true;
                }
                break;
            case Friend.E_FRIEND_INFO_TYPE.TYPE_INVITED:
                if (m_dictInvitedList.ContainsKey(friendInfo._sID))
                {
                    isExist = true;
                }
                break;
            case Friend.E_FRIEND_INFO_TYPE.TYPE_BE_INVITED:
                if (m_dictBeInvitedList.ContainsKey(friendInfo._sID))
                {
                    isExist = true;
                }
                break;
        }

        if (isExist) 
			return true;
		return false;
    }

    /// <summary>
    /// 刪除已存在過的玩家ID,防止發生重複
    /// </summary>
    void RemoveExistList(string sID , bool bActive = true)
    {
        // Each list is checked on its own, so an ID present in several lists is removed from all
        // of them and each removal triggers its own UI refresh.
        if (m_dictSuggestionList.ContainsKey(sID))
        {
            bool suc = m_dictSuggestionList.Remove(sID);
            revInfoRefreshUI(E_FRIEND_INFO_TYPE.TYPE_SUGGUEST_FRIEND);
        }
        if (m_dictFriendsList.ContainsKey(sID))
        {
            bool suc = m_dictFriendsList.Remove(sID);
            revInfoRefreshUI(E_FRIEND_INFO_TYPE.TYPE_FRIEND);
			// bActive is used only here, when the ID was a friend: delFriendInfo passes true and
			// BeDelFriendInfo passes false.
			COtherPlayerData.CheckRemoveID( sID, bActive);
			
        }
        if (m_dictInvitedList.ContainsKey(sID))
        {
            m_dictInvitedList.Remove(sID);
            revInfoRefreshUI(E_FRIEND_INFO_TYPE.TYPE_INVITED);
        }
        if (m_dictBeInvitedList.ContainsKey(sID))
        {
             bool suc = m_dictBeInvitedList.Remove(sID);
            revInfoRefreshUI(E_FRIEND_INFO_TYPE.TYPE_BE_INVITED);
        }
    }

    void updateFriendInfo(CFriendInfo friendInfo)
    {
        // Updates only the first list that holds the ID, checked in the order friends,
        // suggestions, sent, received; an ID in none of them is not stored.
        if (m_dictFriendsList.ContainsKey(friendInfo._sID))
        {
            m_dictFriendsList[friendInfo._sID].setUpdata(friendInfo);
        }
        else if (m_dictSuggestionList.ContainsKey(friendInfo._sID))
        {
            m_dictSuggestionList[friendInfo._sID].setUpdata(friendInfo);
        }
        else if (m_dictInvitedList.ContainsKey(friendInfo._sID))
        {
            m_dictInvitedList[friendInfo._sID].setUpdata(friendInfo);
        }
        else if (m_dictBeInvitedList.ContainsKey(friendInfo._sID))
        {
            m_dictBeInvitedList[friendInfo._sID].setUpdata(friendInfo);
        }
    }

    //Type = 1 , Type = 2
    void ChangeFriendStatus(string sPlayerSID, E_FRIEND_INFO_TYPE eType)
    {
        switch (eType)
        {
            //處理同意邀請
            case E_FRIEND_INFO_TYPE.TYPE_FRIEND:

                //除了存在邀請列表中需要處理外，但我有發出邀請，但對方未處理的，此時又發出了邀請
                //或是對方有發邀請給我，我尚未處理又發出邀請
                //兩者服務器都會強制同意，並幫雙方加入對方到好友名單
                //此時手機要先行處理對方先發出邀請的部分
                if (m_dictInvitedList.ContainsKey(sPlayerSID))
                {
                    // The new CFriendInfo built from the stored entry is retagged, leaving the
                    // stored entry's _eType unchanged. revFriendInfo then routes it to
                    // AddFriendList, which removes the old entry and stores this one.
                    CFriendInfo friendInfo = new CFriendInfo(m_dictInvitedList[sPlayerSID]);
                    friendInfo._eType = E_FRIEND_INFO_TYPE.TYPE_FRIEND;
                    revFriendInfo(friendInfo);
                }
                else if (m_dictBeInvitedList.ContainsKey(sPlayerSID))
                {
                    CFriendInfo friendInfo = new CFriendInfo(m_dictBeInvitedList[sPlayerSID]);
                    friendInfo._eType = E_FRIEND_INFO_TYPE.TYPE_FRIEND;
                    revFriendInfo(friendInfo);
                }
                // An ID in neither invitation list is left unchanged by this reply.
                break;

            //處理邀請
            case E_FRIEND_INFO_TYPE.TYPE_INVITED:

                //收到發出邀請的封包後，把此封包中的ID位於建議好友名單的對象，轉入我邀請的列表
                if (m_dictSuggestionList.ContainsKey(sPlayerSID))
                {
                    // Same pattern: a retagged copy of the suggestion goes through AddInvitedList,
                    // which removes the suggestion and stores the copy; an ID that is not a
                    // suggestion is ignored.
                    CFriendInfo friendInfo = new CFriendInfo(m_dictSuggestionList[sPlayerSID]);
                    friendInfo._eType = E_FRIEND_INFO_TYPE.TYPE_INVITED;
                    revFriendInfo(friendInfo);
                }
                break;
        }
    }

    //收到好友的資訊就跑這進來存
    void revFriendInfo(CFriendInfo friendInfo)
    {
        // Records of any other type, such as TYPE_PLAYER_SELF, fall through without being stored.
        switch (friendInfo._eType)
        {
            case E_FRIEND_INFO_TYPE.TYPE_SUGGUEST_FRIEND:
                AddSuggestionList(friendInfo);
                break;

            case E_FRIEND_INFO_TYPE.TYPE_FRIEND:
                AddFriendList(friendInfo);
                break;

            case E_FRIEND_INFO_TYPE.TYPE_INVITED:
                AddInvitedList(friendInfo);
                break;

            case E_FRIEND_INFO_TYPE.TYPE_BE_INVITED:
                AddBeInvitedList(friendInfo);
                break;

            case E_FRIEND_INFO_TYPE.TYPE_ASK_PLAYER_INFO:
                AddAskPlayerInfo(friendInfo);
                break;
        }
    }

    /// <summary>
    /// Removes the ID from every list; bActive true reaches COtherPlayerData.CheckRemoveID when the
    /// ID was a friend.
    /// </summary>
    public void delFriendInfo(string sSID)
    {
        RemoveExistList(sSID, true);
    }
    /// <summary>
    /// Same removal as delFriendInfo but with bActive false; RevFriendInfo uses it for the
    /// Friend_Reply_FriendDeleteClient reply.
    /// </summary>
    public void BeDelFriendInfo(string sSID)
    {
        RemoveExistList(sSID, false);
    }

    public void revAddFriendInfo(ByteArray bt, Friend.E_FRIEND_INFO_TYPE eType)
    {
        // The record count is one unsigned byte, so a batch holds 0 to 255 records. Each
        // CFriendInfo constructor consumes its own record from bt, in sequence.
        int byteInfoSize = bt.readUnsignedByte();

        bool bShowMsg = false;

        for (int i = 0; i < byteInfoSize; i++)
        {
            CFriendInfo info = new CFriendInfo(bt, eType);
            // Only a non-empty batch of received invitations sets the flag, so the notification
            // below is added once per batch, not per record. An empty batch adds none.
            if (eType == Friend.E_FRIEND_INFO_TYPE.TYPE_BE_INVITED)
                bShowMsg = true;

            revFriendInfo(info);
        }

        if (bShowMsg)
        {
            string smsg = CMessageLibrary.GetSystemMsg(1121);
            Lobby.NotificationLogger._instance.addData(new Lobby.NotificationLogger.Data(smsg));
        }
    }

    private void changeFriendInfo(ByteArray bt)
    {
        // Layout read here: ID string, count of edited fields, then for each edit a one-byte field
        // code followed by its value.
        string sID = bt.readStringByLength();
        int byteEdit = bt.readUnsignedByte();

        CFriendInfo info = null;

        // Only friends are edited; for any other ID the rest of the packet is left unread and
        // nothing refreshes.
        if (getFriendList().TryGetValue(sID, out info))
        {

            for (int i = 0; i < byteEdit; i++)
            {
                // The code decides how the value is read: 1 and 5 take one unsigned byte; 2, 3 and
                // 4 use readUInt(4); 6 and 16 use readUInt(2) narrowed to ushort; 7 and 8 use
                // readStringByLength.
                switch (bt.readUnsignedByte())
                {
                    case 1: info._byteOnlineStatus = bt.readUnsignedByte(); break;
                    case 2: info.m_strBase.m_iDiamond = bt.readUInt(4); break;
                    case 3: info.m_strBase.m_iMoney = bt.readUInt(4); break;
                    case 4: info._iLevel = bt.readUInt(4); break;
                    case 5: info._byteGameMachine = bt.readUnsignedByte(); break;
                    case 6: info.m_strBase.m_ushortLV = (ushort)bt.readUInt(2); break;
                    case 7: info._sCountry = bt.readStringByLength(); break;
                    case 8: info._sNickName = bt.readStringByLength(); break;
                    case 16: info._ushortBigHead = (ushort)bt.readUInt(2); break;
                }
            }
            // The views refresh once after all edits, not once per field.
            COtherPlayerData.refresh();
            CLobbyFriendsMgrFriends.refreshData();
        }
    }

    #endregion

    #region " process method "
    public bool RevFriendInfo(ref byte[] data)
    {
        string sGetID = string.Empty;
        ByteArray bt = new ByteArray(data);
        // Default read position for cases that set none of their own; several cases move it to 3
        // or to a named GameCmd position before reading.
        bt.position = 2;
        // Switches on the command byte at CMS_ProtoType; commands without a case, and the empty
        // cases below, leave every list untouched.
        switch (data[(int)GameCmd.Position.CMS_ProtoType])
        {
            //詢問加入好友
            case (byte)GameCmd.CMD_InformationInquiry_SC.Friend_Reply_ClientAskPlayerToAdd:
                bt.position = 3;
                // The loading indicator is cancelled before the reply byte is checked, so it also
                // closes on failure.
                UILoading.Cancel();
                // Reply 0 shows the error read from the packet. Replies 1 and 2 both carry the
                // player ID and gift flag and are handled alike, except that only 1 shows message
                // 1109.
                if (data[(int)GameCmd.Position.CMS_Reply] == 0)
                {
                    MainService.ShowErrorMsg(bt, (int)GameCmd.Position.CMS_LoadingErrorCode + 1);
                }
                else if (data[(int)GameCmd.Position.CMS_Reply] == 1 || data[(int)GameCmd.Position.CMS_Reply] == 2)
                {
                    //成功
                    if (data[(int)GameCmd.Position.CMS_Reply] == 1)
                    {
                        UIMsgBox.Show(CMessageLibrary.GetSystemMsg(1109), string.Empty, null, null, UIMsgBox.EMsgBoxType.MsgBoxType_Ok, UIMsgBox.EButtonSprite.OK, UIMsgBox.EButtonSprite.CANCEL);
                    }
                    else if (data[(int)GameCmd.Position.CMS_Reply] == 2)
                    {
                        //這個錯誤再封包內的錯誤代碼為3105:尚未通過審核，無法搜尋
                    }
                    sGetID = bt.readStringByLength();
                    bool bSendGift = bt.readBool();
                    // Must run before setFriendGiftStatus, which only touches IDs already in the
                    // friend list; otherwise a player just moved out of an invitation list would
                    // lose the gift flag.
                    ChangeFriendStatus(sGetID, E_FRIEND_INFO_TYPE.TYPE_FRIEND);
                    setFriendGiftStatus(sGetID, bSendGift);
                }
                break;

            //詢問加入好友後的邀請,但送出確由服務器回應
            case (byte)GameCmd.CMD_InformationInquiry_SC.Friend_Reply_ClientInviteToadd:
                bt.position = 3;
                UILoading.Cancel();
                if (data[(int)GameCmd.Position.CMS_Reply] == 0)
                {
                    string sError = MainService.ShowErrorMsg(bt, (int)GameCmd.Position.CMS_LoadingErrorCode + 1);
                }
                else if (data[(int)GameCmd.Position.CMS_Reply] == 1)
                {
                    sGetID = bt.readStringByLength();
                    // Moves the ID from suggestions to sent invitations; an ID that is not a
                    // suggestion is ignored.
                    ChangeFriendStatus(sGetID, E_FRIEND_INFO_TYPE.TYPE_INVITED);
                }
                break;
            //刪除好友
            case (byte)GameCmd.CMD_InformationInquiry_SC.Friend_Reply_ClientDeleteFriend:
                UILoading.Cancel();
                // Both delete replies read the ID at position 2, the default set above.
                sGetID = bt.readStringByLength();
                delFriendInfo(sGetID);
                break;
            case (byte)GameCmd.CMD_InformationInquiry_SC.Friend_Reply_FriendDeleteClient:
                UILoading.Cancel();
                sGetID = bt.readStringByLength();
                BeDelFriendInfo(sGetID);
                break;

            //server傳送禮物和回應禮物
            case (byte)GameCmd.CMD_InformationInquiry_SC.Friend_Reply_GiftMessage:

                break;

            //客戶端送出禮物的回應
            case (byte)GameCmd.CMD_InformationInquiry_SC.Friend_Reply_ClientSendGift:
                UILoading.Cancel();
                if (data[(int)GameCmd.Position.CMS_Reply] == 0)
                {
                    bt.position = 3;
                    string sError = MainService.ShowErrorMsg(bt, (int)GameCmd.Position.CMS_LoadingErrorCode + 1);
                }
                else if (data[(int)GameCmd.Position.CMS_Reply] >= 1)
                {
                    bt.position = 3;
                    string sGiftToID = bt.readStringByLength();
                    setFriendGiftStatus(sGiftToID, false);
                }
                break;


            case (byte)GameCmd.CMD_InformationInquiry_SC.Friend_Reply_ClientSendGiftDecide:

                break;

            case (byte)GameCmd.CMD_InformationInquiry_SC.Friend_Reply_ClientSearchFriend:

                break;

            //更新好友訊息
            case (byte)GameCmd.CMD_InformationInquiry_SC.Friend_Reply_FriendStatusChanged:
                bt.position = (int)GameCmd.Position.ExtendReply;
                changeFriendInfo(bt);
                break;

            //取得建議好友的回訊
            case (byte)GameCmd.CMD_InformationInquiry_SC.Friend_Reply_BasicFriendsList:
                // Set before parsing, so it is set even when the batch holds no records.
                CSociaSuggestionFriendMgr.m_bSendSuggestionList = true;
                bt.position = (int)GameCmd.Real.Real_Other;
                // The four list replies parse their batch from Real_Other, and every record is
                // routed by the type passed here.
                revAddFriendInfo(bt, E_FRIEND_INFO_TYPE.TYPE_SUGGUEST_FRIEND);
                break;

            //取得好友列表的回訊
            case (byte)GameCmd.CMD_InformationInquiry_SC.Friend_Reply_FriendsList:
                bt.position = (int)GameCmd.Real.Real_Other;
                revAddFriendInfo(bt, E_FRIEND_INFO_TYPE.TYPE_FRIEND);
                break;

            //取得已送出邀請好友列表的回訊
            case (byte)GameCmd.CMD_InformationInquiry_SC.Friend_Reply_SendInvitationList:
                bt.position = (int)GameCmd.Real.Real_Other;
                revAddFriendInfo(bt, E_FRIEND_INFO_TYPE.TYPE_INVITED);
                break;

            //取得已送出被好友列表的回訊
            case (byte)GameCmd.CMD_InformationInquiry_SC.Friend_Reply_BeInvitedList:
                bt.position = (int)GameCmd.Real.Real_Other;
                revAddFriendInfo(bt, E_FRIEND_INFO_TYPE.TYPE_BE_INVITED);
                break;

            //禮物退還送還的回訊
            case (byte)GameCmd.CMD_InformationInquiry_SC.Friend_Reply_GiftReMessage:

                break;

            //生日的回訊
            case (byte)GameCmd.CMD_InformationInquiry_SC.Friend_Reply_BirthdayMessage:

                break;

            //私人訊息
            case (byte)GameCmd.CMD_InformationInquiry_SC.Friend_Reply_GmMail:

                break;
            //索取玩家的詳細資料
            case (byte)GameCmd.CMD_InformationInquiry_SC.Friend_Reply_FriendDetailedInformation:
                bt.position = (int)GameCmd.Position.ExtendReply;
                // The detail reply uses the same batch path, so each record reaches
                // AddAskPlayerInfo and opens the player-info dialog.
                revAddFriendInfo(bt, E_FRIEND_INFO_TYPE.TYPE_ASK_PLAYER_INFO);
                break;

            //生歷史對戰
            case (byte)GameCmd.CMD_InformationInquiry_SC.Friend_Reply_InformationsOfMatchup:
                bt.position = (int)GameCmd.Position.ExtendReply;
                // The history field is passed by ref so revHistory writes straight into the player
                // manager's field; revHistoryAck runs only after that.
                CFriendInfo.revHistory(bt, ref CGameMgr._instacne._playerMgr.m_strProfileHistory);
                CLobbyPlayerInfoMgr.revHistoryAck();
                break;
        }
        // Returns true for every command and reply.
        return true;
    }

    private void setFriendGiftStatus(string sID, bool bSendGift)
    {
        // IDs outside the friend list are ignored, and the friend views refresh only when a flag
        // was set.
        if (getFriendList().ContainsKey(sID))
        {
            getFriendList()[sID]._bEnableSendGift = bSendGift;
            CLobbyFriendsMgrFriends.refreshData();
        }
    }

    /// <summary>
    /// 進來接收服務器回傳的好友訊息
    /// </summary>
    public static bool onRevFriendInfo(ref byte[] data)
    {
        // Forwards to the one CFriendsMgr held by CGameMgr, which creates it on first access.
        return CGameMgr._instacne._friendsMgr.RevFriendInfo(ref data);
    }
    #endregion

    #region " static method "
	/// <summary>
	/// Returns the manager's own dictionary, so changes to its entries change the manager's state.
	/// </summary>
	public static Dictionary<string,CFriendInfo> getFriendList()
	{
		return CGameMgr._instacne._friendsMgr.m_dictFriendsList;
	}
	
	public static Dictionary<string,CFriendInfo> getSuggestList()
	{
		return CGameMgr._instacne._friendsMgr.m_dictSuggestionList;
	}
	
	public static Dictionary<string,CFriendInfo> getInviteList()
	{
		return CGameMgr._instacne._friendsMgr.m_dictInvitedList;
	}
	
	public static Dictionary<string,CFriendInfo> getBeInviteList()
	{
		return CGameMgr._instacne._friendsMgr.m_dictBeInvitedList;
	}
	
	/// <summary>
	/// 設定所有好友的送禮功能為可送
	/// </summary>
	public static void setAllFriendGiftEnable()
	{
		// Covers only the friend list and refreshes no view.
		foreach( var rData in getFriendList())
		{
			rData.Value._bEnableSendGift = true;
		}
	}
	
    public static bool isIdCanAddFriend(string sID)
    {
		var eFriendStatus = getFriendStatus( sID );		
   		
   		// True for an ID in the suggestion list or in no list at all, which getFriendStatus
   		// reports as TYPE_ASK_PLAYER_INFO. Friends, both invitation states and the local player
   		// give false.
   		if( eFriendStatus == Friend.E_FRIEND_INFO_TYPE.TYPE_SUGGUEST_FRIEND ||
   			eFriendStatus == Friend.E_FRIEND_INFO_TYPE.TYPE_ASK_PLAYER_INFO)
   		{
   			return true;
   		}

       	return false;
    }
	
    /// <summary>
    /// 取得此對象在Data的狀態
    /// </summary>
    /// <param name="sID">ID.</param>
    public static Friend.E_FRIEND_INFO_TYPE getFriendStatus( string sID)
    {
    	//為好友
    	if( CGameMgr._instacne._friendsMgr.m_dictFriendsList.ContainsKey(sID))
    	{
    		return Friend.E_FRIEND_INFO_TYPE.TYPE_FRIEND;
    	}
    	//已送出邀請
    	else if( CGameMgr._instacne._friendsMgr.m_dictInvitedList.ContainsKey(sID))
    	{
    		return Friend.E_FRIEND_INFO_TYPE.TYPE_INVITED;
    	}
    	//已收到邀請
    	else if( CGameMgr._instacne._friendsMgr.m_dictBeInvitedList.ContainsKey(sID))
    	{
    		return Friend.E_FRIEND_INFO_TYPE.TYPE_BE_INVITED;
    	}
    	//為建議好友
    	else if( CGameMgr._instacne._friendsMgr.m_dictSuggestionList.ContainsKey(sID))
    	{
    		return Friend.E_FRIEND_INFO_TYPE.TYPE_SUGGUEST_FRIEND;
    	}
    	//是自己
    	else if( sID == CGameMgr._instacne._playerMgr._sID)
    	{
    		return Friend.E_FRIEND_INFO_TYPE.TYPE_PLAYER_SELF;
    	}
    	
    	// Lists are checked in the order friends, sent, received, suggestions, so an ID in several
    	// reports the first. The self check comes after the lists, and an unknown ID falls through
    	// to here.
    	return Friend.E_FRIEND_INFO_TYPE.TYPE_ASK_PLAYER_INFO;
    }
	
	
	public static bool getFriendOnline( string sID)
	{
        // Any ID outside the friend list gives false.
        if ( CGameMgr._instacne._friendsMgr.m_dictFriendsList.ContainsKey(sID))
        {
            if (CGameMgr._instacne._friendsMgr.m_dictFriendsList[sID]._bOnline)
                return true;
        }
        return false;
	}

    /// <summary>
    /// 把陌生人加入建議好友名單
    /// </summary>
    public static void invitStranger(CFriendInfo friendInfo)
    {
        // Rewrites the caller's object. AddSuggestionList then stores it only if the ID is not the
        // local player and is in none of the lists.
        friendInfo._eType = E_FRIEND_INFO_TYPE.TYPE_SUGGUEST_FRIEND;
        CGameMgr._instacne._friendsMgr.revFriendInfo(friendInfo);
    }
    
    public static void revInfoRefreshUI(E_FRIEND_INFO_TYPE eType)
    {
	// Each list refreshes its own views; sent and received invitations share the request view.
	switch (eType)
        {
            case E_FRIEND_INFO_TYPE.TYPE_FRIEND:
		CLobbyFriendsMgrFriends.refreshData();
		COtherPlayerData.refresh();
                break;
            case E_FRIEND_INFO_TYPE.TYPE_SUGGUEST_FRIEND:
                CSociaSuggestionFriendMgr.refreshData();
                break;
            case E_FRIEND_INFO_TYPE.TYPE_INVITED:
		CLobbyFriendMgrRequest.refreshData();
		COtherPlayerData.refresh();
                break;
            case E_FRIEND_INFO_TYPE.TYPE_BE_INVITED:
		CLobbyFriendMgrRequest.refreshData();
		COtherPlayerData.refresh();
                break;
        }

        // Runs on every call, including types with no case above, so one RemoveExistList followed
        // by an Add can refresh the world ranking several times.
        WorldRanking.CWorldRankMgr._instance.refreshUI_Data();

    }
    #endregion
}
