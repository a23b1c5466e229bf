/*
 * Drives one spin of the slot game as a per-frame state machine. A start event sends the bet and
 * waits for the round data. Wild columns spin first, then the other columns start one by one and
 * are stopped either in turn or all together by the stop button. The result is then scored line by
 * line before a possible bonus and the wash-score step. Update reads m_eNormalGaneState each
 * frame, and the set... methods switch it, resetting the shared timer m_fTimer and cursor m_iIndex
 * as each phase needs. Callbacks for score roll end, bonus over, big-win exit and wash end release
 * the flags Update waits on, and Init must run first so the start, pause and wash-end events reach
 * this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Stores;

namespace GameService003
{
    public class NormalGame : MonoBehaviour
    {
        /// <summary>
        /// 遊戲狀態
        /// </summary>
        public enum ENormalGameState
        {
            NO_ACTION,      //啥事都不做                                 
            START,          //Memory給值
            ROLLING,        //UI表現
            SET_DATA,       //UI送值
            STOP,           //UI表演停止
            COUNTING,       //計算分數
            SHOW_LINE,      //顯示踹中的條線
            INTO_BONUS,     //進Bonus流程
            WASH_SCORE      //洗分
        }
        [HideInInspector]
        public NormalGame.ENormalGameState m_eNormalGaneState;
        /// <summary>
        /// Shared phase timer: it counts up in most phases but counts down in the automatic STOP
        /// path; each set... method resets it to 0.
        /// </summary>
        float m_fTimer;
        /// <summary>
        /// Lines still to show, counted down from the line count; the current line is
        /// listReturnAllLine[scoreLineNumber - 1], so lines play from last to first.
        /// </summary>
        int scoreLineNumber;
        /// <summary>
        /// Cursor into m_listNormalBar, used for starting columns in ROLLING and for slowing them
        /// in STOP; setRolling and setStop reset it to 0.
        /// </summary>
        int m_iIndex;
        int m_iBonusMoney;
        bool m_bHasBonus;
        bool m_bHasWildLine;
        /// <summary>
        /// True while the current line's markers are open and its earnings have not yet been added.
        /// </summary>
        bool m_bHasShowLine;
        bool m_bOpenStop;
        /// <summary>
        /// Set true for each spin in setRolling and cleared when a column starts under auto spin,
        /// so the stop button is offered only for manual spins.
        /// </summary>
        bool m_bWillOpenStop;
        bool m_bIsCheckedAuto;
        bool m_bFinishWashPoint;
        /// <summary>
        /// False from the start of a line's score roll until closeLine runs, so SHOW_LINE waits for
        /// the roll to finish.
        /// </summary>
        bool m_bCanAddScore = true;
        /// <summary>
        /// Set by OnClickStop; it picks the all-at-once stop path in STOP and is cleared there.
        /// </summary>
        bool m_bManual;
        RoundData m_RoundData;
        /// <summary>
        /// Indices of the non-wild columns in left-to-right order, rebuilt by setSetData for each
        /// spin.
        /// </summary>
        List<int> m_listNormalBar = new List<int>();
        int m_iEarnMoney;

        bool m_bTest;
        [SerializeField]
        GameObject m_prefebFGAni;
        [SerializeField]
        Transform m_tfFG;
        Animator m_aniFG;
        [SerializeField]
        GameObject m_prefebBGAni;
        [SerializeField]
        Transform m_tfBG;
        Animator m_aniBG;

        /// <summary>
        /// Subscribes to the game control's start, wash-end and pause events and creates the FG and
        /// BG animation objects.
        /// </summary>
        public void Init()
        {
            m_bTest = false;
            GameRoot.Instance.m_GameControl.onStartGame.AddListener(startGame);
            GameRoot.Instance.m_GameControl.onWashScoreEnd.AddListener(OnWashScoreEnd);
            GameRoot.Instance.m_GameControl.onPauseGame.AddListener(OnClickStop);

            InstantiateFGAni();
            InstantiateBGAni();
        }

        /// <summary>
        /// Spawns the FG animation prefab under m_tfFG, centred at unit scale, and keeps its
        /// Animator, which is triggered when wild columns land.
        /// </summary>
        private void InstantiateFGAni()
        {
            GameObject newObj = Instantiate(m_prefebFGAni, m_tfFG, false) as GameObject;
            RectTransform rt = newObj.GetComponent(typeof(RectTransform)) as RectTransform;

            rt.localPosition = Vector3.zero;
            rt.localScale = Vector3.one;
            m_aniFG = newObj.GetComponent(typeof(Animator)) as Animator;
        }

        private void InstantiateBGAni()
        {
            GameObject newObj = Instantiate(m_prefebBGAni, m_tfBG, false) as GameObject;
            RectTransform rt = newObj.GetComponent(typeof(RectTransform)) as RectTransform;

            rt.localPosition = Vector3.zero;
            rt.localScale = Vector3.one;
            m_aniBG = newObj.GetComponent(typeof(Animator)) as Animator;
        }

        /// <summary>
        /// Runs one step of the current phase each frame; each branch either waits on a flag or
        /// timer or calls a set... method to move on.
        /// </summary>
        void Update()
        {
            if (m_eNormalGaneState == ENormalGameState.NO_ACTION)
                return;

            if (m_eNormalGaneState == ENormalGameState.START)//幫Memory給值
            {
                // _bFinish is raised elsewhere once the round data has arrived; clearing it here
                // makes the next spin wait again.
                if (GameRoot.Instance._bFinish)
                {
                    setSetData();
                    GameRoot.Instance._bFinish = false;
                }
            }

            else if (m_eNormalGaneState == ENormalGameState.SET_DATA)//幫memory收值
            {
                m_fTimer += Time.deltaTime;
                
                // The wild columns were started in setSetData; after 0.5 s they are put in wild
                // mode and told to slow down, and the normal columns then begin rolling.
                if (m_bHasWildLine)
                {
                    if (m_fTimer > 0.5f)
                    {
                        for (int i = 0; i < 5; i++)
                        {
                            if (GameRoot.Instance.m_ServerData.m_bIsWild[i])
                            {
                                GameRoot.Instance.m_SlotBar[i].changeToWild();
                                GameRoot.Instance.m_SlotBar[i].setSlowdown();
                                if(m_aniFG != null)
                                    m_aniFG.SetTrigger("triPlay");
                            }
                        }
                        setRolling();
                    }
                }
                else
                {
                    setRolling();//所有column都給值後，進入轉動
                }
            }

            else if (m_eNormalGaneState == ENormalGameState.ROLLING)
            {
                m_fTimer += Time.deltaTime;

                // Normal columns start only after every wild column has landed in IDLE.
                if (!checkSlotBarState(true))
                    return;
                
                // Starts one more normal column whenever at least 0.1 s has passed since the last
                // one, in m_listNormalBar order.
                if (m_fTimer >= 0.1f)
                {
                    if (m_iIndex < m_listNormalBar.Count)
                    {
                        GameRoot.Instance.m_SlotBar[m_listNormalBar[m_iIndex]].setRun();
                        ++m_iIndex;
                        m_fTimer = 0f;
                        if(GameRoot.Instance.m_GameControl._bAutoSpin)
                        {
                            m_bWillOpenStop = false;
                        }
                    }
                    else
                    {
                        // After the last column starts, the timer runs from 0: at 0.5 s the stop
                        // button is shown once for a manual spin, and at 1.5 s all columns are
                        // stopped, hiding the button first if it is open.
                        if (m_fTimer > 0.5f && !m_bOpenStop && !m_bIsCheckedAuto)
                        {
                            if (m_bWillOpenStop)
                            {
                                if (!GameRoot.Instance.m_GameControl._bAutoSpin)
                                {
                                    GameRoot.Instance.m_GameControl.switchStopBtn(true);
                                    m_bOpenStop = true;
                                }
                            }
                            m_bIsCheckedAuto = true;//已檢查auto開了沒
                        }
                        else if(m_fTimer > 1.5f)//接著停止所有column
                        {
                            if(m_bOpenStop)
                            {
                                GameRoot.Instance.m_GameControl.switchStopBtn(false);
                                m_bOpenStop = false;
                            }
                            setStop();
                        }
                    }
                }
            }

            else if (m_eNormalGaneState == ENormalGameState.STOP)
            {
                // Slowing down needs the final symbols, so nothing happens until the round data is
                // complete.
                if (!m_RoundData._bHasDone)//若停止時data還未回傳
                    return;
                
                if (!m_bManual)//true--手動停輪(意即不是自動停的)
                {
                    // Automatic stop: setStop left the timer at 0, so the first column slows at
                    // once and each next one 0.1 s later; after the last one, scoring begins.
                    m_fTimer -= Time.deltaTime;
                    if (m_fTimer <= 0f)
                    {
                        if (m_iIndex < m_listNormalBar.Count)
                        {
                            GameRoot.Instance.m_SlotBar[m_listNormalBar[m_iIndex]].setSlowdown();
                            m_fTimer = 0.1f;
                            ++m_iIndex;
                        }
                        else
                        {
                            setCounting();//進入計分
                        }
                    }
                }
                else
                {
                    // Manual stop: every normal column slows in the same frame with a single stop
                    // sound.
                    for (int i = 0; i < m_listNormalBar.Count; i++)
                    {
                        GameRoot.Instance.m_SlotBar[m_listNormalBar[i]].setSlowdown();
                    }
                    SoundMgr.Instance.PlaySound(SoundMgr.Instance.m_audioStop);
                    m_bManual = false;

                    setCounting();
                }
            }

            else if (m_eNormalGaneState == ENormalGameState.COUNTING)//等停輪結束
            {
                m_fTimer += Time.deltaTime;

                // Scoring waits until all five columns are IDLE and then 0.5 s more.
                if (!checkSlotBarState())
                    return;

                if (m_fTimer > 0.5f)
                {
                    // When there are wild columns, one pass swaps them to the second wild sprite
                    // set, calls closeWild and resets the timer, so the line check runs 0.5 s
                    // later; the state moves on only when checkDisk returns true.
                    if (m_bHasWildLine)
                    {
                        for(int i=0;i<5;i++)
                        {
                            if (GameRoot.Instance.m_ServerData.m_bIsWild[i])
                            {
                                GameRoot.Instance.m_SlotBar[i].forceChangeToWild2();
                            }
                        }
                        m_RoundData.closeWild();                                                                               //算完旋轉線分數進入計分線流程
                        m_bHasWildLine = false;
                        m_fTimer = 0f;
                    }
                    else if (m_RoundData.checkDisk())//若有得分線
                    {
                        setShowLine();//--計中分線線表演 
                    }
                }
            }

            else if (m_eNormalGaneState == ENormalGameState.SHOW_LINE)//表演計分線
            {
                // Each line runs in three steps: its markers open with the win sound, on a later
                // frame its earnings start rolling, then closeLine (through OnAddScoreEnd) hides
                // it and steps to the previous line.
                if (scoreLineNumber > 0)
                {
                    if (m_bCanAddScore)
                    {
                        m_fTimer += Time.deltaTime;
                        
                        if (!m_bHasShowLine)//開啟線條是否開啟中
                        {
                            for (int i = 0; i < m_RoundData.listReturnAllLine[scoreLineNumber - 1].m_linePos.Count; i++)
                            {
                                DisplayObj.Instance.openLine(m_RoundData.listReturnAllLine[scoreLineNumber - 1].m_linePos[i]);
                            }
                            SoundMgr.Instance.PlaySound(SoundMgr.Instance.m_audioWin);
                            m_bHasShowLine = true;
                            m_fTimer = 0f;
                        }
                        else if (m_bHasShowLine && m_fTimer > 0f)//開啟線條結束，開始滾分
                        {
                            // Earnings are added once per line because m_bCanAddScore is cleared
                            // right after.
                            int iLineMoney = m_RoundData.listReturnAllLine[scoreLineNumber - 1].m_lineEarn;//拿得分線的金額
                            m_iEarnMoney += iLineMoney; 
                            GameRoot.Instance.m_WinEffect.showEarnMoney(iLineMoney, OnAddScoreEnd,1.5f);                 //計分
                            GameRoot.Instance.m_GameControl.setTotalWin(iLineMoney);
                            m_bCanAddScore = false;
                        }
                    }
                }
                else//--結束表演
                {
                    setIntoBonus();
                    return;
                }
            }

            else if (m_eNormalGaneState == ENormalGameState.INTO_BONUS)
            {
                // m_bHasBonus stays true until onBonusOver, so a running bonus holds this state.
                if (!m_bHasBonus)//BONUS?
                {
                    if (GameRoot.Instance.m_GameControl.iWinMoney > 0)//總贏分>0
                    {
                        // Under auto spin a win gets a 0.5 s pause before the wash step; otherwise
                        // the wash step starts at once.
                        if (GameRoot.Instance.m_GameControl._bAutoSpin)
                        {
                            m_fTimer += Time.deltaTime;
                            if (m_fTimer > 0.5f)
                            {
                                setWashScore();
                            }
                        }
                        else
                        {
                            setWashScore();
                        }
                    }
                    else
                    {
                        setWashScore();
                    }
                }
            }
            else if (m_eNormalGaneState == ENormalGameState.WASH_SCORE)
            {
                // m_bFinishWashPoint is set by OnWashScoreEnd, after which the game idles until
                // the next start.
                if (m_bFinishWashPoint)
                {
                    m_eNormalGaneState = ENormalGameState.NO_ACTION;
                }
            }
        }

        /// <summary>
        /// Unpacks bytes 1 to 8 of data into 16 four-bit values, high nibble first, so 0x3B gives 3
        /// then 11. The first 15 values are drawn as a 3-row by 5-column grid, with row j, column i
        /// at index 5 * j + i. A column whose three cells are all 11 is redrawn with wild sprites.
        /// All 16 values are returned, and data must hold at least 9 bytes.
        /// </summary>
        public int[] initNormalGame(ref byte[] data)
        {
            SoundMgr.Instance.PlayMusic(SoundMgr.Instance.m_audioBGM);

            List<int> arrTest = new List<int>();
            for (int i = 1; i <= 8; i++)
            {
                arrTest.Add((data[i] >> 4) & (0x0f));
                arrTest.Add(data[i] & (0x0f));
            }

            int iWild = 0;
            for (int i = 0; i < 5; i++)
            {
                iWild = 0;
                for (int j = 0; j < 3; j++)
                {
                    if (arrTest[5 * j + i] == 11)
                    {
                        iWild++;
                    }
                    GameRoot.Instance.m_SlotBar[i].m_lUnitInfo[j].setSprite(arrTest[5 * j + i]);

                    // iWild can reach 3 only on the last row, after all three cells are drawn, so
                    // this fires at most once per column.
                    if (iWild >= 3)
                    {
                        GameRoot.Instance.m_SlotBar[i].forceChangeToWild();
                    }
                }
            }
            return arrTest.ToArray();
        }

        /// <summary>
        /// 玩家手動停止
        /// </summary>
        public void OnClickStop()
        {
            m_bManual = true;//手動停輪
            setStop();
        }

        /// <summary>
        /// Ends the bonus: it hides the bonus markers, restarts the BGM, adds the bonus total to
        /// the win and the server score, and clears m_bHasBonus so INTO_BONUS can proceed.
        /// </summary>
        public void onBonusOver(int bonustotal)
        {
            for (int i = 0; i < m_RoundData.m_listBonusPos.Count; i++)
            {
                DisplayObj.Instance.closeLine(m_RoundData.m_listBonusPos[i]);//關閉線條
            }
            SoundMgr.Instance.PlayMusic(SoundMgr.Instance.m_audioBGM);
            GameRoot.Instance.m_GameControl.setTotalWin(bonustotal);                                                        //增加jackpot所得金額     
            GameRoot.Instance.m_ServerData.addBonusScore(bonustotal);

            m_bHasBonus = false;
        }

        /// <summary>
        /// Plays the wild landing sound if the column at index is wild in the server data,
        /// otherwise the normal stop sound.
        /// </summary>
        public void onSlotShoc(int index)
        {
            if (GameRoot.Instance.m_ServerData.m_bIsWild[index])
            {
                SoundMgr.Instance.PlaySound(SoundMgr.Instance.m_audioWild);
            }
            else
            {
                SoundMgr.Instance.PlaySound(SoundMgr.Instance.m_audioStop);
            }
        }

        /// <summary>
        /// Starts a round once data has arrived: it makes a fresh RoundData, starts the wild
        /// columns and queues the others, starts the rolling loop sound and enters SET_DATA.
        /// </summary>
        void setSetData()
        {
            m_fTimer = 0f;

            m_RoundData = new RoundData();

            m_listNormalBar.Clear();

            for (int i = 0; i < 5; i++)
            {
                if (GameRoot.Instance.m_ServerData.m_bIsWild[i])
                {
                    GameRoot.Instance.m_SlotBar[i].setRun();
                    m_bHasWildLine = true;
                }
                else
                {
                    m_listNormalBar.Add(i);
                }
            }

            SoundMgr.Instance.PlayMusic(SoundMgr.Instance.m_audioRolling);

            m_eNormalGaneState = ENormalGameState.SET_DATA;
        }

        void setRolling()
        {
            m_fTimer = 0f;
            m_iIndex = 0;
            m_bOpenStop = false;
            m_bIsCheckedAuto = false;
            m_bWillOpenStop = true;
            m_eNormalGaneState = ENormalGameState.ROLLING;
        }

        void setStop()
        {
            m_fTimer = 0f;
            m_iIndex = 0;

            m_eNormalGaneState = ENormalGameState.STOP;
        }

        void setCounting()
        {
            m_fTimer = 0f;
            m_eNormalGaneState = ENormalGameState.COUNTING;
        }

        void setShowLine()
        {
            m_fTimer = 0f;
            m_iIndex = 0;
            // Showing begins at the last line, and reaching 0 ends the phase.
            scoreLineNumber = m_RoundData.listReturnAllLine.Count;

            m_eNormalGaneState = ENormalGameState.SHOW_LINE;
        }

        void setIntoBonus()
        {
            // Three or more bonus positions start the bonus: their markers open and a request
            // follows after 2 s. With two or fewer, INTO_BONUS passes straight on.
            m_bHasBonus = m_RoundData.m_listBonusPos.Count >= 3 ? true : false;

            if (m_bHasBonus)
            {
                for (int i = 0; i < m_RoundData.m_listBonusPos.Count; i++)
                {
                    DisplayObj.Instance.openLine(m_RoundData.m_listBonusPos[i]);
                }
                SoundMgr.Instance.PlaySound(SoundMgr.Instance.m_audioWin);
                StartCoroutine(sendBonusCode());
            }
            m_eNormalGaneState = ENormalGameState.INTO_BONUS;
        }

        /// <summary>
        /// Waits 2 s so the bonus markers can be seen, stops the BGM and sends a one-byte request;
        /// with the test flag it ends the bonus at once with a total of 0.
        /// </summary>
        IEnumerator sendBonusCode()
        {
            yield return new WaitForSeconds(2f);
            SoundMgr.Instance.StopMusic(SoundMgr.Instance.m_audioBGM);
            if (m_bTest)
            {
                onBonusOver(0);
            }
            else
            {
                bool sc = GameNetworkMgr.Current.su(new byte[] { 0x13 });
            }
        }

        /// <summary>
        /// A win of at least 30 times the bet shows the big-win display, and the wash step starts
        /// when that display exits; for example, with a bet of 1000 this needs a win of 30000 or
        /// more. Smaller wins start the wash step at once, and both paths wait in WASH_SCORE for
        /// OnWashScoreEnd.
        /// </summary>
        void setWashScore()
        {
            m_bFinishWashPoint = false;

            int iBetMoney = GameRoot.Instance.m_GameControl._iBetMoney;
            int iWinMoney = GameRoot.Instance.m_GameControl.iWinMoney;

            if (iWinMoney >= (iBetMoney * 30))
            {
                m_eNormalGaneState = ENormalGameState.WASH_SCORE;
                m_bFinishWashPoint = false;
                GameRoot.Instance.m_BigWin.showBigWinMoney(iWinMoney, iBetMoney, onExitBigWin);

                GameRoot.Instance.m_GameControl.readyShareMessage();
            }
            else
            {
                m_eNormalGaneState = ENormalGameState.WASH_SCORE;
                GameRoot.Instance.m_GameControl.startWashPoint();
            }
        }

        /// <summary>
        /// Begins a spin: it plays the BG animation and start sound, enters START, resets the round
        /// earnings and sends the bet request.
        /// </summary>
        void startGame()
        {
            m_fTimer = 0;
            if(m_aniBG != null)
                m_aniBG.SetTrigger("triPlay");

            SoundMgr.Instance.PlaySound(SoundMgr.Instance.m_audioStart);
            m_eNormalGaneState = ENormalGameState.START;

            if (m_bTest)
            {
                byte[] data = GameRoot.Instance.m_TestPeck.getGamePack();
                GameRoot.Instance.NetworkHandle(ref data);
            }
            else
            {
                m_iEarnMoney = 0;
                // The second byte is the bet divided by 1000, so a bet of 5000 sends 5; the cast
                // keeps only the low 8 bits, so quotients above 255 wrap.
                bool sc = GameNetworkMgr.Current.su(new byte[] { 0x15, (byte)(GameRoot.Instance.m_GameControl._iBetMoney / 1000) });
            }
        }

        /// <summary>
        /// With isWild, only the wild columns must be IDLE and iCount counts them; without it, all
        /// five must be IDLE. Any column still moving returns false at once.
        /// </summary>
        bool checkSlotBarState(bool isWild = false)
        {
            int iCount = 0;
            if(isWild)
            {
                for (int i = 0; i < 5; i++)
                {
                    if (GameRoot.Instance.m_ServerData.m_bIsWild[i])
                    {
                        if (GameRoot.Instance.m_SlotBar[i].m_eSlotState != SlotBar.ESlotState.IDLE)
                        {
                            return false;
                        }
                        else
                        {
                            iCount++;
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < 5; i++)
                {

                    if (GameRoot.Instance.m_SlotBar[i].m_eSlotState != SlotBar.ESlotState.IDLE)
                    {
                        return false;
                    }
                }
                iCount = 5;
            }

            // The rolling sound stops only when iCount is 5, that is, when all five columns were
            // checked or all five are wild; with two wild columns idle, iCount is 2 and the sound
            // continues.
            foreach (SlotBar slot in GameRoot.Instance.m_SlotBar)//在bar轉完後，馬上關閉marble音效
            {
                if(slot.m_eSlotState == SlotBar.ESlotState.IDLE&& iCount == 5)
                {
                    SoundMgr.Instance.StopMusic(SoundMgr.Instance.m_audioRolling);
                }
            }
            return true;
        }

        void OnAddScoreEnd()
        {
            StartCoroutine(closeLine());
        }

        /// <summary>
        /// Runs 0.2 s after a line's score roll ends: it hides that line's markers, steps to the
        /// previous line and re-enables scoring.
        /// </summary>
        IEnumerator closeLine()
        {
            yield return new WaitForSeconds(0.2f);
            for (int i = 0; i < m_RoundData.listReturnAllLine[scoreLineNumber - 1].m_linePos.Count; i++)
            {
                DisplayObj.Instance.closeLine(m_RoundData.listReturnAllLine[scoreLineNumber - 1].m_linePos[i]);
            }
            m_fTimer = 0f;
            --scoreLineNumber;
            m_bHasShowLine = false;
            m_bCanAddScore = true;
        }

        /// <summary>
        /// Releases WASH_SCORE so the state machine can return to NO_ACTION.
        /// </summary>
        void OnWashScoreEnd()
        {
            m_bFinishWashPoint = true;
        }

        void onExitBigWin()
        {
            GameRoot.Instance.m_GameControl.startWashPoint();
        }
    }
}
