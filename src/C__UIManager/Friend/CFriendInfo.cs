/*
 * Holds one player entry from the friend lists. An entry is created empty, copied from another
 * entry, or read from a ByteArray record in a fixed field order. The parsing constructor reads the
 * profile base block for every type but reads the history block only for the player-detail type,
 * so where the reader stops depends on eType. setUpdata copies everything except the list type,
 * and the copy constructor then sets the type separately. The online, add-friend and
 * already-friend checks are computed on every read; the last two ask CFriendsMgr about this ID.
 */
namespace Friend
{
    /// <summary>
    /// 好友(其他玩家)的資訊, 由伺服器好友封包 12 的清單逐筆解析
    /// </summary>
    public class CFriendInfo
    {
        private string m_sID = string.Empty;
        private string m_sNickName = string.Empty;
        private string m_sCountry = string.Empty;
        /// <summary>
        /// Entries built with the empty constructor count as suggested friends until the type is
        /// set.
        /// </summary>
        private E_FRIEND_INFO_TYPE m_eType = E_FRIEND_INFO_TYPE.TYPE_SUGGUEST_FRIEND;
        private byte m_byteGameMachine;         // 目前所在的機台 (0:大廳)
        private byte m_byteOnlineStatus;        // 0xff:在線上, 其餘為離線天數
        private bool m_bEnableSendGift;         // 今日是否還能送禮
        private uint m_iLevel;                  // VIP 等級
        private ushort m_ushortBigHead;         // 大頭貼編號

        /// <summary>
        /// Starts as an empty account, so _bFacebookLogin gives false and _sPictureID gives an
        /// empty string on a blank entry.
        /// </summary>
        public CAccountInfo m_account = new CAccountInfo(string.Empty);
        public STR_PROFILE_BASE m_strBase;
        /// <summary>
        /// Its arrays stay null unless a history block has been read or copied in.
        /// </summary>
        public STR_PROFILE_HISTORY m_strHistory;

        public string _sID                      { get { return m_sID; }                 set { m_sID = value; } }
        public string _sNickName                { get { return m_sNickName; }           set { m_sNickName = value; } }
        public string _sCountry                 { get { return m_sCountry; }            set { m_sCountry = value; } }
        public E_FRIEND_INFO_TYPE _eType        { get { return m_eType; }               set { m_eType = value; } }
        public byte _byteGameMachine            { get { return m_byteGameMachine; }     set { m_byteGameMachine = value; } }
        public byte _byteOnlineStatus           { get { return m_byteOnlineStatus; }    set { m_byteOnlineStatus = value; } }
        public bool _bEnableSendGift            { get { return m_bEnableSendGift; }     set { m_bEnableSendGift = value; } }
        public uint _iLevel                     { get { return m_iLevel; }              set { m_iLevel = value; } }
        public ushort _ushortBigHead            { get { return m_ushortBigHead; }       set { m_ushortBigHead = value; } }

        /// <summary>
        /// Only 0xff means online; every other value is a count of offline days.
        /// </summary>
        public bool _bOnline                    { get { return m_byteOnlineStatus == 0xff; } }
        public bool _bCanAddFriend              { get { return CFriendsMgr.isIdCanAddFriend(m_sID); } }
        public bool _bAlreadyFrined             { get { return CFriendsMgr.getFriendStatus(m_sID) == E_FRIEND_INFO_TYPE.TYPE_FRIEND; } }

        public CFriendInfo()
        {
        }

        public CFriendInfo(CFriendInfo info)
        {
            // Because the struct copy copies only array references, the history arrays are shared
            // with the source entry.
            setUpdata(info);
            m_eType = info.m_eType;
        }

        /// <summary>
        /// 解析一筆玩家資料:
        /// ID、帳號、暱稱 (字串), 機台 (1), 在線狀態 (1), 可送禮 (1), 國家 (字串), VIP等級 (4), 大頭貼 (2),
        /// 等級 (2), 金幣 (4), 鑽石 (4), 彩券 (2), 好友數 (2), 星星數 (2), 成就數 (2);
        /// 索取詳細資料時後面再接歷史戰績
        /// </summary>
        public CFriendInfo(ByteArray bt, E_FRIEND_INFO_TYPE eType)
        {
            m_eType = eType;
            // Each read advances the reader, so the reads must follow the record's byte order
            // exactly; moving one read shifts every later field.
            m_sID = bt.readStringByLength();
            m_account = new CAccountInfo(bt.readStringByLength());
            m_sNickName = bt.readStringByLength();
            m_byteGameMachine = bt.readUnsignedByte();
            m_byteOnlineStatus = bt.readUnsignedByte();
            m_bEnableSendGift = bt.readBool();
            m_sCountry = bt.readStringByLength();
            // VIP level is read as a 4-byte unsigned value, unlike the 2-byte profile level below.
            m_iLevel = bt.readUInt(4);
            m_ushortBigHead = (ushort)bt.readUInt(2);

            // The profile base block follows for every list type.
            m_strBase.m_ushortLV = (ushort)bt.readUInt(2);
            m_strBase.m_iMoney = bt.readUInt(4);
            m_strBase.m_iDiamond = bt.readUInt(4);
            m_strBase.m_ushortLotoery = (ushort)bt.readUInt(2);
            m_strBase.m_ushortFriends = (ushort)bt.readUInt(2);
            m_strBase.m_ushortStars = (ushort)bt.readUInt(2);
            m_strBase.m_ushortAchievements = (ushort)bt.readUInt(2);

            // Only detail replies carry the history block. For other types m_strHistory keeps its
            // default value, with null arrays.
            if (eType == E_FRIEND_INFO_TYPE.TYPE_ASK_PLAYER_INFO)
            {
                revHistory(bt, ref m_strHistory);
            }
        }

        /// <summary>
        /// 更新資料 (保留自己所在清單的種類)
        /// </summary>
        public void setUpdata(CFriendInfo info)
        {
            m_sID = info.m_sID;
            m_sNickName = info.m_sNickName;
            m_sCountry = info.m_sCountry;
            m_byteGameMachine = info.m_byteGameMachine;
            m_byteOnlineStatus = info.m_byteOnlineStatus;
            m_bEnableSendGift = info.m_bEnableSendGift;
            m_iLevel = info.m_iLevel;
            m_ushortBigHead = info.m_ushortBigHead;
            // A new CAccountInfo is built, so later changes to one entry's account string do not
            // reach the other entry.
            m_account = new CAccountInfo(info.m_account._sAccount);
            m_strBase = info.m_strBase;
            m_strHistory = info.m_strHistory;
        }

        /// <summary>
        /// 取得 Facebook 大頭貼
        /// </summary>
        public void getHeadDownload()
        {
            // Only accounts starting with "1@" request a picture, using the text after the first
            // '@' as the ID.
            if (m_account._bFacebookLogin)
            {
                Utility.FbFriendManager.getInstance().GetFbSprite(m_account._sPictureID);
            }
        }

        /// <summary>
        /// 解析歷史戰績:
        /// 最大贏得金幣 (4), 最大贏得鑽石 (4), 總得分 (6), 總押注 (6), 總遊戲次數 (4),
        /// 前三大贏分 3x(2), 其機台 3x(2), 日榜前三名次數 3x(2), 週榜前三名次數 3x(1)
        /// </summary>
        public static void revHistory(ByteArray bt, ref STR_PROFILE_HISTORY strHistory)
        {
            strHistory.m_iMaxGetMoeny = bt.readUInt(4);
            strHistory.m_iMaxGetDiomand = bt.readUInt(4);
            // The 6-byte and 4-byte counters are read into long fields.
            strHistory.m_lTotalScore = bt.readLong(6);
            strHistory.m_lTotalBet = bt.readLong(6);
            strHistory.m_lTotalGameCount = bt.readLong(4);

            // Fresh arrays are made on every call, so arrays shared through an earlier struct copy
            // are replaced rather than overwritten.
            strHistory.m_aryUshortBiggestTotalScore = new ushort[3];
            strHistory.m_aryUshortBiggestWinMachine = new ushort[3];
            strHistory.m_aryUsortDailyRanding = new ushort[3];
            strHistory.m_aryByteWeekRanding = new byte[3];

            // The four groups are read one after another, not interleaved: all three scores, then
            // all three machines, then the daily counts, then the weekly counts.
            for (int i = 0; i < 3; i++)
            {
                strHistory.m_aryUshortBiggestTotalScore[i] = (ushort)bt.readUInt(2);
            }
            for (int i = 0; i < 3; i++)
            {
                strHistory.m_aryUshortBiggestWinMachine[i] = (ushort)bt.readUInt(2);
            }
            for (int i = 0; i < 3; i++)
            {
                strHistory.m_aryUsortDailyRanding[i] = (ushort)bt.readUInt(2);
            }
            for (int i = 0; i < 3; i++)
            {
                // Weekly counts are single bytes, so each ranges from 0 to 255.
                strHistory.m_aryByteWeekRanding[i] = bt.readUnsignedByte();
            }
        }

        /// <summary>
        /// 清單排序: 離線天數少的在前, 同天數時等級高的在前
        /// </summary>
        public static int ComparerFirnedInfo(CFriendInfo a, CFriendInfo b)
        {
            if (a.m_byteOnlineStatus != b.m_byteOnlineStatus)
            {
                // The raw status byte is compared in ascending order. Example: statuses 1 and 3
                // put the 1-day entry first, and 0xff compares as 255.
                return a.m_byteOnlineStatus.CompareTo(b.m_byteOnlineStatus);
            }
            // b is compared with a, so the higher level comes first: levels 10 and 20 put 20
            // first. Equal status and level give 0.
            return b.m_strBase.m_ushortLV.CompareTo(a.m_strBase.m_ushortLV);
        }
    }
}
