/*
 * Runs a 6×6 doll board: it builds the cells, plays the board-fill animation, checks lines, clears
 * matched cells, drops in replacements from the next slice of the result list and finally shows
 * the win. Update ticks every JumpEffect by hand and drives a state machine, but most transitions
 * happen in callbacks. RunStop receives jump callbacks, NonSplashGoNext receives DollUnit progress
 * codes, and BonusDoll reports through BonusAniOver. Initial, SetWinEffect, SetBigWin and
 * setCallBack must run before the paths that use them, and SetUnitResult starts a round.
 */
namespace GameService016{
    using UnityEngine;
    using System;
    using System.Collections.Generic;
    using UnityEngine.UI;
    using Public;
    using Utility;
    using UTimer_Test;  

    public class DollPlate : MonoBehaviour {
        private enum EPlateState { IDLE = 0, SHOW, ROUNDSTART, CHECKLINE, DOANIMATION , COMPLETE } //版面狀態
        [SerializeField]
        private EPlateState m_ePlateState = EPlateState.IDLE;
        [SerializeField]
        private GameObject m_pDoll;
        /// <summary>
        /// One DollUnit and one JumpEffect per cell, both indexed row-major as 6 * row + column.
        /// </summary>
        private DollUnit[] m_DollUnit;
        /// <summary>
        /// Lines recorded by AddLine during JudgeLine; ShowLine draws them and the next JudgeLine
        /// destroys them.
        /// </summary>
        private List<Line> m_aryShowLine = new List<Line>();
        [SerializeField]
        BonusDoll m_BonusDoll;
        LineCheck m_LineCheck;
        LineShower m_LineShower;
        LineCheckRule m_LineRule;
        JumpEffect[] m_arrJumpEffect;
        PlateChangeEffect m_PlateChangeEffect;
        Public.CGameControlMgr m_ControllerMgr;
        Public.ComboScore m_ShowScore;
        Public.CGameControlBigWin m_BigWin;
        DelayTimer m_timerFake;
        /// <summary>
        /// Cached delegate to RunBigWinOver, handed to the big-win display.
        /// </summary>
        UnityEngine.Events.UnityAction m_unityactionBigWin;

        /// <summary>
        /// Cell count of the 6×6 board; per-unit loops and array sizes use it.
        /// </summary>
        private int MAX_UNIT = 36;
        private static int MIN_UNIT_STAGE, MAX_PLATE_HEIGHT, MAX_PLATE_WIDTH, MAX_PERUNIT_COLOR, MAX_LINE;
        private static float MAX_UNIT_HEIGHT, MAX_UNIT_WIDTH, DOLL_TRUN_TIME;
        private List<bool> m_arybSplashBall = new List<bool>();                                                             //是否為消除球
        private List<int> m_arrUnitColor = new List<int>();                                                                  //每個單位顏色
        /// <summary>
        /// Indices of the cells that drop and take a value from m_arriNextParse. NonSplashGoNext
        /// case 1 fills it, and RunStop case 1 consumes it in that order.
        /// </summary>
        private List<int> m_arrNextUnit = new List<int>();
        /// <summary>
        /// Order in which RunStop case 0 hands out colors during the board-fill animation; each
        /// entry is a cell index in the layout drawn below.
        /// </summary>
        private int[] m_arriChange = new int[] { 5, 4, 11, 3, 10, 17, 2, 9, 16, 23, 1, 8, 15, 22, 29, 0, 7, 14, 21, 28, 35, 6, 13, 20, 27, 34, 12, 19, 26, 33, 18, 25, 32, 24, 31, 30, };
                                                                                                                                                                                    /**   0   1   2   3   4   5    
                                                                                                                                                                                       *   6   7   8   9  10  11    
                                                                                                                                                                                       *  12  13  14  15  16  17    
                                                                                                                                                                                       *  18  19  20  21  22  23    
                                                                                                                                                                                       *  24  25  26  27  28  29    
                                                                                                                                                                                       *  30  31  32  33  34  35*/
        private int[] m_arriParse;
        /// <summary>
        /// m_arriParse holds the colors currently on the board and m_arriNextParse the colors for
        /// the next drop.
        /// </summary>
        private int[] m_arriNextParse;
        /// <summary>
        /// m_iComboCount selects the result slice, m_iSplashCount counts matched cells,
        /// m_iChangedDoll tracks progress through a fill or drop, and m_iWinScore is the current
        /// step's score.
        /// </summary>
        private int m_iComboCount = 0,
                    m_iSplashCount = 0,
                    m_iLineIndex = 0,
                    m_iCloseSplashCount,
                    m_iStretchOverCount = 0,
                    m_iOpenOverCount = 0,
                    m_iNonCloseSplashCount = 0,
                    m_iChangedDoll = 0,
                    m_iWinScore = 0,
                    m_iTotalMoney = 0,
                    m_iServerScore = 0,//測試扣關
                    m_iBonusMoney = 0;

        /// <summary>
        /// Raw packet, used only in the PrintTest log line.
        /// </summary>
        byte[] m_byteAryData;
        [SerializeField]
        float m_fEndDelay = 1.5f;
        /// <summary>
        /// Timer for the 0.5 s pause in ROUNDSTART, set to 0 before each entry into that state.
        /// </summary>
        float m_fDelayTIme = 0;
        /// <summary>
        /// While true, IDLE re-applies ShowColor every frame; StartColor sets it and Reset clears
        /// it.
        /// </summary>
        bool m_bLogin = false;

        [SerializeField]
        public GameObject m_pBgCreater;
        [SerializeField]
        public Image m_imgBlack;

        public delegate void EndCallBack(int index);
        /// <summary>
        /// BonusAniOver invokes this with 0 and does not check it, so setCallBack must run before a
        /// bonus animation ends.
        /// </summary>
        EndCallBack m_EndCallBack;
        /// <summary>
        /// One-shot sound gate: a sound that many cells trigger plays once and then waits until the
        /// flag is re-armed.
        /// </summary>
        bool m_bPlaySound = true;

        [SerializeField]
        SoundMgr m_SoundMgr;

        [SerializeField]
        Transform m_Main;

        /// <summary>
        /// m_pDoll, m_Main and a child named BonusDoll must exist, because they are dereferenced
        /// without checks.
        /// </summary>
        private void Awake() {
            int iUnit = 0;


            MAX_UNIT = 36;
            m_arriParse = new int[MAX_UNIT];
            m_arriNextParse = new int[MAX_UNIT];
            m_arrJumpEffect = new JumpEffect[MAX_UNIT];
            m_DollUnit = new DollUnit[MAX_UNIT];
            m_PlateChangeEffect = this.gameObject.GetComponent<PlateChangeEffect>();
            m_BonusDoll = this.transform.Find("BonusDoll").GetComponent<BonusDoll>();

            for (int cy = 0; cy < 6; ++cy) {
                for (int cx = 0; cx < 6; ++cx) {
                    // Cells step 101 units left per column and 83 down per row, so unit 7 (row 1,
                    // column 1) sits at (-101, -83).
                    Vector3 v3Pos = new Vector3(cx * -101f, cy * -83f, 0f);
                    Vector3 v3Size = new Vector3(1f, 1f, 1f);
                    iUnit = 6 * cy + cx;

                    GameObject pDoll = GameObject.Instantiate(m_pDoll) as GameObject;
                    pDoll.transform.parent = base.gameObject.transform;
                    pDoll.transform.localScale = v3Size;
                    pDoll.transform.localPosition = v3Pos;

                    // The position is set before AddComponent so that JumpEffect.Awake, running on
                    // an active object, records this cell's place as its rest position.
                    m_arrJumpEffect[iUnit] = pDoll.AddComponent<JumpEffect>();
                    m_DollUnit[iUnit] = pDoll.transform.Find("DollUnit").GetComponent<DollUnit>();
                }
            }

            for (int i = 0; i < MAX_UNIT; ++i) {
                m_DollUnit[i].setCallBack(NonSplashGoNext, i);
                // JumpEffect calls back with the code passed to Jump, not with i, which is why
                // RunStop switches on it as 0 (fill) or 1 (drop).
                m_arrJumpEffect[i].setCallBack(RunStop, i);
            }

            m_BonusDoll.setCallBack(BonusAniOver, 0);
            m_unityactionBigWin = this.RunBigWinOver;


            // The line checker, shower and rule table all live on the LineShower child of m_Main
            // and are looked up only when not already assigned.
            GameObject line = m_Main.Find("LineShower").gameObject;

            if (null == m_LineCheck) {
                m_LineCheck = line.GetComponent<LineCheck>();
            }

            if (null == m_LineShower) {
                m_LineShower = line.GetComponent<LineShower>();
            }

            if (null == m_LineRule) {
                m_LineRule = line.GetComponent<LineCheckRule>();
            }

            m_LineShower.initLineShower();

            if (null != m_pBgCreater) {
                GameObject BGCreaterClone = GameObject.Instantiate(m_pBgCreater, this.transform.parent.parent) as GameObject;
            }

            if (null != m_imgBlack) {
                m_imgBlack.SetNativeSize();
            }

            // Timer component for the delayed end-of-round call in RunBigWinOver.
            m_timerFake = gameObject.AddComponent(typeof(UTimer_Test.DelayTimer)) as DelayTimer;
        }

        /// <summary>
        /// Must follow Awake and precede SetUnitResult, because StartColor fills m_arybSplashBall,
        /// which later loops index by cell.
        /// </summary>
        public void Initial(Public.CGameControlMgr _GameControlMgr) {
            m_ControllerMgr = _GameControlMgr;
            StartColor();
            m_PlateChangeEffect.setArray(6, 6, m_arrJumpEffect);
            m_SoundMgr.PlayBGMusic();
        }

        /// <summary>
        /// Re-parents the win display under m_Main at the origin with unit scale and registers
        /// AddScoreEnd as its callback. RunBigWin uses m_ShowScore for wins below 30 times the bet.
        /// </summary>
        public void SetWinEffect(GameObject _go) {
            Transform _t;
            _t = _go.transform;
            _t.SetParent(m_Main);
            _t.localScale = new Vector3(1f, 1f, 1f);
            _t.localPosition = new Vector3(0f, 0f, 0f);
            Public.ComboScore _ShowScore = _go.GetComponent(typeof(Public.ComboScore)) as Public.ComboScore;
            m_ShowScore = _ShowScore;
            m_ShowScore.setCallBack(AddScoreEnd);
        }

        /// <summary>
        /// Places the big-win display one level above m_Main; RunBigWin uses it for wins of at
        /// least 30 times the bet.
        /// </summary>
        public void SetBigWin(GameObject _go) {
            Transform _t;
            _t = _go.transform;
            _t.SetParent(m_Main.parent);
            _t.localScale = new Vector3(1f, 1f, 1f);
            _t.localPosition = new Vector3(0f, 0f, 0f);
            Public.CGameControlBigWin _BigWin = _go.GetComponent(typeof(Public.CGameControlBigWin)) as Public.CGameControlBigWin;
            m_BigWin = _BigWin;
        }

        private void Update() {
            // JumpEffect has no Update of its own, so its animation advances only through these
            // UpdateRun calls.
            for (int i = 0; i < m_arrJumpEffect.Length; ++i) {
                m_arrJumpEffect[i].UpdateRun();
            }

            switch (m_ePlateState) {
                case EPlateState.IDLE:
                    if (m_bLogin) {
                        InitShow();
                    }
                    break;
                case EPlateState.SHOW:
                    // Stays in SHOW until RunStop case 0 has received all 36 fill callbacks.
                    m_PlateChangeEffect.Show(m_arrJumpEffect);
                    break;
                case EPlateState.ROUNDSTART:
                    // A 0.5 s pause before lines are checked; at 60 fps that is about 30 frames.
                    if (m_fDelayTIme < 0.5f) {
                        m_fDelayTIme += Time.deltaTime;
                    } else {
                        m_fDelayTIme = 0f;
                        m_ePlateState = EPlateState.CHECKLINE;
                    }
                    break;
                case EPlateState.CHECKLINE:
                    // A match moves the state to DOANIMATION through setSplashUnit, and no match
                    // moves it to COMPLETE, so JudgeLine runs only once per check.
                    JudgeLine();
                    break;
                case EPlateState.DOANIMATION:
                    // Runs once; after this the round continues through callbacks into
                    // NonSplashGoNext and RunStop.
                    ShowLine();
                    m_ePlateState = EPlateState.IDLE;
                    break;
                case EPlateState.COMPLETE:
                    RunBigWin();
                    m_ePlateState = EPlateState.IDLE;
                    break;
            }
        }

        /// <summary>
        /// Dispatches progress codes 0 to 7: finished-unit counting, the bonus and drop start,
        /// stage advance, score completion and one-shot sounds.
        /// </summary>
        void NonSplashGoNext(int _nCallBackType) {
            switch (_nCallBackType) {
                case 0:
                    m_iNonCloseSplashCount += 1;
                    // Fires once every unmatched cell is accounted for, including those carried
                    // over as still open. Example: with 4 matched cells, 32 must be counted; if 2
                    // of them are at stage 3, those 2 are closed and m_iOpenOverCount becomes 30,
                    // so the next trigger needs only 2 more reports.
                    if (m_iNonCloseSplashCount + m_iOpenOverCount == MAX_UNIT - m_iSplashCount) {
                        int iSkipCount = 0, unit = 0;
                        for (int i = 0; i < MAX_UNIT; ++i) {
                            unit = m_DollUnit[i].iCurrentStage;

                            // Unmatched cells at stage 3 are closed: their stage goes back to 0
                            // and bCloseSplash makes them drop along with the matched cells.
                            if (!m_DollUnit[i].bSplash && unit == 3) {
                                m_DollUnit[i].TickNotSplash(unit);
                                m_DollUnit[i].iCurrentStage = 0;
                                m_DollUnit[i].bCloseSplash = true;
                                iSkipCount++;
                            }
                        }

                        m_iOpenOverCount = m_iNonCloseSplashCount - iSkipCount;
                        m_iNonCloseSplashCount = 0;

                        // With nothing closed there is nothing to wait for, so the drop phase
                        // starts at once.
                        if (iSkipCount == 0) {
                            NonSplashGoNext(1);
                        }       
                    }

                    break;
                case 1:
                    // Handles one bonus cell at a time: the first closed cell with color 0 becomes
                    // matched and the BonusDoll moves to it. OnBonusOver re-enters this case for
                    // the next one.
                    for (int i = 0; i < MAX_UNIT; ++i) {
                        if (m_DollUnit[i].bCloseSplash && m_DollUnit[i].iCurrentColor == 0) {
                            m_DollUnit[i].bCloseSplash = false;
                            m_DollUnit[i].bSplash = true;

                            m_BonusDoll.MoveDollPos(m_arrJumpEffect[i].transform.localPosition, i);

                            return;
                        }
                    }

                    m_bPlaySound = true;
                    // When no bonus cell remains, each matched or closed cell is queued in
                    // m_arrNextUnit and jumps with code 1, which RunStop handles as the drop.
                    for (int i = 0; i < MAX_UNIT; ++i) {
                        if (!m_DollUnit[i].bSplash && !m_DollUnit[i].bCloseSplash) continue;

                        m_arrNextUnit.Add(i);
                        m_arrJumpEffect[i].Jump(1);
                    }

                    break;
                case 2:
                    // Advances each cell that is neither matched nor closed by one stage, up to 3,
                    // and then loads the next result slice.
                    for (int i = 0; i < MAX_UNIT; ++i) {
                        if (m_arybSplashBall[i]) continue;
                        if (m_DollUnit[i].bCloseSplash) continue;

                        int un = m_DollUnit[i].iCurrentStage;
                        if (3 > un) {
                            m_DollUnit[i].NextStage(un);
                        }

                        // un is the stage before advancing, so un + 1 == 3 means this cell has
                        // just reached stage 3.
                        if (un + 1 == 3)
                            m_iCloseSplashCount += 1;
                    }

                    SetNextResult(m_iComboCount);
                    break;
                case 3:
                    // Once there are as many reports as matched cells, the step's score goes to
                    // the controller and the counter restarts.
                    m_iStretchOverCount++;

                    if (m_iSplashCount == m_iStretchOverCount) {
                        m_SoundMgr.PlaySound(7, false, 0.7f);
                        AddScoreEnd();
                        int _iWinMoney = (int)(m_iWinScore);
                        m_ControllerMgr.setTotalWin(_iWinMoney);
                        m_iStretchOverCount = 0;
                    }

                    break;
                case 4:
                    m_LineShower.Hide();
                    m_bPlaySound = true;

                    for (int i = 0; i < MAX_UNIT; ++i) {
                        if (m_DollUnit[i].bSplash || m_DollUnit[i].bCloseSplash) continue;

                        m_DollUnit[i].TickNotSplash(m_DollUnit[i].iCurrentStage);
                    }

                    break;
                case 5:
                    break;
                case 6: //轉動音效
                    // Plays only while m_bPlaySound is armed, so repeated reports in one batch
                    // give one sound.
                    if (m_bPlaySound) {
                        m_SoundMgr.PlaySound(5, false);
                        m_bPlaySound = false;
                    }
                    break;
                case 7://累加音效
                    if (m_bPlaySound) {
                        m_SoundMgr.PlaySound(8, false);
                        m_bPlaySound = false;
                    }
                    break;
            }
        }

        /// <summary>
        /// Hides the drawn lines and calls TickNotSplash with the current stage on each cell that
        /// is neither matched nor closed. It is also registered as ComboScore's callback in
        /// SetWinEffect.
        /// </summary>
        public void AddScoreEnd() {
            m_LineShower.Hide();
            m_bPlaySound = true;

            for (int i = 0; i < MAX_UNIT; ++i) {
                if (m_DollUnit[i].bSplash || m_DollUnit[i].bCloseSplash) continue;

                m_DollUnit[i].TickNotSplash(m_DollUnit[i].iCurrentStage);
            }
        }

        /// <summary>
        /// Each callback hands out one color in a fixed order; the order does not depend on which
        /// cell called.
        /// </summary>
        private void RunStop(int nIndex) {
            switch (nIndex) {
                case 0:// 洗牌
                    // Callback k colors cell m_arriChange[k] from m_arriParse; for example, the
                    // first callback colors cell 5.
                    m_DollUnit[m_arriChange[m_iChangedDoll]].setCurrentDoll(m_arriParse[m_arriChange[m_iChangedDoll]]);
                    m_iChangedDoll++;
                    // After all 36 fill callbacks the round pauses in ROUNDSTART before lines are
                    // checked.
                    if (m_iChangedDoll == MAX_UNIT) {
                        m_fDelayTIme = 0;
                        m_ePlateState = EPlateState.ROUNDSTART;
                        m_iChangedDoll = 0;
                    }
                    break;
                case 1: // 下沉
                    if (m_bPlaySound) {
                        m_SoundMgr.PlaySound(2, false);
                        m_bPlaySound = false;
                    }
                    // Drop callback k colors cell m_arrNextUnit[k] from m_arriNextParse.
                    m_DollUnit[m_arrNextUnit[m_iChangedDoll]].setCurrentDoll(m_arriNextParse[m_arrNextUnit[m_iChangedDoll]]);
                    m_iChangedDoll++;

                    if (m_iChangedDoll == m_arrNextUnit.Count) {
                        // After this both fields reference one array, so later SetNextResult
                        // writes also change m_arriParse and what GetUnitColor returns.
                        m_arriParse = m_arriNextParse;
                        // Reset comes after the last use of m_arrNextUnit, because it clears that
                        // list; it also increments m_iComboCount for the next slice.
                        Reset();
                        m_fDelayTIme = 0;
                        m_ePlateState = EPlateState.ROUNDSTART;
                    }
                    break;
            }
        }

        /// <summary>
        /// Stops the background music and reports code 0 through the callback stored by
        /// setCallBack.
        /// </summary>
        private void BonusAniOver(int index) {
            m_SoundMgr.DestroyBGMusic();
            m_EndCallBack(0);
        }

        /// <summary>
        /// Only the delegate is stored.
        /// </summary>
        public void setCallBack(EndCallBack _CallBack, int i) {
            m_EndCallBack = _CallBack;
        }

        public void setData(byte[] _byteAryData) {
            m_byteAryData = _byteAryData;
        }

        /// <summary>
        /// Restores the music, hides the bonus doll and adds the bonus to both the bonus and total
        /// money. It then reports the bonus to the controller and re-enters NonSplashGoNext case 1
        /// to find the next bonus cell or start the drop.
        /// </summary>
        public void OnBonusOver(int _iBonusScore) {
            m_SoundMgr.PlayBGMusic();
            m_BonusDoll.gameObject.SetActive(false);
            m_iBonusMoney += _iBonusScore;
            m_iTotalMoney += _iBonusScore;
            m_ControllerMgr.setTotalWin(_iBonusScore);
            NonSplashGoNext(1);
        }

        //data
        public void SetUnitResult(List<int> parse) {
            // Keeps the caller's list by reference: the first 36 entries are the board, and later
            // 36-entry slices feed each drop. m_iComboCount is set to 0 and Reset raises it to 1,
            // so the first drop reads entries 36 to 71.
            m_SoundMgr.PlaySound(6, false);
            m_iComboCount = 0;
            Reset();
            m_arrUnitColor = parse;
            for (int i = 0; i < MAX_UNIT; ++i) {
                m_arriParse[i] = m_arrUnitColor[i];
            }
            m_ePlateState = EPlateState.SHOW;
        }

        /// <summary>
        /// Server-side total, used only in PrintTest's comparison and cleared when a round ends
        /// with no match.
        /// </summary>
        public void IdentifyMoney(int _iMoney) {
            m_iServerScore = _iMoney;
        }


        //data
        public int[] GetUnitColor {
            // Returns the internal array itself, so callers see later changes and can modify it.
            get {
                return m_arriParse;
            }
        }

        /// <summary>
        /// setSplashUnit is the only setter of these match flags, which JudgeLine counts after the
        /// line checks.
        /// </summary>
        public void setSplashUnit(int _nUnit) {
            m_arybSplashBall[_nUnit] = true;
            m_DollUnit[_nUnit].Tick();// 消除 
            m_DollUnit[_nUnit].bSplash = true;//消除旗標
            m_bPlaySound = true;
            m_ePlateState = EPlateState.DOANIMATION;
        }

        /// <summary>
        /// m_iLineIndex counts the recorded lines and bounds the loop in ShowLine.
        /// </summary>
        public void AddLine(Line _Line) {
            m_aryShowLine.Add(_Line);

            m_iLineIndex++;
        }

        public void AddScore(int _nScore) {
            // Reset folds this into m_iTotalMoney, and NonSplashGoNext case 3 reports it to the
            // controller.
            m_iWinScore += _nScore;
        }

        /// <summary>
        /// Gives the board a starting pattern cycling 1 to 5: unit 0 gets 1, unit 4 gets 5, unit 5
        /// gets 1 again and unit 35 gets 1. It also appends one false flag per cell, so calling it
        /// again appends another 36.
        /// </summary>
        void StartColor() {
            m_bLogin = true;

            int iColor = 1;
            for (int i = 0; i < MAX_UNIT; ++i) {
                    m_DollUnit[i].setCurrentDoll(iColor);
                iColor++;

                if (iColor > 5)
                    iColor = 1;

                m_arybSplashBall.Add(false);
            }

        }

        private void SetNextResult(int ComboCount) {
            for (int i = 0; i < MAX_UNIT; ++i) {
                // Entry i comes from index i + 36 * ComboCount, so combo 2 reads indices 72 to 107
                // and the list must be at least that long.
                m_arriNextParse[i] = m_arrUnitColor[i + (MAX_UNIT * ComboCount)];
            }
        }

        /// <summary>
        /// Rechecks the whole board: it clears match flags and old lines, passes the bet to
        /// LineCheck, applies 26 rules with this plate as the target, then counts the flagged
        /// cells.
        /// </summary>
        private void JudgeLine() {
            m_iSplashCount = 0;
            m_LineCheck.setBetMoney(m_ControllerMgr._iBetMoney);

            for (int i = 0; i < MAX_UNIT; ++i)
                m_arybSplashBall[i] = false;

            while (m_aryShowLine.Count > 0) {
                GameObject.Destroy(m_aryShowLine[0]);
                m_aryShowLine.RemoveAt(0);
            }

            m_aryShowLine.Clear();
            m_iLineIndex = 0;

            // m_LineRule.m_LineRule must hold at least 26 rules.
            for (int i = 0; i < 26; ++i) {
                m_LineCheck.CheckLine(m_LineRule.m_LineRule[i], this);
            }

            for (int i = 0; i < MAX_UNIT; ++i) {
                if (m_arybSplashBall[i])
                    m_iSplashCount += 1;
            }

            // No match ends the round: COMPLETE is set and the per-round money totals start again
            // from 0.
            if (m_iSplashCount == 0) {
                OnComplete();
                m_iTotalMoney = 0;
                m_iBonusMoney = 0;
                m_iServerScore = 0;
            }
        }

        /// <summary>
        /// Prepares the next drop or round: it folds m_iWinScore into m_iTotalMoney, clears
        /// per-step counters, cell flags and m_arrNextUnit, increments m_iComboCount and stops the
        /// IDLE re-show.
        /// </summary>
        void Reset() {
            m_iTotalMoney += m_iWinScore;
            m_iWinScore = 0;
            m_arrNextUnit.Clear();
            m_iComboCount += 1;
            m_iCloseSplashCount = 0;
            m_iSplashCount = 0;
            m_iStretchOverCount = 0;
            m_bLogin = false;
            m_iNonCloseSplashCount = 0;
            m_iOpenOverCount = 0;
            m_iChangedDoll = 0;
            m_PlateChangeEffect.iJumpCount = 0;

            for (int i = 0; i < MAX_UNIT; ++i) {
                m_arybSplashBall[i] = false;
                m_DollUnit[i].bCloseSplash = false;
                m_DollUnit[i].bSplash = false;
            }
        }

        private void OnComplete() {
            m_ePlateState = EPlateState.COMPLETE;
        }

        /// <summary>
        /// Logs a mismatch line with the packet when server score plus bonus differs from
        /// m_iTotalMoney, and otherwise logs the total.
        /// </summary>
        void PrintTest() {
            string szDate = System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");

            if ((m_iServerScore + m_iBonusMoney) != m_iTotalMoney) {
                CFileManager.GetInstance().WriteOrdinaryTestFile(true, szDate +
                    " Game016Service 分數錯誤!正確：" + (m_iServerScore + m_iBonusMoney) + "錯誤：" + m_iTotalMoney +
                   " [Game] Packet:" + CArrays.ToString(m_byteAryData), "GameDataLog");
            } else {
                DebugMgr.Log("此局結束," + m_iTotalMoney);
                CFileManager.GetInstance().WriteOrdinaryTestFile(true, szDate + " Game016Service 此局結束," + m_iTotalMoney, "GameDataLog");
            }
        }

        /// <summary>
        /// A win of 0 or less plays the sound and sets a 1.5 s end delay; any other win sets 0.5 s.
        /// With a bet of 10, a win of 300 goes to the big-win display and 299 goes to ComboScore,
        /// and both paths end in RunBigWinOver.
        /// </summary>
        void RunBigWin() {
            if (m_ControllerMgr.iWinMoney <= 0) {
                m_SoundMgr.PlaySound(3, false);
                m_fEndDelay = 1.5f;
            }
            else
                m_fEndDelay = 0.5f;

            if (m_ControllerMgr.iWinMoney >= m_ControllerMgr._iBetMoney * 30) {
                m_BigWin.showBigWinMoney(m_ControllerMgr.iWinMoney, m_ControllerMgr._iBetMoney, m_unityactionBigWin);
                m_ControllerMgr.readyShareMessage();
            }
            else
                m_ShowScore.showYouWin(m_ControllerMgr.iWinMoney, RunBigWinOver);
        }

        /// <summary>
        /// Calls the controller's startWashPoint after m_fEndDelay seconds.
        /// </summary>
        void RunBigWinOver() {
                m_timerFake.DelayTimeToDo(m_fEndDelay, m_ControllerMgr.startWashPoint);
        }

        /// <summary>
        /// Plays the line sound and draws each recorded line with its stored position, start,
        /// amount and color.
        /// </summary>
        void ShowLine() {
            m_SoundMgr.PlaySound(4, false);
            for (int i = 0; i < m_iLineIndex; ++i)
                m_LineShower.Show(m_aryShowLine[i].m_iLinePos, m_aryShowLine[i].m_iStartPos, m_aryShowLine[i].m_iAmount, m_aryShowLine[i].m_iColor);
        }

        /// <summary>
        /// Update repeats this on every IDLE frame until Reset clears m_bLogin.
        /// </summary>
        void InitShow() {
            for (int i = 0; i < MAX_UNIT; ++i) {
                m_DollUnit[i].ShowColor(0.1f);
            }
        }
    }
}
