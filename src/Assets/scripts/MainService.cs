/*
 * Routes server packets, keyed by their first byte, to handlers in a 256-slot delegate table, and
 * queues those that cannot run yet. Each handler reads a sub-command from the second byte and
 * writes the decoded fields into game managers, mostly the shared player manager. receive calls
 * processPacket: opcodes 0 and 1 may run at any time, but every other opcode runs only while the
 * lobby is ready. A packet that is not handled while the lobby is not ready is queued, and
 * graphicThreadTick replays one queued packet per tick once the lobby is ready. Static helpers
 * read a message index from the remaining packet bytes and show it in a message box.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.InteropServices;
using System.Net.Sockets;
using System.Security.Cryptography;

/// <summary>
/// Subclass of the encoded loop client; the base class calls receive, distroiedACK, the reconnect
/// hooks and graphicThreadTick, and this class only overrides them.
/// </summary>
public class MainService : NatureEncodeClient.LoopClient
{
    /// <summary>
    /// 封包回應的結果碼(第二個 byte)
    /// </summary>
    public enum EResultCode
    {
        SUCCESS = 1,        // 成功
    }

    public bool connectionSucceed = false;

    public int cycleSteps = 0;

    public static bool checkLobby = true;


    ///用來保存玩家的暱稱 因為登入時會清空暱稱
    private string playerNickName = null;
    ///用來保存玩家的性別 因為登入時會清空
    private byte gender = 0;

    private bool isStartReconnect = false;
    private bool isEndReconnect = false;

    public byte[] reconnectPara = new byte[8];

    public DateTime sendAliveTime = DateTime.MinValue;
    /// <summary>
    /// A handler returns true when it consumed the packet; false lets receive queue the packet
    /// while the lobby is not ready. The array is passed by ref, so a handler may replace it.
    /// </summary>
    public delegate bool processPacketDelegate(ref byte[] data);
    /// <summary>
    /// Indexed directly by packet[0], so 256 slots cover every possible byte value; a null slot
    /// means the opcode is not handled and processPacket returns false.
    /// </summary>
    public processPacketDelegate[] packetProcessor = new processPacketDelegate[256];

    /// <summary>
    /// Value type, so each waitingPacket is copied into the list; the byte array inside it is
    /// shared, not copied.
    /// </summary>
    private struct waitingPacket
    {
        public byte[] data;     //没有完成的服务器数据包
        public DateTime recvTime;   //接收时间
    }
    /// <summary>
    /// First-in first-out queue: receive appends at the end and updateDelayPacket removes index 0.
    /// initPacketProcessor empties it.
    /// </summary>
    private List<waitingPacket> delayPackets = new List<waitingPacket>();

    /// <summary>
    /// Text of the last countdown message that was shown; empty means none is showing yet, and it
    /// goes back to empty when the countdown reaches zero.
    /// </summary>
    private string m_sServerCountdown = string.Empty;

    /// <summary>
    /// Holds the disconnect reason from the latest distroiedACK call.
    /// </summary>
    public string m_sConnectionErrorMsg = "";

    //取得本機的實體網卡位置，裝置ID用
    public static System.Net.NetworkInformation.PhysicalAddress GetMacAddress()
    {
        // Returns the address of the first interface that is both Ethernet and up, in the order
        // the system lists them; other interface types never match, and null comes back when
        // nothing qualifies.
        foreach (System.Net.NetworkInformation.NetworkInterface nic in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())
        {
            if (nic.NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.Ethernet
                && nic.OperationalStatus == System.Net.NetworkInformation.OperationalStatus.Up)
            {
                return nic.GetPhysicalAddress();
            }
        }

        return null;
    }

    /// <summary>
    /// Fills the handler table at construction, so packets that arrive once the connection starts
    /// find their handlers.
    /// </summary>
    public MainService(string a_account, string a_pwd, string a_moloLoginCode)
    {
        initPacketProcessor();
    }

    //log out game server
    public void logout(string a_reason)
    {
    }

    /// <summary>
    /// Reads a full player record with fixed field widths, in order, from offset 2. Each read moves
    /// the cursor, so changing one width shifts every later field. Strings are length-prefixed, and
    /// the 3-byte and 2-byte reads go into wider integer types.
    /// </summary>
    private void revPlayerInfo(ref byte[] data)
    {
        // 1 byte packet, 0 byte Uid, 1 byte UID initial, string                ichar game_id ichar screenname icher country uint  game_point
        // uint Money uint Vip ushort stage uint NextState ui1 stage_play_count_timeout ushort lottery ticket count ui3 star_degree ushort tropies
        ByteArray bt = new ByteArray(data);
        // Offset 2 skips the opcode byte and the sub-command byte.
        bt.position = 2;//封包#

        string _sid = bt.readStringByLength();
        string _sUName = bt.readStringByLength();
        string _sCountry = bt.readStringByLength();
        uint _gamePoint = bt.readUInt(4);
        uint _money = bt.readUInt(4);
        ushort _ushortGameStage = (ushort)bt.readUInt(2);
        uint _nextWheelSec = bt.readUInt(2);
        uint _iWheelPlayCount = bt.readUnsignedByte();
        ushort _iLotteryTicket = (ushort)bt.readUInt(2);
        uint _currentMapStar = bt.readUInt(3);
        ushort _ushortTrophies = (ushort)bt.readUInt(2);
        uint _noviceGuideLevel = bt.readUInt(2);
        byte _bytePinyingMark = bt.readUnsignedByte();
        ushort _ushortTotalStars = (ushort)bt.readUInt(2);
        byte _byteHeadType = bt.readUnsignedByte();
        byte _byteHeadFrame = bt.readUnsignedByte();

        // The ID is stored first because the next account and customer-ID calls read or depend on
        // _sID.
        CGameMgr._instacne._playerMgr._sID = _sid;

        // The account identity comes from the external login's user ID when that login path was
        // used; otherwise the server ID is used.
        if (Login.CLoginMainProcess._bFacebookLogin)
        {
            CGameMgr._instacne._playerMgr.setAccountInfo(CPlayerMgr.ETHIRTHPARTY.FacebookLogin, Login.FBLoginMgr.m_sUserID);
        }
        else
        {
            CGameMgr._instacne._playerMgr.setAccountInfo(CPlayerMgr.ETHIRTHPARTY.InstanceLogin, _sid);
        }

        CAppsFlyer.setCustomerUserID(CGameMgr._instacne._playerMgr._sID);

        CGameMgr._instacne._playerMgr._sNickName = _sUName;
        CGameMgr._instacne._playerMgr._sContry = _sCountry;
        CGameMgr._instacne._playerMgr._iGamePoint = _gamePoint;
        CGameMgr._instacne._playerMgr._iMoney = _money;
        CGameMgr._instacne._playerMgr._ushortGameStage = _ushortGameStage;
        CGameMgr._instacne._playerMgr._iNextWheelSec = _nextWheelSec;
        CGameMgr._instacne._playerMgr._iWheelPlayCount = (uint)_iWheelPlayCount;
        CGameMgr._instacne._playerMgr._iLotteryTicket = _iLotteryTicket;
        CGameMgr._instacne._playerMgr._iCurrentMapStar = _currentMapStar;
        CGameMgr._instacne._playerMgr._iNoviceGuideLevel = _noviceGuideLevel;
        CGameMgr._instacne._playerMgr._iCurrentTrophy = _ushortTrophies;
        CGameMgr._instacne._playerMgr._bytePinyingMark = _bytePinyingMark;
        CGameMgr._instacne._playerMgr._ushortTotalStars = _ushortTotalStars;
        CGameMgr._instacne._playerMgr._byteHeadType = _byteHeadType;
        CGameMgr._instacne._playerMgr._byteHeadFrame = _byteHeadFrame;

        CMissionMgr.Instance.initPageFlag();        //更改成功登入成功後 再初始化
        CMissionMgr.Instance.updateToolbarNotice(); //改成成功登入後做 避免在登入流程中 就顯示紅點

        XMain._bConnectToServer = true; //與 server 有連上才能斷線
    }

    /// <summary>
    /// Virtual so subclasses can register more opcodes. It only assigns the listed slots and does
    /// not null the others. The delay queue is emptied first so packets held from before a relogin
    /// are not replayed afterwards.
    /// </summary>
    public virtual void initPacketProcessor()
    {
        //清除延迟的数据包,以解决重新登录（或者断线重练）前的数据，接到重新登录后反而卡死的问题
        delayPackets.Clear();

        // Slots 0 and 1 are the only opcodes processPacket lets through before the lobby is ready,
        // so login replies are never held back.
        packetProcessor[0] = this.onGetInstancePlayerID;
        packetProcessor[1] = onLoginSuccess;
        packetProcessor[2] = onBankProcess;

        packetProcessor[10] = onPlayerLoginData;
        packetProcessor[11] = onRevStageData;
        packetProcessor[12] = onRevFriendsInfo;
        packetProcessor[13] = onRevGameStateList;
        packetProcessor[14] = onRevTrothy;

        packetProcessor[214] = onFestivalActivities;
        packetProcessor[251] = onRevBonus;
        packetProcessor[252] = onRevMail;
        packetProcessor[253] = onRevRank;
    }

    /// <summary>
    /// Forwards to the login process when one exists. For sub-command 101 the bind handler then
    /// runs as well, and its result replaces the earlier one.
    /// </summary>
    private bool onGetInstancePlayerID(ref byte[] data)
    {
        bool isValid = false;

        if (null != Login.CLoginMainProcess.m_logMainProcess)
            isValid = Login.CLoginMainProcess.m_logMainProcess.onGetInstancePlayerID(data);

        if (data[1] == 101)
        {
            isValid = Login.FBLoginMgr.onInstancePlayBindFB(data);
        }

        return isValid;
    }

    /// <summary>
    /// Returns false when no login process exists, so receive may queue the packet until the lobby
    /// is ready.
    /// </summary>
    private bool onLoginSuccess(ref byte[] data)
    {
        bool isValid = false;

        if (null != Login.CLoginMainProcess.m_logMainProcess)
            isValid = Login.CLoginMainProcess.m_logMainProcess.onLoginSuccess(data);

        return isValid;
    }

    private bool onBankProcess(ref byte[] data)
    {
        return IAP.CStorageCenter.getInstance.onBankProcess(data);
    }

    /// <summary>
    /// Sub-command 0 is a full player record, 1 a list of field updates, and 8 the result of a name
    /// change. It always returns true, so these packets are never queued.
    /// </summary>
    private bool onPlayerLoginData(ref byte[] data)
    {
        ByteArray bt = new ByteArray(data);

        bt.position = 1;	//第2個byte為封包命令層

        switch (bt.readUnsignedByte())
        {
            case 0:
                revPlayerInfo(ref data);
                // Runs after revPlayerInfo so the map receives the stage and star values that were
                // just stored.
                Lobby.LobbyMapController._Instance.SetCurrentMaxGameStage(CGameMgr._instacne._playerMgr._ushortGameStage, (int)CGameMgr._instacne._playerMgr._iCurrentMapStar);
                break;
            case 1:

                // Update list: a count byte, then for each entry a type byte followed by a payload
                // whose width depends on the type. Example: count 2, then type 2 with 4 bytes
                // (game points), then type 3 with 4 bytes (money). A type with no case reads no
                // payload, so every later entry would be read from the wrong offset; each new type
                // needs its own case that reads the right width.
                int updateInfoCount = bt.readUnsignedByte();

                byte _dataType;
                for (int i = 0; i < updateInfoCount; i++)
                {
                    _dataType = bt.readUnsignedByte();

                    switch (_dataType)	//資料類型
                    {
                        case 2:

                            uint gamepoint = bt.readUInt(4);
                            CGameMgr._instacne._playerMgr._iGamePoint = gamepoint;

                            break;
                        case 3:

                            uint money = bt.readUInt(4);
                            CGameMgr._instacne._playerMgr._iMoney = money;
                            break;
                        case 4:

                            uint vipLv = bt.readUInt(4);
                            CGameMgr._instacne._playerMgr._iVipLv = vipLv;
                            break;
                        case 6:

                            ushort currentGameStage = (ushort)bt.readUInt(2);
                            // Acts only when the stage actually changes. It builds a stage-done
                            // packet and places it in slot 2 of the level-pass buffer, after
                            // setting that buffer's length to 3.
                            if (CGameMgr._instacne._playerMgr._ushortGameStage != currentGameStage)
                            {
                                CGameMgr._instacne._playerMgr._ushortGameStage = currentGameStage;

                                // Only a stage value of exactly 12 sends the extra upgrade report.
                                if (currentGameStage == 12)
                                {
                                    CAppsFlyer.sendToUpgrade(currentGameStage);
                                }

                                byte[] data_ = Utility.CNetwork.clientPacketStageDone((int)currentGameStage);
                                LobbyMap.ProcessOfPassOneLevel._Instance.SetProcessLength(3);
                                LobbyMap.ProcessOfPassOneLevel._Instance.SetMsgPacketToBuffer(2, data_);
                            }


                            break;
                        case 7:

                            string contry = bt.readStringByLength();
                            CGameMgr._instacne._playerMgr._sContry = contry;

                            break;
                        case 8:

							// Receiving a nickname update ends the loading indicator before the
							// name is stored.
							UILoading.Cancel ();
                            string UserName = bt.readStringByLength();
                            CGameMgr._instacne._playerMgr._sNickName = UserName;

                            break;
                        case 9:

                            uint nextWheelSec = bt.readUInt(2);
                            CGameMgr._instacne._playerMgr._iNextWheelSec = nextWheelSec;

                            break;
                        case 10:

                            // Unlike the other count fields, this one is a single byte.
                            uint wheelPlayCount = bt.readUInt(1);
                            CGameMgr._instacne._playerMgr._iWheelPlayCount = wheelPlayCount;

                            break;
                        case 11:

                            ushort _iTicketCount = (ushort)bt.readUInt(2);
                            CGameMgr._instacne._playerMgr._iLotteryTicket = _iTicketCount;

                            break;
                        case 12:

                            byte waitReward = bt.readUnsignedByte();
                            CGameMgr._instacne._playerMgr._iWaitReward = waitReward;
                            break;
                        case 13:
                            uint _iEndSpeedUpSec = bt.readUInt(3);
                            CGameMgr._instacne._playerMgr._iEndSpeedUpSec = _iEndSpeedUpSec;
                            break;
                        case 15:

                            // The sign-in status is stored before the sign reward manager runs its
                            // check.
                            bool _login_signIn_status = bt.readBool();
                            CGameMgr._instacne._playerMgr._bLoginSigin = _login_signIn_status;
                            CSignRewardMgr._instance.checkSignLoginAndRevRewardData();
                            break;
                        case 16:
                            byte royalFrameType = bt.readUnsignedByte();
                            byte royalFrame = bt.readUnsignedByte();
                            CGameMgr._instacne._playerMgr._byteHeadType = royalFrameType;
                            CGameMgr._instacne._playerMgr._byteHeadFrame = royalFrame;
                            break;
                        case 17:
                            PiggyBank.PiggyBankIcon._instance.ReceiveSavePercent(bt.readUnsignedByte());
                            break;
                    }
                }

                break;
            case 8:

                UILoading.DelayCancel(0.5f);
                // A zero result byte means the rename failed. The message index starts at offset
                // 3, and the previous nickname is then restored.
                if (data[2] == 0)
                {
                    bt.position = 3;
                    string _reason = ShowErrorMsg(bt);
                    Lobby.CLobbyPlayerInfoMgr.setLastNickName();
                }

                break;

            default:
                break;
        }
        return true;
    }

    private bool onRevFriendsInfo(ref byte[] data)
    {
		return CFriendsMgr.onRevFriendInfo(ref data);        
    }

    /// <summary>
    /// Each sub-command in data[1] picks its own layout. Unknown sub-commands fall through, and the
    /// method always returns true.
    /// </summary>
    private bool onRevGameStateList(ref byte[] data)
    {
        switch (data[1])
        {
            case 0:
            {
                    ByteArray bt = new ByteArray(data);
                    bt.position = 2;

                    uint _iCountdownSec = bt.readUInt(4);

                    // Puts the remaining seconds into a system message template.
                    string cs002033 = CMessageLibrary.GetSystemMsg(2010, _iCountdownSec.ToString(), true);

                    // The first countdown opens a plain box; later ones also pass the previous
                    // text as the last argument.
                    if (string.IsNullOrEmpty(m_sServerCountdown))
                    {
                        UIMsgBox.Show(cs002033, string.Empty, null, null);
                    }
                    else
                    {
                        UIMsgBox.Show(cs002033, string.Empty, null, null, UIMsgBox.EMsgBoxType.MsgBoxType_Ok, UIMsgBox.EButtonSprite.OK, UIMsgBox.EButtonSprite.CANCEL, string.Empty, string.Empty, EPriority.NONE, EExcutedScene.All, true, false, m_sServerCountdown);
                    }

                    m_sServerCountdown = cs002033;

                    // At zero the stored text is cleared before quitting, so a later countdown
                    // would start as a first one again.
                    if (0 == _iCountdownSec)
                    {
                        m_sServerCountdown = string.Empty;
                        XMain.quit();
                    }
                }
                break;

            case 1:
                {
                    Debug.Log(Utility.CArrays.ToString(data));
                    break;
                }
            case 2:
                {
                    // The count is at byte 2, followed by that many 2-byte values starting at
                    // offset 3. With a count of 2, bytes 3 to 6 are read.
                    int WatchingCount = data[2];
                    List<int> LeaveList = new List<int>();

                    // The reader is a view that starts at index 3 of the packet, so its first read
                    // is the first 2-byte value.
                    ByteArray bt = new ByteArray(new ByteArray(data), /*third index*/3, data.Length - 3);
                    for (int i = 0; i < WatchingCount; i++)
                    {
                        LeaveList.Add(bt.readInt(2));
                    }

                    for (int i = 0; i < LeaveList.Count; i++)
                    {
                        Lobby.Lobby.m_lobby.setShowGameUnit(true, LeaveList[i]);
                    }

                    break;
                }
            case 3:
                {
                    // The mode ID comes from bytes 2 and 3 and is hidden in the lobby, while case
                    // 2 shows the listed IDs again.
                    int _iMode = ASFunctions.BytesToInt(data[2], data[3]);
                    Lobby.Lobby.m_lobby.setShowGameUnit(false, _iMode);

                    break;
                }
            case 4:
                {
                    // Turns off auto-login and stores the termination message. distroiedACK keeps
                    // this message instead of its default when it is non-empty.
                    CGameMgr._instacne._sysSettingMgr.setLoginStatus(CSysSettingsMgr.EAutoLogin.NOT);

                    ByteArray bt = new ByteArray(data);
                    bt.position = 2;

                    uint iMsgIndex = bt.readUInt(3);

                    XMain._sTerminatedAckMsg = CMessageLibrary.GetSystemMsg((int)iMsgIndex);
                    break;
                }
            case 5:
                {
                    CGameMgr._instacne._playerMgr.SetDailyNotice();
                    break;
                }

            case 100:
                {
                    // The length comes from bytes 3 and 4, and one byte per ID is copied starting
                    // at offset 5. The packet must hold at least 5 plus length bytes, or the copy
                    // throws.
                    int _byteLength = ASFunctions.BytesToInt(data[3], data[4]);
                    int[] _ids = new int[_byteLength];

                    for (int i = 0; i < _byteLength; i++)
                    {
                        _ids[i] = data[i + 5];
                    }
                    break;
                }
        }

        return true;
    }

    /// <summary>
    /// The reader starts after the opcode and sub-command. The availability checks guard the reads:
    /// case 0 needs at least 7 bytes and case 1 at least 3.
    /// </summary>
    private bool onRevTrothy(ref byte[] data)
    {
        ByteArray bt = new ByteArray(data);

        bt.position = 2;//data[1]=subType data[0]=cmd 0x0e

        switch (data[1])
        {
            case 0://unlock = 1:已解鎖可領 2:已領取 0:未領取
                if (bt.available >= 7)
                {
                    Lobby.CLobbyPlayerInfoAchievementMgr.ReceiveInquiryData(bt);
                }
                break;
            case 1:
                if (bt.available >= 3)
                {
                    uint _achId = bt.readUInt(2);

                    // The trophy count is raised by one here on the client, not read from the
                    // packet.
                    CGameMgr._instacne._playerMgr._iCurrentTrophy++;
                    CMissionMgr.Instance.updateNotice(CMissionMgr.EMissionPage.ACHIEVEMENT, true);
                    CMissionMgr.Instance.updateToolbarNotice();

                    Lobby.CLobbyPlayerInfoAchievementMgr.ReviceCompleteAchievement(_achId);
                }
                break;
            case 2:
                // Result byte 0 means an error with the index at offset 3. Any other value needs
                // more than 3 remaining bytes before the reward data is read.
                UILoading.Cancel();
                // get reward

                if (data[2] == 0)
                {
                    //返回錯誤訊息
                    bt.position = 3;
                    ShowErrorMsg(bt);
                }
                else if (bt.available > 3)
                {
                    UILoading.ShowSimple(0f);
                    Lobby.CLobbyPlayerInfoAchievementMgr.ReceiveGetRewardData(bt);
                }
                break;
            case 3:
                break;
            case 4:
                break;
            case 10:
                CMissionMgr.Instance.setDailyMissionInit(bt);
                break;
            case 11:
                CMissionMgr.Instance.updateDailyMissionFlag(bt);
                break;
            case 12:

                UILoading.Cancel();
                // Only a result byte of exactly 1 counts as success; every other value goes to the
                // error message.
                bool _dailyReward = data[2] == 1;
                if (_dailyReward)
                {
                    CMissionMgr.Instance.setDailyMissionGetReward(bt);
                }
                else
                {
                    //返回錯誤訊息
                    bt.position = 3;
                    string error = ShowErrorMsg(bt);
                }
                break;
            default:
                break;
        }
        return true;
    }

    /// <summary>
    /// Cases 1 and 2 do nothing until the course is finished. Because the method still returns
    /// true, those packets are dropped, not queued.
    /// </summary>
    private bool onFestivalActivities(ref byte[] data)
    {
        ByteArray bt = new ByteArray(data);
        bt.position = 2;

        bool _doesFinishCource = DialogMgr.DoesFinishCourse();

        switch (data[1])
        {
            case 1:
                if (_doesFinishCource)
                {
                    CFestivalActivitesDataMgr._instance.revActivitesDataAndOpenBanner(bt);
                }
                break;

            case 2:
                if (_doesFinishCource)
                {
                    // Moves past the result byte in data[2]; a zero result shows nothing.
                    bt.position = 3;
                    UILoading.Cancel();
                    bool _reward = data[2] != 0;

                    if (_reward)
                    {
                        CFestivalActivitesDataMgr._instance.revGetPrizeData(bt);
                    }
                }
                break;

            case 20:
                Lobby.CCouponMgr._instance.revCouponData214_20(bt);
                break;
            case 21:
                Lobby.CCouponMgr._instance.revCouponData214_21(bt);
                Lobby.CCouponView.clickCoupon();
                break;
            case 22:
                Lobby.CCouponMgr._instance.revCouponData214_22(bt);
                break;
            case 23:
                Lobby.CCouponMgr._instance.revCouponBuyFalse214_23(bt);
                break;

            case 30:
                Lobby.FreeSpin.CLobbyFreeSpinMgr._instaince.revFreeSpinData214_30(bt);
                break;
            case 31:
                Lobby.FreeSpin.CLobbyFreeSpinMgr._instaince.revFreeSpinData214_31(bt);
                break;
            case 32:
                Lobby.FreeSpin.CLobbyFreeSpinMgr._instaince.revFreeSpinData214_32(bt);
                break;

            case 33:
                Lobby.FreeSpin.CLobbyFreeSpinMgr._instaince.revEnterFreeSpin214_33(bt);
                break;

            case 11:
                Lobby.GameExperience.GameExperienceMgr._instaince.revGameExperienceData214_11(bt);
                break;
            case 12:
                Lobby.GameExperience.GameExperienceMgr._instaince.revGameExperienceData214_12(bt);
                break;

        }
        return true;
    }

    /// <summary>
    /// The reader starts at position 0, and each case sets the position it needs. Cases 10 and 21
    /// pass it on unmoved, so those callees also see the opcode and sub-command bytes.
    /// </summary>
    private bool onRevBonus(ref byte[] data)
    {
        ByteArray bt = new ByteArray(data);

        switch (data[1])
        {
            case 1:
                {
                    // Only result values 0 and 1 are handled; any other value does nothing.
                    if (data[2] == 0)
                    {
                        UILoading.Cancel();
                        bt.position = 3;
                        ShowErrorMsg(bt);
                    }
                    else if (data[2] == 1)
                    {
                        bt.position = 3;
                        Lobby.CWheelGameMgr.Instance.initWheelData(bt);

                        Lobby.CWheelGameMgr.Instance.openWheel();
                    }
                    break;
                }

            case 2:    //Ticket values up
                {
                    Lobby.CLotto.SnedToLotto(data);
                    break;
                }

            case 3:    // Increase the life to be 10
                {
                    UILoading.Cancel();
                    if (data[2] == 1)
                    {
                        // On success the wheel play count is reset to zero and the lotto reward
                        // effect plays.
                        CGameMgr._instacne._playerMgr._iWheelPlayCount = 0;
                        Lobby.CLobbyGameToolbar.showLottoRewardEffect();
                    }

                    break;
                }

            case 10:
                {
                    Lobby.CWheelSpeedUpMgr.revSpeedUpInfo(bt);

                    break;
                }
            case 11:
                {
                    if (data[2] == 0)
                    {
                        bt.position = 3;
                        ShowErrorMsg(bt);
                    }
                    break;
                }
            case 12:
                {
                    // Error path: the message box callback refreshes the message queue through
                    // onRevMessage.
                    if (data[2] == 0)
                    {
                        bt.position = 3;
                        ShowErrorMsg(bt, 3, onRevMessage);
                    }

                    else if (data[2] > 0)
                    {
                        //小於今日次數 登入時 curGetTimes = 0
                        bt.position = 2;
                        int showType = bt.readUnsignedByte();//圖顯位置
                        List<UIRewardBox.SRewardItem> sRewardItemList = CUIRewardBox.unPackItemData(bt);
                        uint _amount = bt.readUInt(3);

                        string title_mag = bt.readStringByLength();

                        int _iAmount = bt.readInt(1);
                        CGameMgr._instacne._playerMgr._iWaitReward = _iAmount;

                        // Types 1 and 3 open the same reward box. Type 2 hands the whole packet to
                        // slot 1 of the level-pass buffer, the same buffer whose slot 2 is filled
                        // by stage changes.
                        if (showType == 1)
                        {
                            CUIRewardBox.showRewardBox(onRevMessage, UIRewardBox.ETitleType.NORMAL, sRewardItemList, null, EExcutedScene.LOBBYMAP);
                        }
                        else if (showType == 2)
                        {
                            LobbyMap.ProcessOfPassOneLevel._Instance.SetMsgPacketToBuffer(1, data);
                        }
                        else if (showType == 3)
                        {
                            CUIRewardBox.showRewardBox(onRevMessage, UIRewardBox.ETitleType.NORMAL, sRewardItemList, null, EExcutedScene.LOBBYMAP);
                        }
                    }
                }

                break;
            case 13:     //banner點了以後
                {
                    // Like the festival packets, banner data is dropped until the course is
                    // finished.
                    if (DialogMgr.DoesFinishCourse())
                    {
                        Lobby.Banner._instance.receive(bt);
                    }
                    break;
                }
            case 15:
                {
                    // Moves the cursor past the opcode and sub-command before the sign reward data
                    // is read.
                    bt.position = 2;
                    CSignRewardMgr._instance.revSignReward(bt);
                    break;
                }
            case 21:
                {
                    Lobby.CWheelGameMgr.Instance.setDiamondSpinData(bt);
                    break;
                }
        }
        return true;
    }

    private bool onRevStageData(ref byte[] data)
    {
        return LobbyMap.RevLobbyMapData.onRevLobbyMapData(ref data);
    }

    /// <summary>
    /// The reader starts at position 2. Cases 3 to 5 act only when the result byte is 1; other
    /// values do nothing.
    /// </summary>
    private bool onRevMail(ref byte[] data)
    {
        ByteArray bt = new ByteArray(data);
        bt.position = 2;

        Mail.CMailMgr _mailMgr = Mail.CMailMgr._instance;

        switch (data[1])
        {
            case 0: // 收信
                _mailMgr.ReceiveMailCount(bt);
                break;
            case 1: // 拿取附件
                _mailMgr.ReceiveRewardData(bt);
                break;
            case 2: // 請求詳細信件
                _mailMgr.ReceiveRequestData(bt);
                break;
            case 3:// 刪除單一信件
                if (data[2] == 1)
                {
                    Mail.CMailMgr._instance.OnGetReply();
                }
                break;
            case 4://刪除多個信件
                if (data[2] == 1)
                {
                    Mail.CMailMgr._instance.OnGetReply();
                }
                break;
            case 5://一鍵收信
                if (data[2] == 1)
                {
                    Mail.CMailMgr._instance.OnGetReply();
                }
                break;

            case 11:// 寄信
                _mailMgr.ReceivePostData(bt);
                break;
            case 12:
                _mailMgr.ReceiveRequestData(bt);
                break;
        }
        return true;
    }

    /// <summary>
    /// Sub-command 2 adds a toolbar notice, 11 goes to friend ranks, 99 to the JP manager, and 100
    /// or above to world ranking as the raw array. Any other value is ignored.
    /// </summary>
    private bool onRevRank(ref byte[] data)
    {
        ByteArray bt = new ByteArray(data);

        if (data[1] == 2)
        {
            bt.position = 2;
            // A 3-byte message index, a nickname, and then a string that fills the message
            // template.
            int _icGameCountry = (int)bt.readUInt(3);
            string _scNickName = bt.readStringByLength();
            string _scPasswd = bt.readStringByLength();

            Lobby.NotificationLogger.Data.EType _eType = Lobby.NotificationLogger.Data.EType.AVATAR;
            string _sMessage = CMessageLibrary.GetSystemMsg(_icGameCountry, _scPasswd, true);
            Lobby.CToolBarNoticeData._instacne.addNotiveData(_sMessage, _scNickName, _eType);
        }
        else if (data[1] == 11)
        {
            bool _ = LobbyMap.FriendRanksDataMgr._Instance.onRevRank(ref data);
        }
        else if (data[1] == 99)
        {
            JPMgr._instance.ReceiveData(bt);
        }
        else if (data[1] >= 100)
        {
            WorldRanking.CWorldRankMgr._instance.ReceiveData(data);
        }
        return true;
    }

    /// <summary>
    /// After this call every opcode misses in processPacket, so packets are queued while the lobby
    /// is not ready and dropped once it is ready, until handlers are registered again.
    /// </summary>
    public void clearPacketProcessor()
    {
        for (int i = 0; i < packetProcessor.Length; i++)
            packetProcessor[i] = null;
    }

    /// <summary>
    /// Replaces any handler already in the slot. Indices from 256 up are refused with false.
    /// </summary>
    public bool addPacketProcessor(int index, processPacketDelegate func)
    {
        if (index >= packetProcessor.Length)
            return false;
        packetProcessor[index] = func;
        return true;
    }

    /// <summary>
    /// Returns false both for an out-of-range index and for a slot that is already empty.
    /// </summary>
    public bool delPacketProcessor(int index)
    {
        if (index >= packetProcessor.Length)
            return false;
        if (packetProcessor[index] == null)
            return false;
        packetProcessor[index] = null;
        return true;
    }

    /// <summary>
    /// Replays at most one queued packet per call, and only while the lobby is ready. The packet is
    /// removed before processing, so it is discarded even if no handler takes it.
    /// </summary>
    private void updateDelayPacket()
    {
        if (Lobby.Lobby.isLobbyRealy())
        {
            if (delayPackets.Count > 0)
            {
                waitingPacket wp = delayPackets[0];
                byte[] data = wp.data;

                delayPackets.RemoveAt(0);
                bool isProcessed = processPacket(ref data);
            }
        }
    }

    private void onRevMessage()
    {
        MsgQueueMgr.Refresh();
    }

    /// <summary>
    /// Gate for every incoming packet. An empty slot returns false at once, and opcodes 0 and 1 are
    /// tried before the lobby check. If their handler returns false while the lobby is ready, the
    /// general path calls the same handler a second time.
    /// </summary>
    private bool processPacket(ref byte[] packet)
    {
        if (packetProcessor[packet[0]] == null)
            return false;

        // 斷線會送保留封包，且該封包只為了測斷線連線狀態而送，所以用code 00，所以這邊應該要可以過:
        if (packet[0] == 0 || packet[0] == 1)
            if (packetProcessor[packet[0]](ref packet))
                return true;

        // Every other opcode is refused until the lobby is ready, which makes receive queue the
        // packet.
        if (!Lobby.Lobby.isLobbyRealy())
            return false;


        if (packetProcessor[packet[0]](ref packet))
            return true;
        return false;
    }

    /// <summary>
    /// A packet that is not handled is queued with its arrival time only while the lobby is not
    /// ready. If the lobby is ready and no handler takes it, it is dropped.
    /// </summary>
    public override void receive(byte[] data)
    {
        if (processPacket(ref data))
            return;

        // in background mode.
        if (!Lobby.Lobby.isLobbyRealy() )
        {
            waitingPacket wp;
            wp.data = data;
            wp.recvTime = DateTime.Now;
            delayPackets.Add(wp);
            return;
        }
    }

    public override void receiveGroup(byte[] data, NatureEncodeClient.NatureGroup group, NatureEncodeClient.NaturePlayer player)
    {
    }

    public override void tick()
    {
    }

    /// <summary>
    /// The connected flag is set at the end of revPlayerInfo. Only after that is a default
    /// termination message filled in, and only when no server message was stored earlier. The
    /// reason is then kept and the game returns to login.
    /// </summary>
    public override void distroiedACK(string reason)
    {
        if (XMain._bConnectToServer)
        {

            if (string.IsNullOrEmpty(XMain._sTerminatedAckMsg))
            {
                XMain._sTerminatedAckMsg = CMessageLibrary.GetSystemMsg(2003);
            }
        }

        m_sConnectionErrorMsg = reason;
        XMain.m_instance.BackToLogin(reason);
    }

    /// <summary>
    /// Only sets a flag; reconnectDisplay, called each graphic tick, is where such flags would be
    /// shown.
    /// </summary>
    public override void startReconnect()
    {
        isStartReconnect = true;
    }

    public override void endReconnect()
    {
        isEndReconnect = true;
    }

    /// <summary>
    /// Queued packets are replayed here, so their handlers run during the graphic tick, one per
    /// tick.
    /// </summary>
    public override void graphicThreadTick()
    {
        updateDelayPacket();
        reconnectDisplay();
    }

    private void reconnectDisplay()
    {
    }

    /// <summary>
    /// iLength is a minimum, not the width: the index is read from all remaining bytes. With 3
    /// bytes left it reads a 3-byte value; with 2 left and the default of 3 it returns -1.
    /// </summary>
    private static int getErrorMsgIndex(ByteArray bt, int iLength = 3)
    {
        if (bt.available < iLength) return -1;
        int _iErrorMsgIndex = (int)bt.readUInt(bt.available);
        return _iErrorMsgIndex;
    }

    /// <summary>
    /// Sends a fixed two-byte packet through XMain.sendMessage.
    /// </summary>
    public static void sendToServer255()
    {
        byte[] _bufferLight = new byte[] { 0x0a, 0xff };
        bool _boolLight = XMain.sendMessage(_bufferLight);
    }

    /// <summary>
    /// Shows the looked-up message with an optional callback and returns its text. When too few
    /// bytes remain, no box is shown and an empty string is returned.
    /// </summary>
    public static string ShowErrorMsg(ByteArray bt, int iLength = 3, UnityEngine.Events.UnityAction _unityaction = null)
    {
        int iErrorMsgIndex = getErrorMsgIndex(bt, iLength);
        if (iErrorMsgIndex != -1)
        {
            string _smg = CMessageLibrary.GetSystemMsg(iErrorMsgIndex);
            UnityEngine.Events.UnityAction _action = _unityaction;
            UIMsgBox.Show(_smg, string.Empty, _action);
            return CMessageLibrary.GetSystemMsg(iErrorMsgIndex);
        }

        return string.Empty;
    }

    /// <summary>
    /// Unlike ShowErrorMsg, an empty lookup falls back to a template filled with the numeric index.
    /// The box's button exits to the lobby, and an error report is sent with the index in its
    /// subject and the given stack trace.
    /// </summary>
    public static void ShowErrorMsgAndGoLobby(ByteArray bt, string sStackTrace, int iLength = 3)
    {
        int iErrorMsgIndex = getErrorMsgIndex(bt, iLength);
        if (iErrorMsgIndex != -1)
        {
            string _smg = CMessageLibrary.GetSystemMsg(iErrorMsgIndex);
            if (string.IsNullOrEmpty(_smg))
                _smg = CMessageLibrary.GetSystemMsg(100, iErrorMsgIndex.ToString(), true);

            var action = new UnityEngine.Events.UnityAction(CGameMgr._instacne.UIMgr.m_gameToolbar.onExitToLobby);
            UIMsgBox.Show(_smg, string.Empty, action);

            string _subject = "revBetErrorMsg:" + iErrorMsgIndex.ToString();
            ErrorLogReport.sendMsgToScriptGoogle(_subject, sStackTrace);
        }
    }

    /// <summary>
    /// 傳送分數異常到 Google Script
    /// </summary>
    /// <param name="sContent"></param>
    /// <param name="sStackTreace"></param>
    public static void sendScoreErrorToGoogle(string sContent, string sStackTreace)
    {
        // Prefixes the report with the player's nickname and the current game number, so the
        // report shows whose score and which game.
        string sNickName = string.Format("暱稱:{0} GameNo:{1}", CGameMgr._instacne._playerMgr._sNickName, LobbyMap.MapInfoMgr._iCurrentGameNo);
        sContent = sNickName + " " + sContent;

        ErrorLogReport.sendMsgToScriptGoogle(sContent, sStackTreace);
    }


}
