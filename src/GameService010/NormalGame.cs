/*
 * Plays one slot round as a state machine that Update advances each frame. START spins the five
 * bars, SET_DATA waits for round data, and STOP and EXPECT halt the bars. COUNTING and SHOW_LINE
 * present the win, then INTO_FREEGAME, END_FREEGAME and WASH_SCORE settle it until onWashScoreEnd
 * returns to NO_ACTION. Most setX methods zero m_fTimer before switching state, and the next
 * branch uses m_fTimer and m_iIndex to pace the bars one at a time. init must run first, since it
 * hooks startGame and onWashScoreEnd to the controller's events. While m_iFreeGameCount is above
 * zero, rounds repeat from stored free-game results without a server request.
 */
using UnityEngine;
using DG.Tweening;
using Public;
using UnityEngine.Events;
using UnityEngine.UI;
using Utility;

namespace GameService010
{
    public class NormalGame : MonoBehaviour
    {
        /// <summary>
        /// Round phases in the order Update normally walks them. EXPECT is entered only from STOP
        /// when the result has an expect line. WASH_SCORE follows END_FREEGAME even though it is
        /// declared before it.
        /// </summary>
        public enum ENormalGameState
        {
            NO_ACTION = 0,
            START,
            SET_DATA,
            STOP,
            EXPECT,
            COUNTING,
            SHOW_LINE,
            INTO_FREEGAME,
            WASH_SCORE,
            END_FREEGAME,
        }

        #region Public variable
        /// <summary>
        /// Current phase, which Update dispatches on every frame; NO_ACTION makes Update do nothing
        /// until startGame runs.
        /// </summary>
        public ENormalGameState m_eNormalGaneState;

        private CGameControlMgr m_ControllerMgr;

        [SerializeField] private CGameControlWinEffect m_WinEffect;

        [SerializeField] private CGameControlBigWin m_BigWin;
        [SerializeField] private float m_fEndDelay = 0.2f;
        private UnityAction m_unityactionWinEffect;
        private UnityAction m_unityactionBigWin;
        /// <summary>
        /// Added as a component in init and used by RunBigWinOver to call startWashPoint after
        /// m_fEndDelay seconds.
        /// </summary>
        private UTimer_Test.DelayTimer m_timerFake;


        #endregion

        #region Private variable

        /// <summary>
        /// Result of the current round. A paid spin replaces it in setSetData, and it is kept
        /// across that spin's free games, whose results are read from its m_listFreeGameResult.
        /// </summary>
        private RoundData m_RoundData;
        /// <summary>
        /// m_bAddScore and m_bShowLine make SHOW_LINE do its line display and its score display
        /// once each; onAddScoreEnd clears both.
        /// </summary>
        private bool m_bAddScore = false;
        private bool m_bShowLine = false;
        /// <summary>
        /// Keeps WASH_SCORE from calling RunBigWin more than once per round; it is cleared in
        /// onWashScoreEnd.
        /// </summary>
        private bool m_bWashPoint = false;
        /// <summary>
        /// Set once the expect effect has been shown in EXPECT, so the bar-idle wait and showExpect
        /// are skipped on later frames.
        /// </summary>
        private bool m_bshowExpect = false;
        /// <summary>
        /// Set from outside through _bCanShowScore. When there are winning lines, SHOW_LINE waits
        /// for it before showing the amount, then clears it.
        /// </summary>
        private bool m_bCanShowScore = false;
        /// <summary>
        /// Free games still to play; 0 means the next spin is a paid one that needs new server
        /// data.
        /// </summary>
        private int m_iFreeGameCount = 0;
        private int m_iIndex = 0;
        /// <summary>
        /// Position in m_listFreeGameResult of the next free game; it is reset to 0 when a paid
        /// round starts.
        /// </summary>
        private int m_iFreeGameIndex = 0;
        private float m_fTimer = 0;
        /// <summary>
        /// Sum of the win amounts shown this round, including free games. PrintTest compares it
        /// with the server total, and RunBigWin zeroes it.
        /// </summary>
        private int m_iAllWinMoney = 0;
        private static float fSPEED;
        #endregion
        [SerializeField]
        public GameObject m_pLineObj;
        [SerializeField]
        private GameObject m_pSpriteGroup;

        public bool _bCanShowScore
        {
            get { return m_bCanShowScore; }
            set { m_bCanShowScore = value; }
        }

        #region public method

        /// <summary>
        /// The SpriteGroup copy is created before the particles' Init, so their scene search can
        /// find it. m_ControllerMgr is only taken from the argument when it is still null.
        /// </summary>
        public void init(CGameControlMgr _GameControlMgr)
        {
            if (null != m_pSpriteGroup)
            {
                GameObject go = Instantiate(m_pSpriteGroup, this.transform);
            }
            if (null == m_ControllerMgr)
                m_ControllerMgr = _GameControlMgr;

            m_ControllerMgr.onStartGame.AddListener(startGame);
            m_ControllerMgr.onWashScoreEnd.AddListener(onWashScoreEnd);

            if (null != m_pLineObj)
            {
                // The line prefab goes under the Canvas child, and its LinePosData is published on
                // GameService010Main so SHOW_LINE and INTO_FREEGAME can draw and clear routes.
                GameObject go = Instantiate(m_pLineObj, this.transform.Find("Canvas"));
                GameService010Main.Instance.m_LinePosData = go.GetComponent<LinePosData>();
            }



            m_timerFake = gameObject.AddComponent(typeof(UTimer_Test.DelayTimer)) as UTimer_Test.DelayTimer;

            // One particle per slot bar; the loop assumes five entries in m_particleMoving.
            for (int i = 0; i < 5; ++i)
            {
                GameService010Main.Instance.m_particleMoving[i].Init();
            }

            GameService010Main.Instance.m_displayObj.Init();
        }

        public void InitPlayBGM()
        {
            SoundMgr.Instance.PlayBGMusic();
        }

        /// <summary>
        /// Reparents a win-effect object under this object's Canvas child with unit scale at the
        /// origin, and keeps its CGameControlWinEffect for SHOW_LINE.
        /// </summary>
        public void SetWinEffect(GameObject _go)
        {
            Transform _transform = _go.transform;
            _transform.SetParent(this.transform.Find("Canvas"));
            _transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            _transform.localPosition = new Vector3(0, 0, 0);

            CGameControlWinEffect GameControlWinEffect = _go.GetComponent(typeof(CGameControlWinEffect)) as CGameControlWinEffect;
            m_WinEffect = GameControlWinEffect;
        }

        /// <summary>
        /// Works like SetWinEffect, but reparents under this object's parent rather than the
        /// Canvas, and keeps the CGameControlBigWin used by RunBigWin.
        /// </summary>
        public void SetBigWin(GameObject _go)
        {
            Transform _transform = _go.transform;
            _transform.SetParent(this.transform.parent);
            _transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            _transform.localPosition = new Vector3(0, 0, 0);

            CGameControlBigWin GameControlBigWin = _go.GetComponent(typeof(CGameControlBigWin)) as CGameControlBigWin;
            m_BigWin = GameControlBigWin;
        }
        #endregion

        #region cycle callback

        /// <summary>
        /// The callbacks are built once here and handed to the win effect and big win displays
        /// every round.
        /// </summary>
        private void Start()
        {
            m_unityactionWinEffect = new UnityAction(onAddScoreEnd);
            m_unityactionBigWin = new UnityAction(RunBigWinOver);
        }

        private void Update()
        {
            if (m_eNormalGaneState == ENormalGameState.NO_ACTION)
                return;
            else if (m_eNormalGaneState == ENormalGameState.START)
            {
                // Starts one bar per 0.1 s. With m_fTimer at 0 from startGame, the first bar
                // starts on the first frame, and adding rather than setting keeps the spacing even
                // when a frame overshoots.
                m_fTimer -= Time.deltaTime;
                if (m_fTimer <= 0.0f)
                {
                    if (m_iIndex < GameService010Main.Instance.m_arrSlotBar.Length)
                    {
                        GameService010Main.Instance.m_arrSlotBar[m_iIndex].setRun();
                        m_fTimer += 0.1f;
                        m_iIndex++;
                    }
                }

                // A paid spin moves on only when the server has flagged its data ready, while a
                // free game moves on at once because its result is already stored. The flag is
                // cleared so the next paid spin waits for fresh data.
                if (m_iIndex >= GameService010Main.Instance.m_arrSlotBar.Length)
                {
                    if (m_iFreeGameCount == 0 && GameService010Main.Instance._bServerAlready)
                    {
                        setSetData();
                        GameService010Main.Instance._bServerAlready = false;
                    }
                    else if (m_iFreeGameCount > 0)
                    {
                        setSetData();
                        GameService010Main.Instance._bServerAlready = false;
                    }
                }
            }
            else if (m_eNormalGaneState == ENormalGameState.SET_DATA)
            {
                m_fTimer += Time.deltaTime;
                // Keeps the bars spinning for at least 0.5 s and until RoundData reports
                // m_bFinifshCount.
                if (m_RoundData.m_bFinifshCount && m_fTimer >= 0.5f)
                {
                    setStop();
                }
            }
            else if (m_eNormalGaneState == ENormalGameState.STOP)
            {
                // The countdown runs at 2.5 times real time, so the 0.6 added per bar spaces the
                // stops about 0.24 s apart.
                m_fTimer -= Time.deltaTime * 2.5f;

                int iExpect = m_RoundData.m_FinalResult.m_iExceptLine;

                if (m_fTimer <= 0.0f && m_iIndex < GameService010Main.Instance.m_arrSlotBar.Length)
                {
                    // With an expect line, bar 4 - iExpect is slowed and the state moves to EXPECT
                    // without advancing m_iIndex. For example, iExpect 2 stops bars 0 and 1
                    // normally, then bar 2 starts the expect sequence. iExpect 0 means every bar
                    // stops here.
                    if (iExpect != 0 && m_iIndex == (4 - iExpect))
                    {
                        GameService010Main.Instance.m_arrSlotBar[m_iIndex].setSlowdown();
                        setExpect();
                    }
                    else
                    {
                        GameService010Main.Instance.m_arrSlotBar[m_iIndex].setSlowdown();
                        m_fTimer += 0.6f;
                        m_iIndex++;
                    }
                }

                if (m_iIndex >= GameService010Main.Instance.m_arrSlotBar.Length)
                {
                    setCounting();
                }
            }
            else if (m_eNormalGaneState == ENormalGameState.EXPECT)
            {
                // Waits until the expect bar has stopped before showing the effect; once
                // m_bshowExpect is set, this wait is skipped.
                int scanBarNumb = 4 - m_RoundData.m_FinalResult.m_iExceptLine;

                if (GameService010Main.Instance.m_arrSlotBar[scanBarNumb].m_eSlotState != SlotBar.ESlotState.IDLE && !m_bshowExpect)
                    return;

                m_fTimer -= Time.deltaTime;
                // First pass only: shows particles on the bars after the expect bar and highlights
                // the expect cells. It then moves m_iIndex to the next bar, which waits on the 2.0
                // s set by setExpect.
                if (!m_bshowExpect)
                {
                    m_bshowExpect = true;
                    showExpect(m_iIndex);
                    SoundMgr.Instance.PlaySound(SoundMgr.Instance.m_clipNGCast, 1.0f);
                    m_iIndex++;
                }
                // The remaining bars stop one per countdown, each turning off its particle and
                // resetting the countdown to 1.5 s.
                if (m_fTimer <= 0.0f && m_iIndex < GameService010Main.Instance.m_arrSlotBar.Length)
                {
                    GameService010Main.Instance.m_arrSlotBar[m_iIndex].setSlowdown();
                    GameService010Main.Instance.m_particleMoving[m_iIndex].closeParticle();
                    m_iIndex++;

                    m_fTimer = 1.5f;
                }
                else if (m_fTimer <= 0.0f && m_iIndex >= GameService010Main.Instance.m_arrSlotBar.Length)
                {
                    // After the last bar, m_fTimer is set to 1.5 after setCounting has zeroed it;
                    // COUNTING resets it again once all bars are idle.
                    m_bshowExpect = false;
                    setCounting();
                    m_fTimer = 1.5f;
                }
                else
                {
                    // On frames where nothing fires, the countdown is decreased a second time. It
                    // therefore runs at roughly twice real time, so 1.5 s lasts about 0.75 s.
                    m_fTimer -= Time.deltaTime;
                }
            }
            else if (m_eNormalGaneState == ENormalGameState.COUNTING)
            {
                m_fTimer += Time.deltaTime;

                // checkSlotState also clears the expect effects and zeroes m_fTimer each time it
                // finds all bars idle.
                if (!checkSlotState())
                    return;

                if(!m_RoundData.checkDesk())
                {

                }

                if(!m_RoundData.checkMoney())
                {

                }

                // Moves on only when both RoundData checks pass; otherwise COUNTING repeats on the
                // next frame.
                if (m_RoundData.checkDesk() && m_RoundData.checkMoney())
                {
                    setShowLine();
                }
            }
            else if (m_eNormalGaneState == ENormalGameState.SHOW_LINE)
            {
                // A round with no win skips straight to setIntoFreeGame.
                if (m_RoundData.m_FinalResult.m_iWinMoney > 0)
                {
                    if (!m_bAddScore)
                    {
                        if (!m_bShowLine)
                        {
                            SoundMgr.Instance.PlaySound(SoundMgr.Instance.m_clipNGIcon, 1.0f);
                            // The 15 cells are numbered row by row over five bars: cell i is bar i
                            // % 5, row i / 5, so cell 7 is bar 2, row 1. Winning cells get a line
                            // frame and the rest are grayed.
                            for (int i = 0; i < 15; ++i)
                            {
                                if (m_RoundData.m_FinalResult.m_arrIconIndex[i])
                                    GameService010Main.Instance.m_displayObj.openLine(i);
                                else
                                    GameService010Main.Instance.m_arrSlotBar[i % 5].m_listSlotUnit[i / 5].setGrayImage();
                            }

                            if (m_RoundData.m_FinalResult.m_listWinLin.Count > 0)
                            {
                                GameService010Main.Instance.m_LinePosData.showRoute(m_RoundData.m_FinalResult.m_listWinLin);
                                SoundMgr.Instance.PlaySound(SoundMgr.Instance.m_clipNGLine, 1.0f);
                            }

                            m_bShowLine = true;
                        }
                        else
                        {
                            // With winning lines, the amount waits for m_bCanShowScore; without
                            // lines, it is shown at once. Either way, m_bAddScore blocks repeats
                            // until onAddScoreEnd, which is passed to showEarnMoney, runs.
                            if (m_bCanShowScore)
                            {
                                m_WinEffect.showEarnMoney(m_RoundData.m_FinalResult.m_iWinMoney, m_unityactionWinEffect, 2.0f);

                                m_ControllerMgr.setTotalWin(m_RoundData.m_FinalResult.m_iWinMoney);
                                m_iAllWinMoney += m_RoundData.m_FinalResult.m_iWinMoney;

                                SoundMgr.Instance.PlaySound(SoundMgr.Instance.m_clipNGWin, 0.7f);
                                m_bCanShowScore = false;
                                m_bAddScore = true;
                            }
                            else if (!m_bCanShowScore && m_RoundData.m_FinalResult.m_listWinLin.Count == 0)
                            {
                                m_WinEffect.showEarnMoney(m_RoundData.m_FinalResult.m_iWinMoney, m_unityactionWinEffect, 2.0f);

                                m_ControllerMgr.setTotalWin(m_RoundData.m_FinalResult.m_iWinMoney);
                                m_iAllWinMoney += m_RoundData.m_FinalResult.m_iWinMoney;

                                SoundMgr.Instance.PlaySound(SoundMgr.Instance.m_clipNGWin, 0.7f);

                                m_bAddScore = true;
                            }
                        }
                    }
                }
                else
                {
                    setIntoFreeGame();
                }
            }
            else if (m_eNormalGaneState == ENormalGameState.INTO_FREEGAME)
            {
                // Waits for the line route display to report that it has ended.
                if (!GameService010Main.Instance.m_LinePosData._bOnShowEnd)
                    return;


                // With free games left and no animation playing, clears the cell and route lines
                // and spins again; startGame then skips the server request.
                if (m_iFreeGameCount > 0)
                {
                    if (!GameService010Main.Instance._bOnAnimation)
                    {
                        for (int i = 0; i < 15; i++)
                            GameService010Main.Instance.m_displayObj.closeLine(i);

                        GameService010Main.Instance.m_LinePosData.closeLine();
                        startGame();
                    }
                }

                // Also reached after a paid round without free games, so every round goes through
                // setEndFreeGame.
                if(0 == m_iFreeGameCount)
                {
                    GameService010Main.Instance.m_LinePosData.closeLine();
                    setEndFreeGame();
                }
            }
            else if(m_eNormalGaneState == ENormalGameState.END_FREEGAME)
            {
                // Waits for GameService010Main to leave free-game mode before settling.
                if (!GameService010Main.Instance._bIntoFreeGame)
                {
                    setWashScore();
                }
            }
            else if (m_eNormalGaneState == ENormalGameState.WASH_SCORE)
            {
                m_fTimer += Time.deltaTime;

                // Both branches do the same thing: they call RunBigWin once per round, guarded by
                // m_bWashPoint.
                if(m_RoundData.m_FinalResult.m_iWinMoney > 0)
                {
                    if (!m_bWashPoint)
                    {
                        m_bWashPoint = true;
                        RunBigWin();
                    }
                }
                else
                {
                    if (!m_bWashPoint)
                    {
                        m_bWashPoint = true;
                        RunBigWin();
                    }
                }
            }
        }

        #endregion 


        /// <summary>
        /// 取得伺服器封包內容
        /// </summary>
        public void setData(byte[] _byteAryData)
        {
            // Stores the raw packet on the shared server data object; this method neither parses
            // it nor sets _bServerAlready.
            GameService010Main.Instance.m_serverData.m_byteAryData = _byteAryData;
        }

        private void PrintTest()
        {
            // Writes a line to GameDataLog. On a mismatch between the server's total and
            // m_iAllWinMoney, it includes both values and the packet bytes; otherwise it writes
            // just the total.
            string sTime = System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
            if (GameService010Main.Instance.m_serverData._iWinMoney != m_iAllWinMoney)
            {
                CFileManager.GetInstance().WriteOrdinaryTestFile(true, sTime + " Game010Service 分數錯誤!正確：" + GameService010Main.Instance.m_serverData._iWinMoney
                    + "錯誤：" + m_iAllWinMoney + " [Game] Packet:" + CArrays.ToString(GameService010Main.Instance.m_serverData.m_byteAryData), "GameDataLog");
            }
            else
            {
                DebugMgr.Log("此局結束," + m_RoundData.m_FinalResult.m_iWinMoney);
                CFileManager.GetInstance().WriteOrdinaryTestFile(true, sTime + " Game010Service 此局結束," + m_iAllWinMoney, "GameDataLog");
            }
        }

        private void RunBigWin()
        {
            // The running total is cleared here, and the big-win test uses the controller's
            // iWinMoney instead.
            m_iAllWinMoney = 0;

            // A big win is 30 times the bet or more, so a bet of 1000 needs a win of 30000. Its
            // display gets RunBigWinOver as callback, while smaller wins call it directly.
            if (m_ControllerMgr.iWinMoney >= m_ControllerMgr._iBetMoney * 30)
            {
                m_BigWin.showBigWinMoney(m_ControllerMgr.iWinMoney, m_ControllerMgr._iBetMoney, m_unityactionBigWin);
                m_ControllerMgr.readyShareMessage();
            }
            else
            {
                RunBigWinOver();
            }
        }

        private void RunBigWinOver()
        {
            // Starts the wash after m_fEndDelay seconds, 0.2 by default; onWashScoreEnd,
            // registered in init, later returns this object to NO_ACTION.
            m_timerFake.DelayTimeToDo(m_fEndDelay, m_ControllerMgr.startWashPoint);
        }

        #region Private Method

        /// <summary>
        /// Resets pacing and enters START. Only a paid spin requests a result: online it sends a
        /// two-byte packet whose second byte is the bet divided by 1000 (bet 5000 gives 5), and
        /// offline it loads test data. Free spins only update the free-game text.
        /// </summary>
        public void startGame()
        {
            m_fTimer = 0.0f;
            m_iIndex = 0;
            m_eNormalGaneState = ENormalGameState.START;

            SoundMgr.Instance.PlayMusic(SoundMgr.Instance.m_clipNGRolling);

            if (m_iFreeGameCount == 0)
            {
                if (!m_ControllerMgr._bOffLine)
                {
                    byte[] _byteAryInitData = { 20, (byte)(m_ControllerMgr._iBetMoney / 1000) };
                    bool bRet = GameNetworkMgr.Current.su(_byteAryInitData);
                }
                else
                    GameService010Main.Instance.setTestServerData();
            }
            else
                GameService010Main.Instance.setFreeGameText(m_iFreeGameCount);
        }

        /// <summary>
        /// For a paid spin, a new RoundData replaces the old one. For a free spin, the next stored
        /// result and server data are copied in, one free game is consumed and the index advances.
        /// Free games won by the result are then added, so a free spin that awards more extends the
        /// run.
        /// </summary>
        private void setSetData()
        {
            m_fTimer = 0.0f;

            if (m_iFreeGameCount == 0)
            {
                m_RoundData = new RoundData();
                if (m_iFreeGameIndex != 0)
                    m_iFreeGameIndex = 0;
            }
            else
            {
                m_RoundData.m_FinalResult = m_RoundData.m_listFreeGameResult[m_iFreeGameIndex];
                GameService010Main.Instance.m_serverData.m_arrServerData = GameService010Main.Instance.m_serverData.m_FreeGameData[m_iFreeGameIndex];
                m_iFreeGameCount--;
                m_iFreeGameIndex++;
            }

            if (m_RoundData.m_FinalResult.m_FreeGameCount > 0)
                m_iFreeGameCount += m_RoundData.m_FinalResult.m_FreeGameCount;

            m_eNormalGaneState = ENormalGameState.SET_DATA;
        }

        private void setStop()
        {
            m_fTimer = 0.0f;
            // m_iIndex restarts at 0 so STOP stops the bars from the first one.
            m_iIndex = 0;
            m_eNormalGaneState = ENormalGameState.STOP;
        }

        private void setExpect()
        {
            // Unlike the other setters, the timer starts at 2.0, which is the wait before the bar
            // after the expect bar stops.
            m_fTimer = 2.0f;
            m_eNormalGaneState = ENormalGameState.EXPECT;
        }

        private void setCounting()
        {
            m_fTimer = 0.0f;

            // Stops the rolling loop started in startGame.
            SoundMgr.Instance.StopMusic(SoundMgr.Instance.m_clipNGRolling);

            m_eNormalGaneState = ENormalGameState.COUNTING;
        }

        private void setShowLine()
        {
            m_fTimer = 0.0f;
            m_eNormalGaneState = ENormalGameState.SHOW_LINE;
        }

        private void setIntoFreeGame()
        {
            m_fTimer = 0.0f;

            // Only when this result awarded free games does it show the counts and frame the cells
            // flagged in m_arrFreeGamePos.
            if (m_RoundData.m_FinalResult.m_FreeGameCount > 0)
            {

                GameService010Main.Instance.setFreeGameCount(m_iFreeGameCount, m_RoundData.m_FinalResult.m_FreeGameCount);

                for (int i = 0; i < 15; ++i)
                {
                    if (m_RoundData.m_FinalResult.m_arrFreeGamePos[i])
                        GameService010Main.Instance.m_displayObj.openLine(i);
                }

            }

            m_eNormalGaneState = ENormalGameState.INTO_FREEGAME;
        }

        private void setWashScore()
        {
            m_fTimer = 0.0f;
            m_eNormalGaneState = ENormalGameState.WASH_SCORE;
        }

        private void setEndFreeGame()
        {
            m_fTimer = 0.0f;
            GameService010Main.Instance.fadeOutFreeGame();
            m_eNormalGaneState = ENormalGameState.END_FREEGAME;
        }

        /// <summary>
        /// Bars after the given one get the moving particle and SetNormalMaxSpeed(false), and cells
        /// flagged in m_arrExpectPos shine, using the same i % 5, i / 5 layout.
        /// </summary>
        private void showExpect(int expect)
        {
            for (int i = expect + 1; i < 5; ++i)
            {
                GameService010Main.Instance.m_particleMoving[i].openParticle();
                GameService010Main.Instance.m_arrSlotBar[i].SetNormalMaxSpeed(false);
            }

            for (int i = 0; i < 15; ++i)
            {
                if (m_RoundData.m_FinalResult.m_arrExpectPos[i])
                    GameService010Main.Instance.m_arrSlotBar[i % 5].m_listSlotUnit[i / 5].openShine();
            }
        }

        /// <summary>
        /// Undoes showExpect on all five bars; since checkSlotState calls it whenever all bars are
        /// idle, it also runs after rounds with no expect.
        /// </summary>
        private void closeExpect()
        {
            for (int i = 0; i < 15; ++i)
            {
                if (m_RoundData.m_FinalResult.m_arrExpectPos[i])
                    GameService010Main.Instance.m_arrSlotBar[i % 5].m_listSlotUnit[i / 5].closeShine();
            }

            for (int i = 0; i < 5; ++i)
            {
                GameService010Main.Instance.m_arrSlotBar[i].SetNormalMaxSpeed(true);
            }
        }

        private void onAddScoreEnd()
        {
            // Index i + 5 * j uses the same cell layout as SHOW_LINE: bar i, row j.
            for(int i = 0; i < 5; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    GameService010Main.Instance.m_displayObj.closeLine(i + (5 * j));
                    GameService010Main.Instance.m_arrSlotBar[i].m_listSlotUnit[j].returnNormal();
                }
            }

            // Clearing both flags lets the next round's SHOW_LINE draw again; the round then moves
            // on to free-game handling.
            m_bAddScore = false;
            m_bShowLine = false;

            setIntoFreeGame();
        }

        /// <summary>
        /// Listener on the controller's onWashScoreEnd that clears m_bWashPoint and idles the state
        /// machine until the next startGame. Offline, it returns before the RoundData total check.
        /// </summary>
        private void onWashScoreEnd()
        {
            if (m_ControllerMgr._bOffLine)
            {
                m_bWashPoint = false;
                m_eNormalGaneState = ENormalGameState.NO_ACTION;
                return;
            }

            m_bWashPoint = false;
            m_eNormalGaneState = ENormalGameState.NO_ACTION;

            if (!m_RoundData.checkTotalWin())
            {

            }
        }

        /// <summary>
        /// Returns false while any of the five bars is not idle.
        /// </summary>
        private bool checkSlotState()
        {
            for (int i = 0; i < 5; ++i)
            {
                if (GameService010Main.Instance.m_arrSlotBar[i].m_eSlotState != SlotBar.ESlotState.IDLE)
                    return false;
            }

            m_fTimer = 0;
            closeExpect();

            return true;
        }

        /// <summary>
        /// These two methods stop and resume the normal background music around a big win.
        /// </summary>
        private void onEnterBigWin()
        {
            SoundMgr.Instance.StopMusic(SoundMgr.Instance.m_clipNGBgm);
        }

        private void onExitBigWin()
        {
            SoundMgr.Instance.PlayMusic(SoundMgr.Instance.m_clipNGBgm);
        }

        #endregion
    }
}
