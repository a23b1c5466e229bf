/*
 * Keeps the logged-in player's client state: account and profile values, currencies, wheel timers,
 * daily heart gifts and several flags, mostly behind properties. Many setters push changes
 * straight to the UI through CGameMgr._instacne and its toolbar, or to lobby managers, so the game
 * manager must exist before those setters run. The wheel and speed-up countdowns store a duration
 * along with Time.realtimeSinceStartup at the moment of assignment, and work out the remaining
 * seconds on each read. CSetDataManager, in the same file, is a singleton dictionary of setting
 * values parsed from tab-separated lines in the same format the message library uses.
 */
using UnityEngine;
using Friend;
using System.Collections.Generic;
using System;

using Lobby;
using Lottery;
using Utility;
using StoreData;
using Mail;

using Wheel;
using Achieve;
using Magic;

public class CPlayerMgr
{
    /// <summary>
    /// Its numeric value becomes the prefix of the account string built in setAccountInfo.
    /// </summary>
    public enum ETHIRTHPARTY
    {
        InstanceLogin   = 0,
        FacebookLogin   = 1,
    }

	/// <summary>
	/// Each value is a bit position in m_bytePinyingMark, as read by getPingingMark.
	/// </summary>
	public enum PingingMark
	{
		DAIL_MISSION,		//tag:主畫面->：每日任務 
		ACHIEVEMENT,		// tag：主畫面->：成就
		DAILY_SIGN			//tag:主畫面->：每日簽到
	}

    private string m_sID;
    private CAccountInfo m_account;

	//======Profile=========//	
    private STR_PROFILE_BASE m_strProfileBase;
    public STR_PROFILE_HISTORY m_strProfileHistory;

    //「訪問次數」的時間
    public Public.CTimeLapse m_timeLapseForHistory;

    public string _sID              { get { return m_sID; } set { m_sID = value; } }
    /// <summary>
    /// Assigning builds a new CAccountInfo from the string; setAccountInfo or this setter must run
    /// before this getter or the picture and Facebook properties are read.
    /// </summary>
    public string _sAccount         { get { return m_account._sAccount; } set { m_account = new CAccountInfo(value); } }


    // 產生：玩家帳號資訊
    public void setAccountInfo(ETHIRTHPARTY eTyp, string sThirthpartyID)
    {
        // Produces "type@id", e.g. FacebookLogin with id 12345 gives "1@12345".
        _sAccount = ((int)eTyp).ToString() + "@" + sThirthpartyID;
    }
    public string _sThirdPartyPictureID { get { return m_account._sPictureID; } }
    public bool _bFacebookLogin     { get { return m_account._bFacebookLogin; } }

    //取得 Facebook自訂大頭貼
    public void getHeadDownload()
    {
        // Only Facebook logins fetch a picture, using the stored picture ID.
        if (_bFacebookLogin)
        {
            Utility.FbFriendManager.getInstance().GetFbSprite(m_account._sPictureID);
        }
    }

    private string m_sNickName;
    /// <summary>
    /// Also forwards the new name to CLobbyPlayerInfoMgr.
    /// </summary>
    public string _sNickName        { get { return m_sNickName; } set { m_sNickName = value; CLobbyPlayerInfoMgr.SetNickName(m_sNickName); } }

    public string _sTitle
    {
        get
        {
            // The title comes from the stage data of the current level; a level without stage data
            // gives an empty title.
            if (CGameDataMgr.getStageData(_ushortGameStage) != null)
            {
                return CGameDataMgr.getStageData(_ushortGameStage)._sTitle;
            }

            return string.Empty;
        }
    }

    private string m_sCountry;
    public string _sContry          { get { return m_sCountry;  } set { m_sCountry = value; } }

    private uint m_iVipLv;
    public uint _iVipLv             { get { return m_iVipLv; }  set { m_iVipLv = value; } }

	/// <summary>
	/// The diamond and money setters call refreshUI after every change to update the lobby toolbar.
	/// </summary>
	public uint _iGamePoint         { get { return m_strProfileBase.m_iDiamond; }           set { m_strProfileBase.m_iDiamond = value; refreshUI(); } }
	public uint _iMoney             { get { return m_strProfileBase.m_iMoney; }             set { m_strProfileBase.m_iMoney = value; refreshUI(); } }

	public ushort _ushortGameStage  { get { return m_strProfileBase.m_ushortLV; }		set { m_strProfileBase.m_ushortLV = value; } }

    /// <summary>
    /// Starts at uint.MaxValue with a start time of 0, so until a value is assigned _iNextWheelSec
    /// stays far above zero and _bEnableWheelGame is false.
    /// </summary>
    private uint m_iNextWheelSec = 0xffffffff;
    private uint m_iEndSpeedUpSec;
    private uint m_iNoviceGuideLevel;
    private uint m_iFirstStoredMoney = 0;
    private byte m_iFirstStoredDiamond = 0;
    public List<CTrophyPacket> m_listTrophyPacket = new List<CTrophyPacket>(); 

    private bool m_bLoginSigin = false;

    /// <summary>
    /// Bit flags indexed by PingingMark.
    /// </summary>
    private byte m_bytePinyingMark = 0;

    private byte m_byteHeadType = 0;

    private byte m_byteHeadFrame = 0;

    private byte m_byteFreeSpin = 0;

    // 領取等待獎勵
    private int m_iWaitReward = 0;

    public ByteArray m_byteArraySpeedUpInfo;

    private uint m_iWheelPlayCount;

    /// <summary>
    /// 目前擁有次數(會自動更新從值，時間為滿格值)
    /// </summary>
    public uint _iWheelPlayCount
    { 
        get
        { 
            return m_iWheelPlayCount; 
        }

        set
        {               
            m_iWheelPlayCount = value;

            // When there is no toolbar the refresh is skipped, but the value is still stored.
            if (null != CGameMgr._instacne.UIMgr.m_gameToolbar)
            {
                CGameMgr._instacne.UIMgr.m_gameToolbar.m_wheelEntrance.refeshWheelTimes();
            }            
        }
    }
    /// <summary>
    /// 現在尚需等多久才能再玩一次幸運大轉輪(會動態更新)
    /// </summary>
    public uint _iNextWheelSec
    { 
        get
        {
            // Remaining time is the stored seconds minus the whole seconds elapsed since the
            // setter ran, clamped at 0. Set to 600 at 100.0 s: a read at 250.7 s gives 600 - 150 =
            // 450, and a read at 800 s gives 0.
            if ((Time.realtimeSinceStartup - m_fNextWheelStartUpTime) >= m_iNextWheelSec)
            {
                return 0;
            }
            return m_iNextWheelSec - (uint)(Time.realtimeSinceStartup - m_fNextWheelStartUpTime);
        }
        set
        {
            // The start time is captured on every assignment, so assigning the same value again
            // restarts the countdown.
            m_iNextWheelSec = value;
            m_fNextWheelStartUpTime = Time.realtimeSinceStartup;

            if (null != CGameMgr._instacne.UIMgr.m_gameToolbar)
            {
                CGameMgr._instacne.UIMgr.m_gameToolbar.m_wheelEntrance.refreshAll();
            }
        }
    }
    /// <summary>
    /// 該次加速剩餘時間(動態更新)
    /// </summary>
    public uint _iEndSpeedUpSec 
    {
        get
        {
            // Same countdown rule as _iNextWheelSec, applied to the current speed-up period.
            if ((Time.realtimeSinceStartup - m_fEndSpeedUpStartUpTime) >= m_iEndSpeedUpSec)
            {
                return 0;
            }
            return m_iEndSpeedUpSec - (uint)(Time.realtimeSinceStartup - m_fEndSpeedUpStartUpTime);
        }
        set
        {
            m_fEndSpeedUpStartUpTime = Time.realtimeSinceStartup;
            m_iEndSpeedUpSec = value;
            if (null != CGameMgr._instacne.UIMgr.m_gameToolbar)
            {
                //更新轉輪倒數
                CGameMgr._instacne.UIMgr.m_gameToolbar.m_wheelEntrance.refreshAll();

                //更新面板時間
                CWheelSpeedUpMgr.updateEndtime();
            }
        }
    }
    /// <summary>
    /// 是否正在作該次加速(動態更新)
    /// </summary>
    public bool _bWheelSpeedUpMode   
    { 
        get 
        {
            if (_iEndSpeedUpSec > 0) 
            {
                return true;
            }            
            return false; 
        } 
    }
    /// <summary>
    /// 下次獎勵轉輪順數:啟動時紀錄
    /// </summary>
    private float m_fNextWheelStartUpTime;   
    /// <summary>
    /// 該次加速順數:啟動時紀錄
    /// </summary>
    private float m_fEndSpeedUpStartUpTime;
    public float _fNextBonusStartUpTime  { get { return m_fNextWheelStartUpTime; } }
    /// <summary>
    /// 目前是否能直接旋轉
    /// </summary>
    public bool _bEnableWheelGame    { get { if (_iNextWheelSec == 0) { return true; } return false; } }

    /// <summary>
    /// Current game number and bet level, also reachable statically through getGameInfo.
    /// </summary>
    public class CGameInfo
    {
        // 目前遊戲關卡編號。
        public int m_iCurrentGameNo = 0;    
        // 遊戲中的賭注階層。
        public int m_iCurrentLevel = 0;
    }
    public CGameInfo m_gameInfo = new CGameInfo();

    private uint m_iCurrentMapStar;

    // 日榜自訂秒數
    private uint m_iWorldRankDailySec;
    // 日榜倒數秒數
    private float m_fWorldRankDailyTime;
    // 收集冊
    public List<byte[]> m_listCollectBook;

    // 週榜自訂秒數
    private uint m_iWorldRankWeeklySec;
    // 週榜倒數秒數
    private float m_fWorldRankWeeklyTime;

    private Mail.CMailData m_MailData;

    /// <summary>
    /// Refreshes only the lottery entrance, and only when the toolbar exists.
    /// </summary>
    public ushort _iLotteryTicket    { get { return m_strProfileBase.m_ushortLotoery; }      set { m_strProfileBase.m_ushortLotoery = value; if (null != CGameMgr._instacne.UIMgr.m_gameToolbar) { CGameMgr._instacne.UIMgr.m_gameToolbar.m_lottoEntrance.refresh(); } } }

    public uint _iCurrentMapStar    { get { return m_iCurrentMapStar; }                     set { m_iCurrentMapStar = value; } }
    public ushort _iCurrentTrophy   { get { return m_strProfileBase.m_ushortAchievements; } set { m_strProfileBase.m_ushortAchievements = value;  refreshUI(); }  }

    /// <summary>
    /// Created on first access, so MailData never returns null.
    /// </summary>
    public CMailData MailData { get  { if (m_MailData == null) { m_MailData = new CMailData(); }  return m_MailData; } }
    

    /// <summary>
    /// 刷新遊戲裡的資訊
    /// </summary>
    private void refreshUI()
    {            
        CLobbyGameToolbar.updateToolBarInfo();
    }

    public void SetDailyNotice()
    {
        //大轉輪好友禮物
        CFriendsMgr.setAllFriendGiftEnable();

        // Resets the day's allowance to 3 hearts, matching the 3 slots of the name array.
        m_iNumOfHeartsForEachDay = 3;
        for (int i = 0; i < m_aryNameListOfGivenHeartSymbols.Length; ++i)
        {
            // 預設空字串，這樣才知道玩家有沒有送過愛心給他
            m_aryNameListOfGivenHeartSymbols[i] = string.Empty; 
        }

        //每日任務
        CMissionMgr.Instance.setDailyMissionChangeDay();
    }

    //------------------------------------------

    public int _iWaitReward
    {
        get { return m_iWaitReward; }
        set
        {
            // A positive value consumes one reward at once and queues a message for the LOBBYMAP
            // scene. Assigning 3 stores 2 and sends one message; assigning 0 or a negative value
            // only stores it.
            m_iWaitReward = value;

            if (m_iWaitReward > 0)
            {
                --m_iWaitReward;

                byte[] message = { 251, 12 };
                MsgQueueMgr.SendMessage(message, null, null, EExcutedScene.LOBBYMAP);
            }
        }
    }


    public uint _iNoviceGuideLevel
    {
        get { return m_iNoviceGuideLevel; }
        set { m_iNoviceGuideLevel = value; }
    }

    public uint _iFirstStoredMoney
    {
        get { return m_iFirstStoredMoney; }
        set { m_iFirstStoredMoney = value; }
    }

    public byte _iFirstStoredDiamond
    {
        get { return m_iFirstStoredDiamond; }
        set { m_iFirstStoredDiamond = value; }
    }

    public bool _bLoginSigin
    {
        get { return m_bLoginSigin; }
        set { m_bLoginSigin = value; }
    }

    public byte _bytePinyingMark
    {
        get { return m_bytePinyingMark; }
        set { m_bytePinyingMark = value; }
    }

    public bool getPingingMark(PingingMark _eType)
    {
        int iMark = (int)_eType;
        // Tests only bits 0 to 7, so an enum value outside that range gives false. With mark 5
        // (binary 101), DAIL_MISSION and DAILY_SIGN are set and ACHIEVEMENT is not.
        for (int i = 0; i < 8; ++i)
        {
            if (i == iMark)
            {
                return !((1 << i & m_bytePinyingMark) == 0);
            }
        }
        return false;
    }

    public ushort _ushortTotalStars
    {
        get { return m_strProfileBase.m_ushortStars; }
        set { m_strProfileBase.m_ushortStars = value; }
    }

    public byte _byteHeadType
    {
        get { return m_byteHeadType; }
        set { m_byteHeadType = value; }
    }

    public byte _byteHeadFrame
    {
        get { return m_byteHeadFrame; }
        set { m_byteHeadFrame = value; }
    }

    public byte _byteFreeSpin
    {
        get { return m_byteFreeSpin; }
        set { m_byteFreeSpin = value; }
    }

    public int _iNumOfHeartsForEachDay
    {
        get { return m_iNumOfHeartsForEachDay; }
        set { m_iNumOfHeartsForEachDay = value; }
    }
    public string[] _aryNameListOfGivenHeartSymbols
    {
        get { return m_aryNameListOfGivenHeartSymbols; }
    }

    private bool m_bStoredSuccess = false;
    public bool _bStoredSuccess
    {
        get { return m_bStoredSuccess; }
        set { m_bStoredSuccess = value; }
    }

    private List<byte> m_listStoreShowFormServer = new List<byte>();
    public List<byte> _listStoreShowFormServer
    {
        get { return m_listStoreShowFormServer; }
        set { m_listStoreShowFormServer = value; }
    }

    public bool isStoreListFormServer()
    {
        // Reads the list through CGameMgr._instacne._playerMgr rather than through this instance;
        // true when at least one entry has been received.
        if (CGameMgr._instacne._playerMgr._listStoreShowFormServer.Count > 0)
        {
            return true;
        }

        return false;
    }

    //----------------------------------------------------
    public static CGameInfo getGameInfo()
    {
        // Requires CGameMgr._instacne to exist; returns the game info of the player manager it
        // holds.
        return CGameMgr._instacne._playerMgr.m_gameInfo;
    }
    //----------------------------------------------------

    /// <summary>
    /// 送愛心好友數
    /// </summary>
    private int m_iNumOfHeartsForEachDay;
    /// <summary>
    /// 送愛心好友名稱陣列集合
    /// </summary>
    private string[] m_aryNameListOfGivenHeartSymbols = new string[3];
}

/// <summary>
/// CSetDataManager ，用來儲存設定檔數值
/// </summary>
public class CSetDataManager
{    
    /// <summary>
    /// Private constructor: the single instance comes from getInstance.
    /// </summary>
    private CSetDataManager () { }

    /// <summary>
    /// Setting values by integer key; the first value loaded for a key wins.
    /// </summary>
    private Dictionary<int, string> m_Library = new Dictionary<int, string>();

    //-----------------------------------------------------------------
    private static CSetDataManager m_setDataManager = null;

    /// <summary>
    /// 取得 Lobbys dataMgr
    /// </summary>
    public static CSetDataManager getInstance()
    {
        // Created on the first call and never released.
        if (m_setDataManager == null)
        {
            m_setDataManager = new CSetDataManager();
        }
        return m_setDataManager;
    }
    
    /// <summary>
    /// 設定cvs值到library
    /// </summary>
    public void SetLibrary(string _sSystem)
    {
        // 每行切割
        string[] aryList = _sSystem.Split(new char[]{'\n'});
        string[] aryList2 = null;        // 存放每行切割tab後的陣列
        int iCode = 0;  // 檢查號碼

        // 逐行讀取系統字串
        for (int size = 0; size < aryList.Length; ++size)
        {
            // A line is stored only when it has exactly two tab fields and an integer first field,
            // e.g. "7", tab, "30" stores "30" under key 7; all other lines are skipped.
            aryList2 =  aryList[size].Split(new char[]{'\t'});

            if (aryList2.Length == 2)
            {
                // 取得 code 檢查號碼
                if (int.TryParse(aryList2[0], out iCode))
                {
                    // Strips the '\r' that CRLF endings leave, since lines are split on '\n' only.
                    ClearCarriageReturn(ref aryList2[1]);
                    AddLibrary(iCode, aryList2[1]);
                }
            }
        }
    }


    /// <summary>
    /// 取得字典檔
    /// </summary>
    /// <param name='_iCode'>字典key</param>
    public string GetData(int _iCode)
    {
        // Missing keys give an empty string rather than null.
        string sText = string.Empty;

        if (m_Library.ContainsKey(_iCode))
        {
            sText = m_Library[_iCode];
        }

        return sText;
    }

    /// <summary>
    /// 加入字典檔
    /// </summary>
    /// <param name='_iCode'> 字典key</param>
    /// <param name='_sTextContent'>字典內容</param>
    private void AddLibrary(int _iCode, string _sTextContent)
    {
        // Unlike CMessageLibrary there is no type filter: every parsed line is stored unless its
        // key is already present.
        if (!m_Library.ContainsKey(_iCode))
        {
            _sTextContent = ToNewLine(_sTextContent);
            m_Library.Add(_iCode, _sTextContent);
        }
    }

    /// <summary>
    /// 轉換文字中的 '\n' 字元為新行。
    /// </summary>
    /// <param name="_sTextContent"></param>
    /// <returns></returns>
    private string ToNewLine(string _sTextContent)
    {
        // Turns literal backslash-n sequences in the value into platform newlines.
        return _sTextContent.Replace("\\n", System.Environment.NewLine);
    }

    /// <summary>
    /// 清理字尾 "/r" 字眼
    /// </summary>
    private void ClearCarriageReturn(ref string _sWord)
    {
        // The length check keeps an empty value from indexing at -1.
        if (_sWord.Length > 0 && _sWord[_sWord.Length - 1].Equals('\r'))
        {
            _sWord = _sWord.Substring (0, _sWord.Length - 1);
        }
    }


}
