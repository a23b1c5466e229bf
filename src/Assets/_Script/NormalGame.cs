/*
 * Runs one scratch-card round: nine winning codes, the 25 codes on the card, the cells the player
 * opens, and the packets for the bet, the opened positions and the result. A Spin (OnStartGame)
 * animates the winning codes and then sends the bet packet 21. SetUserData fills the card when the
 * bet reply arrives. Each scratch goes through AddNewSelectedPos, whether manual or through the
 * auto list, and SendUserSelectedPosition reports once nine cells are open. GetResultFromServer
 * stores the payout. The three code lists are shared state, and Init() has to run first so the
 * control-bar events are wired.
 */
using System.Collections.Generic;
using UnityEngine;
using UITools;

namespace GameService013
{
    /// <summary>
    /// 刮刮卡: 9個中獎號碼(3x3), 卡上25格, 玩家刮開9格
    /// </summary>
    public class NormalGame : MonoBehaviour
    {
        /// <summary>
        /// Nine is both the number of winning codes and the number of cells a player may open, so
        /// the loops below use it for both meanings.
        /// </summary>
        public const int iNumOfWiningCodes = 9;
        public const int iAllNumScratches = 25;

        /// <summary>
        /// Awake sets this directly and OnDestroy clears it; the getter falls back to a scene
        /// search only while it is still null.
        /// </summary>
        private static NormalGame m_Instance = null;
        public static NormalGame _Instance
        {
            get
            {
                if (m_Instance == null)
                    m_Instance = FindObjectOfType(typeof(NormalGame)) as NormalGame;
                return m_Instance;
            }
        }

        [SerializeField]
        private UIModifiedCharGenerator m_CanScratchTimes;      //剩下可刮的次數
        [SerializeField]
        private int m_iMultiple;                                //贏分 >= 押注 x 倍數: BigWin

        /// <summary>
        /// Awake fills this once with nine WiningCode objects, and they are reused afterwards;
        /// packets only overwrite m_Code, so index i keeps meaning table slot i.
        /// </summary>
        private List<WiningCode> m_listWiningCode = new List<WiningCode>();
        /// <summary>
        /// The index is the card position 0..24, so AddNewSelectedPos can fetch a cell directly
        /// with pos.
        /// </summary>
        private List<UserCode> m_listAllCode = new List<UserCode>();       //卡上25格的號碼
        private List<UserCode> m_listUserCode = new List<UserCode>();      //玩家依序刮開的號碼
        private List<int> m_listAutoPos = new List<int>();                 //自動刮的9格
        private int m_iWinMoney;

        public UIModifiedCharGenerator _CanScratchTimes { get { return m_CanScratchTimes; } }
        public int _iMultiple { get { return m_iMultiple; } }
        public int _iWinMoney { get { return m_iWinMoney; } }

        void Awake()
        {
            m_Instance = this;
            for (int i = 0; i < iNumOfWiningCodes; i++)
            {
                m_listWiningCode.Add(new WiningCode());
            }
        }

        void OnDestroy()
        {
            m_Instance = null;
        }

        /// <summary>
        /// 控制列載入後
        /// </summary>
        public void Init()
        {
            GameRoot._Instance.m_GameControl.onStartGame.AddListener(OnStartGame);
            GameRoot._Instance.m_GameControl.onWashScoreEnd.AddListener(OnWashScoreEnd);
            ScratchView._Instance._Start();
        }

        /// <summary>
        /// 開始遊戲狀態: [11, 1, 中獎號碼(9)]
        /// </summary>
        public void Init(ref byte[] data)
        {
            for (int i = 0; i < iNumOfWiningCodes; i++)
            {
                // Bytes 0 and 1 are the command and sub-code, so winning code i is at data[2 + i];
                // for example, the ninth code is data[10].
                m_listWiningCode[i].m_Code = data[2 + i];
            }
            ScratchView._Instance.ShowAllWiningCode();
            GameMainProcess._Instance.SetCurrentWorkState(WorkState.SelectWiningCode);
        }

        /// <summary>
        /// 下注成功: [21, 1, 中獎號碼(9), 卡上號碼(25)]
        /// </summary>
        public void SetUserData(ref byte[] data)
        {
            // This is a running offset. After the nine winning codes (data[2..10]) it reaches 11,
            // where the 25 card codes start, and the last card code is data[35].
            int index = 2;
            for (int i = 0; i < iNumOfWiningCodes; i++)
            {
                m_listWiningCode[i].m_Code = data[index++];
            }

            // This list is taken after the new winning codes are written, so each card code is
            // matched against this card's table.
            List<byte> allCode = getWiningCode();
            // Both lists are emptied so a new card starts with no opened cells; AddNewSelectedPos
            // relies on m_listUserCode holding only this card's scratches, in order.
            m_listAllCode.Clear();
            m_listUserCode.Clear();
            for (int i = 0; i < iAllNumScratches; i++)
            {
                UserCode userCode = new UserCode();
                userCode.code = data[index++];
                // IndexOf gives the first matching slot or -1. A card code of 42, with 42 in
                // winning slot 4, gets iTablePos 4 and counts as winning; a code with no match
                // gets -1 and bWining false.
                userCode.iTablePos = allCode.IndexOf(userCode.code);
                userCode.bWining = userCode.iTablePos >= 0;
                m_listAllCode.Add(userCode);
            }

            ScratchView._Instance.ShowAllWiningCode();
            ScratchView._Instance.StartTicketAnimation();
        }

        /// <summary>
        /// 結果: [22, 1, 最終財富(4), 贏分(4)]
        /// </summary>
        public void GetResultFromServer(ref byte[] data)
        {
            // The read starts at offset 2, past the command bytes, and takes a 4-byte final
            // balance followed by a 4-byte win amount.
            ByteArray bRec = new ByteArray(data);
            bRec.position = 2;
            uint iFinalMoney = bRec.readUInt(4);
            uint iWinMoney = bRec.readUInt(4);
            // The win is kept for _iWinMoney until OnStartGame resets it to 0 at the next Spin.
            m_iWinMoney = (int)iWinMoney;

            GameRoot._Instance.setServerGameResult(ref data, iFinalMoney, iWinMoney);

            // All 25 card codes are revealed, unopened ones included, before the state moves to
            // final verification.
            ScratchView._Instance.DisplayAllNumberCodes(m_listAllCode);
            GameMainProcess._Instance.SetCurrentWorkState(WorkState.FINAL_VERIFY);
        }

        /// <summary>
        /// 中獎號碼跑動 (ScrachNumManager)
        /// </summary>
        public static void GenerateWiningCode()
        {
            for (int i = 0; i < iNumOfWiningCodes; i++)
            {
                // With int bounds, Random.Range excludes the upper bound, so these display-only
                // codes fall in 0..99; the next server packet overwrites them.
                _Instance.m_listWiningCode[i].m_Code = (byte)Random.Range(0, 100);
            }
        }

        /// <summary>
        /// A new list is built on each call, in table slot order 0..8.
        /// </summary>
        public List<byte> getWiningCode()
        {
            List<byte> list = new List<byte>();
            for (int i = 0; i < m_listWiningCode.Count; i++)
            {
                list.Add(m_listWiningCode[i].m_Code);
            }
            return list;
        }

        public List<bool> getSpecialCode()
        {
            List<bool> list = new List<bool>();
            for (int i = 0; i < m_listWiningCode.Count; i++)
            {
                list.Add(m_listWiningCode[i].m_SpecialCode);
            }
            return list;
        }

        /// <summary>
        /// 刮開一格
        /// </summary>
        /// <param name="pos"> 卡上的位置 (0 ~ 24) </param>
        /// <param name="iCurrentOpenScratch"> 已刮開的格數 </param>
        /// <returns> false: 這格已刮開 </returns>
        public bool AddNewSelectedPos(int pos, int iCurrentOpenScratch, out UserCode userTarget)
        {
            userTarget = null;
            // Only the first iCurrentOpenScratch entries are checked, so the caller's count has to
            // match how many cells are already in m_listUserCode. A repeated pos returns false and
            // leaves userTarget null.
            for (int i = 0; i < iCurrentOpenScratch; i++)
            {
                if (m_listUserCode[i].iScratchPos == pos)
                    return false;
            }

            // pos indexes the card directly and must be 0..24. The same UserCode object sits in
            // both lists, so iScratchPos set here is also seen through m_listAllCode.
            userTarget = m_listAllCode[pos];
            userTarget.iScratchPos = pos;
            m_listUserCode.Add(userTarget);

            // Only winning cells update the line checker and the table highlight; iTablePos says
            // which of the nine slots was hit.
            if (userTarget.bWining)
            {
                LinesManager._Instance.CheckLine(userTarget.iTablePos, userTarget.bSpecial);
                GameMainProcess._Instance.ShowWiningCode(userTarget.iTablePos, userTarget.bSpecial ? 1 : 0);
            }
            return true;
        }

        /// <summary>
        /// 自動: 選出要刮的9格
        /// </summary>
        public void AutomaticlyGenerateWiningCode()
        {
            m_listAutoPos.Clear();
            // Random cells 0..24 are drawn until nine distinct ones are collected; the order they
            // are added in becomes the auto-scratch order.
            while (m_listAutoPos.Count < iNumOfWiningCodes)
            {
                int pos = Random.Range(0, iAllNumScratches);
                if (!m_listAutoPos.Contains(pos))
                    m_listAutoPos.Add(pos);
            }
        }

        public int SelectOneCode(int index)
        {
            // index is the position in the auto list, 0..8.
            return m_listAutoPos[index];
        }

        /// <summary>
        /// 自動: 刮開第index個選出的格子
        /// </summary>
        public UserCode MatchTheNumber(int pos, int index)
        {
            UserCode userCode;
            // index also serves as the count of cells already open, which holds when the auto
            // picks are opened in order 0, 1, 2…; the view is updated to index + 1 only if the
            // cell was new.
            if (AddNewSelectedPos(pos, index, out userCode))
            {
                ScratchView._Instance.AutoDisplayOpenedNumberCode(m_listUserCode, index + 1);
                ScratchView._Instance.ShowCanScratchCount(index + 1);
            }
            return userCode;
        }

        /// <summary>
        /// 9格刮完: 送出刮開的位置與連線 [22, 位置(9), 連線]
        /// </summary>
        public void SendUserSelectedPosition()
        {
            // Nothing is sent until the view reports nine opened cells.
            if (ScratchView._Instance.getCurrentOpenNum() < iNumOfWiningCodes)
                return;

            GameMainProcess._Instance.StopGameRound();

            // The packet is 11 bytes: byte 0 is command 22, bytes 1..9 are the opened positions in
            // scratch order, and byte 10 is the line state from LinesManager.
            byte[] data = new byte[iNumOfWiningCodes + 2];
            data[0] = 22;
            for (int i = 0; i < iNumOfWiningCodes; i++)
            {
                data[i + 1] = (byte)m_listUserCode[i].iScratchPos;
            }
            data[iNumOfWiningCodes + 1] = LinesManager._Instance.GetLineState();
            bool sc = GameNetworkMgr.Current.su(data);
        }

        /// <summary>
        /// 新卡: 刮層蓋上, 開始刮
        /// </summary>
        public void StartNewGame()
        {
            GameMainProcess._Instance.ActiveScratchArea(true);
            GameMainProcess._Instance.StartPlayGame();
        }

        public string dumpUserCode()
        {
            string str = string.Empty;
            for (int i = 0; i < m_listUserCode.Count; i++)
            {
                str += string.Format(" {0}:{1}", m_listUserCode[i].iScratchPos, m_listUserCode[i].code);
            }
            return str;
        }

        /// <summary>
        /// Spin: 清掉上一張卡, 中獎號碼跑動後下注
        /// </summary>
        void OnStartGame()
        {
            // The previous payout is cleared and the scratch area hidden. StartGame is passed as
            // the animation's callback, so the bet goes out only after the winning codes have run.
            m_iWinMoney = 0;
            GameMainProcess._Instance.ActiveScratchArea(false);
            ScratchView._Instance.ChangeWiningCode(StartGame);
        }

        /// <summary>
        /// 下注 [21, 押注 / 100]
        /// </summary>
        void StartGame()
        {
            // The bet is sent as one byte in units of 100; for example, a bet of 500 is sent as 5.
            bool sc = GameNetworkMgr.Current.su(new byte[] { 21, (byte)(GameRoot._Instance.m_GameControl._iBetMoney / 100) });
        }

        void OnWashScoreEnd()
        {
            // Auto-spin in the main process is switched off unless the control bar still has it
            // on, and the state then returns to choosing winning codes.
            if (!GameRoot._Instance._GameControlMgr._bAutoSpin)
                GameMainProcess._Instance._bAutoSpin = false;
            GameMainProcess._Instance.SetCurrentWorkState(WorkState.SelectWiningCode);
        }
    }
}
