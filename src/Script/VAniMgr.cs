/*
 * Presents one slot round's results on a nine-position board. It walks the per-step win data in
 * order, and for each step decides which of four actions apply: a win animation, a respin, the
 * free-game entry, or a further free spin. State sets one delegate per action, and Next runs the
 * first non-null one. Each action returns to Next through a callback: animation end, lock
 * completion, the bar's run finish, or the owner calling OnAddScoreEnd. When nothing is left, Next
 * moves to the next result entry or finishes, leaving free-game mode first if it was entered.
 * Initial and SetLineMgr must be called, and m_AddScore assigned, before PlayAni.
 */
namespace GameService017
{
    public class VAniMgr
    {
        private enum EANISTATE
        {
            IDLE,
            RESPIN,
            FREESPIN,
            WINANI,
            FREESPIN_FIRST,
            END,
        }

        public delegate void AniCallBack();
        /// <summary>
        /// Invoked by End when the whole sequence is over; replaced on each PlayAni call.
        /// </summary>
        public AniCallBack m_AniCallBack;
        public AniCallBack m_BonusCallBack;
        public delegate void AddScoreCallBack(int _iScore);
        public delegate void AniCall();
        /// <summary>
        /// Called with the current step's win score when all winning-unit animations finish; the
        /// sequence resumes only when OnAddScoreEnd is called afterwards.
        /// </summary>
        public AddScoreCallBack m_AddScore;

        private CBarMachine m_Bar = null;

        GameData.AllWinData m_AllWinData;
        GameData.ResultData m_ResulitData;
        GameData.WinData m_NowWinData;

        /// <summary>
        /// Index of the current entry in the result lists; each roll targets entry m_iDataCount +
        /// 1.
        /// </summary>
        private int m_iDataCount = 0;
        private SoundMgr m_SoundMgr = null;
        private Public.CGameControlMgr m_CGameControlMgr = null;
        private BgAni m_BgAni = null;
        private LineMgr m_LineMgr = null;

        //====================================
        private bool[] m_bUnitWin = new bool[9];
        /// <summary>
        /// Per-position lock mask for the next roll, rebuilt by RollCheck and passed to the bar's
        /// special run.
        /// </summary>
        private bool[] m_bLock = new bool[9];

        /// <summary>
        /// PlayUnit群<->假Bar控制用
        /// </summary>
        private PlayUnit[] m_AryPlayUnit;

        /// <summary>
        /// Lock objects taken from the bar machine in Initial, indexed by board position.
        /// </summary>
        private Lock[] m_AryLock;

        /// <summary>
        /// Maps a line index to the board positions it covers; read by setWinUnit.
        /// </summary>
        private int[][] m_LineRule;

        /// <summary>
        /// Expected and received completion counts for the group of animations currently running;
        /// WinAni and RollCheck both reuse them, one after the other.
        /// </summary>
        private int iCallBack = 0;
        private int iCallBackCount = 0;

        //====================================
        private int m_iFreeGameCount = 0;
        /// <summary>
        /// Set only in FreeSpinAni; at the end it decides between CloseFree and a direct End.
        /// </summary>
        private bool m_bFreeGame = false;//正在FreeGame結束後請關閉

        /// <summary>
        /// One delegate per pending action of the current step; each action nulls its own before
        /// acting, so repeated Next calls walk them in priority order.
        /// </summary>
        private AniCall m_WinCall = null;
        private AniCall m_RespinCall = null;
        private AniCall m_FreespinCall = null;
        private AniCall m_FreeFirstCall = null;

        private bool m_bWinAni = false;
        private bool m_bRespin = false;
        private bool m_bFreeSpin = false;
        private bool m_bFreeSpinFirst = false;        

        public void Initial(PlayUnit[] _AryPlayUnit, CBarMachine _BarMachine, BgAni _BgAni, SoundMgr _SoundMgr)
        {
            this.m_AryPlayUnit = _AryPlayUnit;
            this.m_Bar = _BarMachine;
            this.m_LineRule = GameRule.Instance.m_LineRule;
            this.m_AryLock = this.m_Bar.m_AryLock;
            this.m_BgAni = _BgAni;
            this.m_SoundMgr = _SoundMgr;
        }

        public void SetLightEnable(bool _bLightAni)
        {
            this.m_BgAni.Init(_bLightAni);
        }

        public void SetControlMgr(Public.CGameControlMgr _CGameControlMgr)
        {
            this.m_CGameControlMgr = _CGameControlMgr;
        }

        public void SetLineMgr(LineMgr _LineMgr)
        {
            this.m_LineMgr = _LineMgr;
        }

        /// <summary>
        /// 播放中獎動畫
        /// </summary>
        /// <param name="_AllWinData"></param>
        public void PlayAni(GameData.AllWinData _AllWinData, AniCallBack _CallBck)
        {
            this.m_AllWinData = _AllWinData;
            this.m_ResulitData = this.m_AllWinData.m_ResultData;
            this.m_AniCallBack = _CallBck;
            // Free-game mode is entered only by FreeSpinAni during a sequence, so each call starts
            // outside it.
            this.m_bFreeGame = false;            
            this.m_iFreeGameCount = this.m_AllWinData.m_iFreeGameCount;

            // Logs each step's score and icons; m_listWinData is read with the same index, so it
            // needs at least as many entries as the icon-data list.
            for (int i = 0; i < this.m_ResulitData.m_listAryiIconData.Count; i++)
            {
                DebugMgr.Log(string.Concat(_AllWinData.m_listWinData[i].m_iWinScore, Utility.CArrays.ToString(this.m_ResulitData.m_listAryiIconData[i])));
            }

            this.m_iDataCount = 0;
            // Starts at the first step, so the win-data list must not be empty.
            this.m_NowWinData = this.m_AllWinData.m_listWinData[this.m_iDataCount];
            this.State();
        }

        public void BonusBack()
        {
            
        }

        /// <summary>
        /// 狀態
        /// </summary>
        private void State()
        {
            this.m_bWinAni = false;
            this.m_bRespin = false;
            this.m_bFreeSpin = false;
            this.m_bFreeSpinFirst = false;

            // A step has a win animation when it has winning lines, single winning positions, or
            // the whole-board flag.
            if (this.m_NowWinData.m_list_Dharma.Count > 0 || this.m_NowWinData.m_list_iLine.Count > 0 || this.m_NowWinData.m_bAll)
            {
                this.m_bWinAni = true;
            }
            if (this.m_NowWinData.m_bRespin)
            {
                this.m_bRespin = true;
            }            
            // Further free spins use up the counter only while it is above one and not on the
            // entry step. Example: with a count of 3, the entry roll shows X3, the next two steps
            // bring it to 2 and 1 and show X2 and X1, and at 1 no spin is added.
            if (!this.m_AllWinData.m_bFreeSpin && this.m_iFreeGameCount > 1)
            {
                m_bFreeSpin = true;
                m_iFreeGameCount--;
            }
            if (this.m_AllWinData.m_bFreeSpin)
            {
                m_bFreeSpinFirst = true;
                // Cleared on the shared result object so later steps take the counted free-spin
                // branch instead of replaying the entry animation.
                m_AllWinData.m_bFreeSpin = false;                
            }

            // Cleared first so actions left from a previous step cannot run again.
            m_WinCall = null;
            m_RespinCall = null;
            m_FreespinCall = null;
            m_FreeFirstCall = null;

            if (this.m_bWinAni)
            {
                DebugMgr.Log("有中獎動畫");
                this.m_WinCall += DoAni;
            }
            if (this.m_bRespin)
            {
                DebugMgr.Log("有Re轉動畫");
                this.m_RespinCall += DoRespin;
            }
            if (this.m_bFreeSpinFirst)
            {
                DebugMgr.Log("有首Fe動畫");
                this.m_FreeFirstCall += DoFreeFirstAni;
            }
            if (this.m_bFreeSpin)
            {
                DebugMgr.Log("有FreeSpin");
                this.m_FreespinCall += DoFreeSpin;
            }
            DebugMgr.Log("Next");
            this.Next();
        }

        private void Next()
        {
            DebugMgr.Log(string.Concat(m_iDataCount, " ", m_WinCall == null, " ", m_RespinCall == null, " ", m_FreeFirstCall == null, " ", m_FreespinCall == null));            
            // Fixed priority: win animation, respin, free-game entry, further free spin.
            if (this.m_WinCall != null)
            {
                DebugMgr.Log("Do中獎動畫");                
                this.m_WinCall();
            }
            else if (this.m_RespinCall != null)
            {
                DebugMgr.Log("DoRe轉動畫");
                this.m_RespinCall();
            }
            else if (this.m_FreeFirstCall != null)
            {
                DebugMgr.Log("Do首Fe動畫");
                this.m_FreeFirstCall();
            }
            else if (this.m_FreespinCall != null)
            {
                DebugMgr.Log("DoFreeSpin");
                this.m_FreespinCall();                
            }
            else
            {
                DebugMgr.Log("動作結束");
                // Example: with three entries, steps 0 and 1 advance, and at step 2 the check 3 <
                // 3 fails and the sequence finishes.
                if (this.m_iDataCount + 1 < this.m_AllWinData.m_ResultData.m_listAryiIconData.Count)
                {
                    this.AddData();
                    this.State();
                }
                else
                {                  

                    if (this.m_bFreeGame)
                    {
                        // Hides the free-game counter, then plays the return animation before End.
                        this.m_CGameControlMgr.showCustomize(false, string.Empty);
                        this.CloseFree();
                    }
                    else
                    {
                        this.End();
                    }
                }
            }
        }

        private void DoAni()
        {
            // Nulling its own delegate first lets the later Next call move on to the next action.
            this.m_WinCall = null;
            DebugMgr.Log("Do中獎動畫");
            this.WinAni();
        }

        private void DoRespin()
        {
            this.m_RespinCall = null;

            // The finish event is reset before ReSpinOver is attached, so the reset cannot remove
            // the handler just added.
            this.m_Bar.ResetFinish();
            this.m_Bar.m_RunFinish += this.ReSpinOver;
            this.Roll();
        }

        private void DoFreeSpin()
        {
            this.m_FreespinCall = null;

            this.m_Bar.ResetFinish();
            this.m_Bar.m_RunFinish += this.FreeRollOver;
            if (null != this.m_CGameControlMgr)
            {
                // Shows the count already reduced by State.
                this.m_CGameControlMgr.showCustomize(true, "X" + this.m_iFreeGameCount);
            }
            this.Roll();                        
        }

        private void DoFreeFirstAni()
        {
            this.m_FreeFirstCall = null;

            DebugMgr.Log("進FreeSpin動畫");
            this.m_SoundMgr.PlayBGMusic(1);
            Lobby.CCoinAniMgr.Instance.setCoinFadeOut();
            // BgAni gets two callbacks: FreeSpinAni starts the first free roll, and ChangeFree
            // sets positions 1, 4 and 7 to icon 153.
            this.m_BgAni.GotoFreeGameAni(this.FreeSpinAni, this.ChangeFree, this.m_iFreeGameCount);
        }

        /// <summary>
        /// 中獎動畫
        /// </summary>
        private void WinAni()
        {
            DebugMgr.Log("中獎動畫");
            /////中獎格子
            setWinUnit();
            // WinAniBack compares completions against the number of animations started here.
            iCallBack = 0;
            this.m_SoundMgr.PlaySound(5, false, 1f);
            this.m_LineMgr.ShowLine(this.m_NowWinData.m_list_iLine);

            for (int i = 0; i < m_bUnitWin.Length; i++)
            {
                if (this.m_bUnitWin[i])
                {
                    this.m_AryPlayUnit[i].DoWinAni(2, this.WinAniBack);
                    iCallBack++;
                }
            }
        }

        /// <summary>
        /// 贏分動畫結束
        /// </summary>
        private void WinAniBack()
        {
            this.iCallBackCount ++;
            // Only the last completion closes the lines, clears locks on non-153 positions and
            // reports the score.
            if(this.iCallBackCount == iCallBack)
            { 
                this.m_LineMgr.CloseAllLine();
                this.iCallBackCount = 0;
                DebugMgr.Log("中獎動畫結束");

                this.CloseNormalLock();
                this.m_AddScore(this.m_NowWinData.m_iWinScore);
            }
        }

        /// <summary>
        /// 改變第一回合的Free
        /// </summary>
        private void ChangeFree()
        {
            // Builds the current entry's board with positions 1, 4 and 7 forced to 153 and locked
            // at once with no callback, then hands the whole array to the bar.
            int[] _Ary = new int[9];
            for (int i = 0; i < _Ary.Length; i++)
            {
                _Ary[i] = this.m_ResulitData.m_listAryiIconData[this.m_iDataCount][i];
                if (i == 1 || i == 4 || i == 7)
                {
                    _Ary[i] = 153;
                    m_AryLock[i].DoLock(0f, null, false, false);
                }
                this.m_Bar.m_AryPlayUnit[i].setIcon(_Ary[i]);
            }
            this.m_Bar.ResetAssign(_Ary);
        }

        /// <summary>
        /// 進入免費遊戲動畫
        /// </summary>
        private void FreeSpinAni()
        {
            if (null != this.m_CGameControlMgr)
            {
                this.m_CGameControlMgr.showCustomize(true, "X" + this.m_iFreeGameCount);
            }

            // Same finish wiring as DoFreeSpin; m_bFreeGame is set before Roll so RollCheck keeps
            // positions 1, 4 and 7 locked.
            this.m_Bar.ResetFinish();
            this.m_Bar.m_RunFinish += FreeRollOver;
            this.m_bFreeGame = true;

            this.m_BgAni.FreeLight();

            this.Roll();
        }

        /// <summary>
        /// 轉
        /// </summary>
        private void Roll()
        {
            this.RollCheck();
        }

        public void OnAddScoreEnd()
        {
            DebugMgr.Log("加分");
            // Resumes the sequence after the owner has handled the score reported through
            // m_AddScore.
            this.Next();
        }
        /// <summary>
        /// 關閉FreeSpin
        /// </summary>
        private void CloseFree()
        {
            this.m_SoundMgr.PlayBGMusic(0);
            Lobby.CCoinAniMgr.Instance.setCoinFadeIn();
            // End runs only after the return-to-normal animation completes.
            this.m_BgAni.BackToNormalAni(this.End);
        }

        private void End()
        {
            DebugMgr.Log("End");
            // Clears every lock, including the 153 positions that CloseNormalLock leaves in place.
            this.CloseAllLock();
            this.m_AniCallBack();
        }

        /// <summary>
        /// 開出Lock
        /// </summary>
        private void RollCheck()
        {
            // A new mask for each roll, so a step's locks are dropped unless the next step lists
            // them again.
            this.m_bLock = new bool[9];
            for (int i = 0; i < this.m_NowWinData.m_listAryiLockUnit.Count; i++)
            {
                this.m_bLock[this.m_NowWinData.m_listAryiLockUnit[i]] = true;
            }
            iCallBack = 0;
            for (int i = 0; i < this.m_AryLock.Length; i++)
            {
                if (this.m_bFreeGame)
                {
                    // In free-game mode positions 1, 4 and 7 are always locked and count toward
                    // LockCount, but they play no lock sound.
                    if (i == 1 || i == 4 || i == 7)
                    {
                        this.m_bLock[i] = true;
                    }
                }
                if (this.m_bLock[i])
                {
                    iCallBack++;
                    if (this.m_bFreeGame)
                    {
                        if (i != 1 && i != 4 && i != 7)
                        {
                            this.m_SoundMgr.PlaySound(2, false, 1f);
                        }
                    }
                    else
                    {
                        this.m_SoundMgr.PlaySound(2, false, 1f);
                    }

                    // Each lock reports to LockCount after a 0.5 delay, and the roll starts once
                    // all have reported.
                    this.m_AryLock[i].DoLock(0.5f, LockCount, true, false);
                }
            }
            
            // With nothing to lock no callback would arrive, so the roll starts here.
            if (iCallBack == 0)
            {
                this.DoRoll();
            }
        }

        private void LockCount()
        {
            this.iCallBackCount++;
            if (this.iCallBackCount == this.iCallBack)
            {
                this.iCallBackCount = 0;
                this.DoRoll();
            }
        }

        /// <summary>
        /// 正式轉
        /// </summary>
        private void DoRoll()
        {
            this.m_SoundMgr.PlayRollMusic(true, 0f);
            // The target icons are those of the next entry, so m_iDataCount + 1 must be in range.
            this.m_Bar.SetSpecialRun(this.m_bLock, this.m_ResulitData.m_listAryiIconData[this.m_iDataCount + 1]);
        }

        /// <summary>
        /// 轉動結束
        /// </summary>
        private void ReSpinOver()
        {
            // Moves to the entry just rolled into. State is not rerun for it; only its win
            // condition is checked here.
            this.AddData();
            if (this.m_NowWinData.m_list_Dharma.Count > 0 || this.m_NowWinData.m_list_iLine.Count > 0 || this.m_NowWinData.m_bAll)
            {
                this.WinAni();
            }
            else
            {
                this.CloseNormalLock();
                this.Next();
            }            
        }

        /// <summary>
        /// 轉動結束
        /// </summary>
        private void FreeRollOver()
        {
            // Hands control back to Next, which advances to the following entry or finishes once
            // no action is pending.
            this.Next();
        }

        /// <summary>
        /// 關閉所有Lock
        /// </summary>
        private void CloseAllLock()
        {
            for (int i = 0; i < this.m_AryLock.Length; i++)
            {
                this.m_AryLock[i].CloseLock();
            }
        }

        /// <summary>
        /// 關閉一般Lock
        /// </summary>
        private void CloseNormalLock()
        {
            for (int i = 0; i < this.m_AryPlayUnit.Length; i++)
            {
                // Positions showing icon 153 keep their lock until CloseAllLock.
                if (this.m_ResulitData.m_listAryiIconData[this.m_iDataCount][i] != 153)
                {
                    this.m_AryLock[i].CloseLock();
                }
            }
        }

        /// <summary>
        /// 累積增加資料
        /// </summary>
        private void AddData()
        {
            // No bounds check; callers rely on the next entry existing.
            this.m_iDataCount++;
            this.m_NowWinData = this.m_AllWinData.m_listWinData[this.m_iDataCount];
        }

        /// <summary>
        /// 中獎線
        /// </summary>
        private void setWinUnit()
        {
            // Rebuilds the winning-position mask from scratch: positions on each winning line via
            // m_LineRule, single positions from m_list_Dharma, and every position when m_bAll is
            // set.
            for(int i = 0; i < this.m_bUnitWin.Length; i++)
            {
                this.m_bUnitWin[i] = false;
            }            
            for(int i = 0; i < this.m_NowWinData.m_list_iLine.Count; i++)
            {
                for(int j = 0; j < this.m_LineRule[this.m_NowWinData.m_list_iLine[i]].Length; j++)
                {
                    this.m_bUnitWin[this.m_LineRule[this.m_NowWinData.m_list_iLine[i]][j]] = true;
                }
            }
            for(int i = 0; i < this.m_NowWinData.m_list_Dharma.Count; i ++)
            {
                int _iWin = this.m_NowWinData.m_list_Dharma[i];
                this.m_bUnitWin[_iWin] = true;
            }
            if (this.m_NowWinData.m_bAll)
            {
                for(int i = 0; i < this.m_bUnitWin.Length; i++)
                {
                    this.m_bUnitWin[i] = true;
                }
            }            
        }
    }
}
