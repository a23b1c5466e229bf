/*
 * Drives one spin on the reel board. It starts the reels, and when PlayBarManager reports a stop
 * it asks LineCheck for winning lines, plays their animations through AniMgr and adds up the
 * winnings. It then re-checks the board after units move up, switches into a three-round free
 * game, hands over to a server-driven bonus, or ends the spin with a big-win or normal win
 * display. Steps hand off through callbacks and DelayTimer delays, so each runs only when the
 * previous animation calls back. Win totals, free-game flags and the free-round counter are fields
 * shared along that chain and reset when the spin or free game ends.
 */
using DG.Tweening;
using Public;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UTimer_Test;

namespace GameService007
{
    /// <summary>
    /// GameService007控制
    /// </summary>
    public class GameService007Controller : MonoBehaviour
    {
        #region Inspector上設定

        /// <summary>
        /// Awake copies its projection mode from the PlayUnit on m_objPlayUnit; both fields must be
        /// set for that to happen.
        /// </summary>
        [SerializeField]
        private Camera m_Camera;

        /// <summary>
        /// Prefab read only for its PlayUnit's camera projection flag; it is not instantiated here.
        /// </summary>
        [SerializeField]
        private GameObject m_objPlayUnit;

        /// <summary>
        /// Background effect prefab instantiated under the canvas in Awake; its wood transform,
        /// when present, is moved under the bar manager.
        /// </summary>
        [SerializeField]
        private GameObject m_objBgEffect;

        /// <summary>
        /// 線圖動畫物件
        /// </summary>
        [SerializeField]
        private GameObject m_objLineAni;

        /// <summary>
        /// 線圖物件所在父節點
        /// </summary>
        [SerializeField]
        private GameObject m_pSpriteGroup;

        /// <summary>
        /// Big Win 介面
        /// </summary>
        [SerializeField]
        private CGameControlBigWin m_BigWin;

        /// <summary>
        /// Particle prefab instantiated under the canvas's Frame child; the copy in m_FreeParticle
        /// is switched on for free games and off when they end.
        /// </summary>
        [SerializeField]
        private GameObject m_pFreeParticle;

        /// <summary>
        /// Big Win 結束動作
        /// </summary>
        private UnityAction m_unityactionBigWin;

        #endregion

        #region variable

        /// <summary>
        /// Game控制來源
        /// </summary>
        private CGameControlMgr m_ControllerMgr;

        /// <summary>
        /// 拉霸控制腳本
        /// </summary>
        private PlayBarManager m_BarMgr;

        /// <summary>
        /// 線圖控制腳本
        /// </summary>
        private LineCheck m_LineCheck;

        /// <summary>
        /// 動畫控制器
        /// </summary>
        private AniMgr m_AniMgr;

        /// <summary>
        /// 線圖物件
        /// </summary>
        private LineAniData m_LineAniData;

        /// <summary>
        /// 假Timer動作
        /// </summary>
        private DelayTimer m_timerFake;

        /// <summary>
        /// 分數動畫
        /// </summary>
        private ComboScore m_ShowScore;

        /// <summary>
        /// FreeGameRound
        /// </summary>
        private Round m_Round;

        /// <summary>
        /// 背景變換
        /// </summary>
        private CShaderT01 m_ChangeBg;

        /// <summary>
        /// Bonus圖片
        /// </summary>
        private Image m_ImgBonusGame;

        /// <summary>
        /// GameOver圖片
        /// </summary>
        private Image m_ImgGameOver;

        /// <summary>
        /// Free rounds already finished in the current free game. OnComplete keeps playing while it
        /// is below 2, so a free game runs three rounds (shown as 1, 2, 3). FreeComplete resets it
        /// to 0.
        /// </summary>
        private int m_iFreeRound;

        /// <summary>
        /// free結果
        /// </summary>
        private int[] m_iAryResult;

        /// <summary>
        /// True from the spin that triggers a free game until FreeComplete. While it is set,
        /// further free triggers are dropped and OnComplete continues free rounds instead of ending
        /// the spin.
        /// </summary>
        private bool m_bFreeGame;

        /// <summary>
        /// 免費遊戲時數值
        /// </summary>
        private bool m_bFreeBonus;

        /// <summary>
        /// Instance of m_pFreeParticle; OpenBonusEffect does nothing while it is null.
        /// </summary>
        private GameObject m_FreeParticle;

        private static float MAX_FREEBG_SPREAD_SCALE;

        #endregion

        /// <summary>
        /// 等待貼圖放上去時間
        /// </summary>
        private float m_fNextCheckTime = 0.5f * GameRule.g_Rate;

        /// <summary>
        /// show round字樣時間
        /// </summary>
        private float m_fShowRoundWordTime = 1.5f * GameRule.g_Rate;

        /// <summary>
        /// 圖示動畫時間
        /// </summary>
        private float m_fImgBonusAniTime = 0.8f * GameRule.g_Rate;

        /// <summary>
        /// 遊戲結算等待
        /// </summary>
        [SerializeField]
        private float m_fEndDelay = 0.5f;

        /// <summary>
        /// 轉輪數
        /// </summary>
        private PlayUnit[] m_AryPLayUnit;

        /// <summary>
        /// 伺服器回傳分數
        /// </summary>
        private int m_iServerScore;

        /// <summary>
        /// Server-reported score for the current spin, set from the start-game packet; PrintTest
        /// compares it plus bonus money with the locally summed total.
        /// </summary>
        public int iServerScore
        {
            get { return m_iServerScore; }
            set { m_iServerScore = value; }
        }

        /// <summary>
        /// 此次Bonus的獎金
        /// </summary>
        private int m_iBonusMoney;

        /// <summary>
        /// 贏分
        /// </summary>
        private int m_iWinMoney;

        /// <summary>
        /// 贏分總額
        /// </summary>
        private int m_iTotalMoney;

        /// <summary>
        /// 單局贏分次數
        /// </summary>
        private int m_iRound;

        /// <summary>
        /// 下注金額
        /// </summary>
        private int m_iBetMoney;

        /// <summary>
        /// 收到封包
        /// </summary>
        private byte[] m_byteAryData;

        /// <summary>
        /// 遊戲轉圖提前滾動數量
        /// </summary>
        private static int MAX_BONUSROUND;

        /// <summary>
        /// 轉輪數量
        /// </summary>
        private static int MAX_UNIT;

        /// <summary>
        /// 線圖資訊
        /// </summary>
        private List<LineData> m_listLineData = null;

        /// <summary>
        /// 開始執行
        /// </summary>
        private void Awake()
        {
            Transform trGameControl_CanvasTrans;

            // Canvas holding this controller; the line animation, background effect, fonts and
            // free particle are all placed under it or looked up from it.
            trGameControl_CanvasTrans = transform.parent;

            //貼線管理
            if (null != m_objLineAni)
            {
                GameObject goLine;

                // The line animation copy is reset to the canvas origin with unit scale;
                // m_LineAniData is taken from it only when not already set.
                goLine = Instantiate(m_objLineAni, trGameControl_CanvasTrans) as GameObject;
                goLine.transform.localPosition = new Vector3(0, 0, 0);
                goLine.transform.localScale = new Vector3(1, 1, 1);

                if (null == m_LineAniData)
                {
                    m_LineAniData = goLine.transform.GetComponent<LineAniData>();
                }
            }

            if (null != m_pSpriteGroup)
            {
                //子圖管理
                GameObject goLine;

                // The sprite group copy goes under this object; no reference to it is kept.
                goLine = Instantiate(m_pSpriteGroup, transform) as GameObject;
            }

            // Fetched before the background effect block, which reparents onto m_BarMgr.transform,
            // and before the m_funFinish subscription; both need a PlayBarManager on this object.
            if (null == m_BarMgr)
            {
                m_BarMgr = gameObject.transform.GetComponent<PlayBarManager>();
            }

            if (null == m_LineCheck)
            {
                m_LineCheck = new LineCheck();
            }

            if (null == m_AniMgr)
            {
                m_AniMgr = new AniMgr();
            }

            if (null == m_ChangeBg)
            {
                // Child lookups by name: bg_Change under this object, and BonusGame, GameOver and
                // RoundImage under the canvas's Font child. A missing child makes Find return
                // null, and the GetComponent call then fails.
                m_ChangeBg = transform.Find("bg_Change").GetComponent<CShaderT01>();
            }

            Transform trFont = trGameControl_CanvasTrans.Find("Font");

            if (null == m_ImgBonusGame)
            {
                m_ImgBonusGame = trFont.Find("BonusGame").GetComponent<Image>();
            }

            if (null == m_ImgGameOver)
            {
                m_ImgGameOver = trFont.Find("GameOver").GetComponent<Image>();
            }

            if (null == m_Round)
            {
                m_Round = trFont.Find("RoundImage").GetComponent<Round>();
            }

            if (null != m_pFreeParticle)
            {
                m_FreeParticle = Instantiate(m_pFreeParticle, trGameControl_CanvasTrans.Find("Frame")) as GameObject;
            }

            //背景控制
            if (null != m_objBgEffect)
            {
                GameObject goBgEffect;

                goBgEffect = Instantiate(m_objBgEffect, trGameControl_CanvasTrans) as GameObject;
                goBgEffect.transform.localPosition = Vector3.zero;
                goBgEffect.transform.localScale = Vector3.one;

                BgEffect BgEff = goBgEffect.GetComponent<BgEffect>();

                if (null != BgEff)
                {
                    if (null != BgEff.m_TransWood)
                    {
                        BgEff.m_TransWood.SetParent(m_BarMgr.transform);
                    }
                }
            }

            // Every reel stop from now on enters the win check through OnBarStop.
            m_BarMgr.m_funFinish += OnBarStop;

            // One DelayTimer component serves every timed step below: next check, free-game intro,
            // round word, game over and end delay.
            m_timerFake = gameObject.AddComponent(typeof(DelayTimer)) as DelayTimer;

            // Cached so RunBigWin gives the big-win display the same end step that the normal win
            // path gets through RunBigWinOver.
            m_unityactionBigWin = RunBigWinOver;

            if (null != m_Camera)
            {
                if (null != m_objPlayUnit)
                {
                    PlayUnit pu = m_objPlayUnit.GetComponent<PlayUnit>();

                    if (null != pu)
                    {
                        m_Camera.orthographic = pu.bCameraOrthoProjection;
                    }
                }
            }
        }

        /// <summary>
        /// 設置贏分動畫
        /// </summary>
        /// <param name="_go"></param>
        public void SetWinEffect(GameObject _go)
        {
            // Moves the loaded win-score object under the canvas at its origin and keeps its
            // ComboScore with OnAddScoreEnd as callback; RunBigWin needs m_ShowScore for ordinary
            // wins.
            Transform trWinEff = _go.transform;

            trWinEff.SetParent(transform.parent);
            trWinEff.localScale = new Vector3(1, 1, 1);
            trWinEff.localPosition = new Vector3(0, 0, 0);

            ComboScore cs = _go.GetComponent(typeof(ComboScore)) as ComboScore;

            m_ShowScore = cs;
            m_ShowScore.setCallBack(OnAddScoreEnd);
        }

        /// <summary>
        /// 設置BigWin動畫
        /// </summary>
        /// <param name="_go"></param>
        public void SetBigWin(GameObject _go)
        {
            Transform trBigWin = _go.transform;

            // Parented one level above the canvas, unlike the win effect, and reset to origin and
            // unit scale; RunBigWin uses it for wins of 30 times the bet or more.
            trBigWin.SetParent(transform.parent.parent);
            trBigWin.localScale = new Vector3(1, 1, 1);
            trBigWin.localPosition = new Vector3(0, 0, 0);

            CGameControlBigWin cs = _go.GetComponent(typeof(CGameControlBigWin)) as CGameControlBigWin;

            m_BigWin = cs;
        }


        #region 設置Ready狀態

        /// <summary>
        /// 不送資料並執行遊戲
        /// </summary>
        /// <param name="_GameControlMgr"></param>
        public void Initial(CGameControlMgr _GameControlMgr)
        {
            // Must run before the first spin, since bet money, win totals and the end-of-spin
            // hand-back all go through m_ControllerMgr.
            m_ControllerMgr = _GameControlMgr;
            SetBarPos();
        }

        /// <summary>
        /// 進入遊戲處理
        /// </summary>
        public void EnterGame()
        {
            SoundMgr.GetInstance.PlayBGMusic((int)SOUND_FILE.BGM);
        }

        #endregion

        #region Play按鈕點擊

        /// <summary>
        /// 開始下轉
        /// </summary>
        public void StartRun()
        {
            // The roll sound starts here and stops in OnBarStop when the bars report they have
            // finished.
            SoundMgr.GetInstance.PlayRollMusic(true); //開啟滾動音效
            m_BarMgr.StartRun();
        }

        /// <summary>
        /// 收到結果
        /// </summary>
        /// <param name="_iAryResult"></param>
        public void SetResult(int[] _iAryResult)
        {
            // The bars finish spinning onto this board: offline it is random, online it is parsed
            // from the start-game packet.
            m_BarMgr.SetResult(_iAryResult);
        }

        /// <summary>
        /// 重置數字
        /// </summary>
        /// <param name="_iAryResult"></param>
        public void ResetAssign(int[] _iAryResult)
        {
            // Called from RevInitial with a board read from a packet and forwarded to the bar
            // manager.
            m_BarMgr.ResetAssign(_iAryResult);
        }

        /// <summary>
        /// 取得下注金額
        /// </summary>
        /// <returns></returns>
        public int getBetMoney()
        {
            // Reads the current bet from the controller manager on each call and caches it;
            // OnPlayClick divides it by 100 before sending.
            m_iBetMoney = m_ControllerMgr._iBetMoney;
            return m_iBetMoney;
        }

        /// <summary>
        /// 收到封包
        /// </summary>
        public void setData(byte[] _byteAryData)
        {
            // Kept so PrintTest can log the raw packet when totals disagree.
            m_byteAryData = _byteAryData;
        }

        /// <summary>
        /// 轉輪停止
        /// </summary>
        private void OnBarStop()
        {
            SoundMgr.GetInstance.PlayRollMusic(false); //關閉滾動音效

            //贏獎邏輯
            if (null == m_AryPLayUnit || m_AryPLayUnit.Length != 16)
            {
                // Units are cached, and line positions registered through AddLineVec, on the first
                // stop or when the cached array is not 16 long; later stops reuse them.
                m_AryPLayUnit = m_BarMgr.AryPlayUnit;
                m_AniMgr.setPlayUnit(m_AryPLayUnit);
                m_AniMgr.setBarUnit(m_BarMgr.AryBarUnit);
                AddLineVec();
            }

            // Scores the stopped board against the current bet; OnLineCheckOver receives the
            // winning lines plus the bonus and free-trigger flags.
            m_LineCheck.CheckData(m_BarMgr.getResult(), m_ControllerMgr._iBetMoney, OnLineCheckOver);
        }

        /// <summary>
        /// 收到線圖資訊
        /// </summary>
        /// <param name="_listLineData"></param>
        /// <param name="_bBonus"></param>
        private void OnLineCheckOver(List<LineData> _listLineData, bool _bBonus, bool _bFreeBonus)
        {
            // Stored even when null, so ShowLine and ShowScore always work on the latest check's
            // lines.
            m_listLineData = _listLineData;

            // Cleared on every check and set only when a free trigger arrives outside a free game.
            // Inside a free game the trigger is dropped, so the ordinary win path is used and free
            // games do not retrigger.
            m_bFreeBonus = false;

            if (_bFreeBonus)
            {
                if (!m_bFreeGame) //免費遊戲旗標
                {
                    m_bFreeGame = true;
                    m_bFreeBonus = true;
                }
                else
                {
                    _bFreeBonus = false;
                }
            }

            if (_listLineData != null)
            {
                if (_listLineData.Count > 0)
                {
                    m_listLineData = _listLineData;

                    if (_bBonus) // Bonus換場景
                    {
                        // Bonus wins skip line drawing; after the win animation, OnBonusAniEnd
                        // requests the bonus.
                        m_AniMgr.SetCallBack(OnBonusAniEnd); ;
                    }
                    else // 顯示中獎線段
                    {
                        // Lines are drawn before the win animation starts; either callback chosen
                        // next leads to ShowScore.
                        ShowLine();

                        if (_bFreeBonus)
                        {
                            m_AniMgr.SetCallBack(OnFreeAniEnd);
                        }
                        else
                        {
                            m_AniMgr.SetCallBack(OnExpAniEnd);
                        }
                    }

                    // Starts the win animation with the callback set just above.
                    m_AniMgr.PlayWinAni(_listLineData, _bBonus, _bFreeBonus);

                }
                else //沒有贏分
                {
                    // A null or empty line list means the board pays nothing more, which ends the
                    // spin or the current free round in OnComplete.
                    OnComplete();
                }
            }
            else //沒有贏分
            {
                OnComplete();
            }
        }

        /// <summary>
        /// 增加分數結束
        /// </summary>
        private void OnAddScoreEnd()
        {
            // Cleared so the next getScore starts from zero; ShowScore has already added the
            // amount to m_iTotalMoney and to the controller manager.
            m_iWinMoney = 0;

            if (m_bFreeBonus)
            {
                //Bonus動畫
                SoundMgr.GetInstance.PlayBGMusic((int)SOUND_FILE.BONUSBGM);
                // Free-game intro: bonus music plays and the BonusGame image scales up with an
                // overshoot. After 1.8 s, ChangeFreeAni hides the image and swaps the background.
                m_AniMgr.ReadyFreeGame();

                m_ImgBonusGame.transform.DOScale(1, m_fImgBonusAniTime).SetEase(Ease.OutBack);
                m_timerFake.DelayTimeToDo(1.8f, ChangeFreeAni);
            }
            else
            {
                //Free跳下一次
                m_AniMgr.MoveUnitUp();
                // Winning units move up. When that animation ends, OnAllAniEnd waits
                // m_fNextCheckTime and re-checks the board, so wins chain until a check finds no
                // lines.
                m_AniMgr.SetCallBack(OnAllAniEnd);
            }
        }

        /// <summary>
        /// 改變奖池动画
        /// </summary>
        private void ChangeFreeAni()
        {
            // Hides the BonusGame image instantly with a zero-length tween before the background
            // change, which then calls StartFreeGame.
            m_ImgBonusGame.transform.DOScale(0, 0);

            m_ChangeBg.ChangeAni(false, StartFreeGame);
        }

        /// <summary>
        /// 开始自由赛
        /// </summary>
        private void StartFreeGame()
        {
            // Free-game particles turn on; AniMgr's free-game intro then hands a result array to
            // FreeGameStart.
            OpenBonusEffect(true);

            m_AniMgr.StartFreeGameAni(FreeGameStart);
        }

        #endregion

        #region 動畫Call Back

        /// <summary>
        /// 開啟下次檢查線圖
        /// </summary>
        private void OnNextCheck()
        {
            // Reloads the units from the bar manager before checking, so AniMgr and LineCheck see
            // the board as it stands after units moved up.
            m_BarMgr.ResetPlayUnit();
            m_AniMgr.setPlayUnit(m_BarMgr.AryPlayUnit);

            m_LineCheck.CheckData(m_BarMgr.getResult(), m_ControllerMgr._iBetMoney, OnLineCheckOver);
        }

        /// <summary>
        /// 单回合结束
        /// </summary>
        private void OnComplete()
        {
            if (m_bFreeGame)
            {
                // Example: after the first free round m_iFreeRound goes from 0 to 1 and play
                // continues, and after the second from 1 to 2. After the third the GameOver image
                // shows and FreeComplete runs 1.8 s later.
                if (m_iFreeRound < 2)
                {
                    m_iFreeRound++;
                    m_AniMgr.ContinueFreeGameAni(FreeGameStart);
                }
                else
                {
                    m_ImgGameOver.transform.DOScale(1, m_fImgBonusAniTime).SetEase(Ease.OutBack);
                    m_timerFake.DelayTimeToDo(1.8f, FreeComplete);
                }
            }
            else
            {
                // Outside a free game the spin is over. FreeComplete also returns here with
                // m_bFreeGame already false, so a free game ends through this same
                // reset-and-show-win path.
                m_AniMgr.AniReset();
                RunBigWin();
            }
        }

        /// <summary>
        /// 打印结果
        /// </summary>
        private void PrintTest()
        {
            string strDateTime = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");

            // Line wins plus bonus money are checked against the server score plus bonus. For
            // example, a server score of 300, bonus 200 and total 500 logs a normal end; any other
            // total logs both numbers and the raw packet.
            if (m_iServerScore + m_iBonusMoney != m_iTotalMoney)
            {
                Utility.CFileManager.GetInstance().WriteOrdinary(true, strDateTime + " Game007Service 分數錯誤!正確：" + (m_iServerScore + m_iBonusMoney) + "錯誤：" + m_iTotalMoney + " [Game] Packet:" + Utility.CArrays.ToString(m_byteAryData), "GameDataLog");
            }
            else
            {
                DebugMgr.Log("此局結束," + m_iTotalMoney);

                Utility.CFileManager.GetInstance().WriteOrdinary(true, strDateTime + " Game007Service 此局結束," + m_iTotalMoney, "GameDataLog");
            }
        }

        /// <summary>
        /// 執行是大獎或小獎
        /// </summary>
        private void RunBigWin()
        {
            // The threshold is 30 times the bet. With a bet of 100, a win of 3000 takes the
            // big-win path and prepares a share message, while 2999 shows the ordinary win.
            if (m_ControllerMgr.iWinMoney >= m_ControllerMgr._iBetMoney * 30)
            {
                m_BigWin.showBigWinMoney(m_ControllerMgr.iWinMoney, m_ControllerMgr._iBetMoney, m_unityactionBigWin);
                m_ControllerMgr.readyShareMessage();
            }
            else
            {
                m_ShowScore.showYouWin(m_ControllerMgr.iWinMoney, RunBigWinOver);
            }
        }

        /// <summary>
        /// 大獎結束
        /// </summary>
        private void RunBigWinOver()
        {
            // Hands control back to the controller manager after m_fEndDelay; totals and the
            // win-round count are cleared now, ready for the next spin.
            m_timerFake.DelayTimeToDo(m_fEndDelay, m_ControllerMgr.startWashPoint);

            m_iTotalMoney = 0;
            m_iBonusMoney = 0;
            m_iRound = 0;
        }

        /// <summary>
        /// FreeGame遊戲結束
        /// </summary>
        private void FreeComplete()
        {
            // Hides GameOver, clears the free-game state, turns the particles off and restores
            // normal music. The background change back then calls OnComplete, which now shows the
            // accumulated win.
            m_ImgGameOver.transform.DOScale(0, 0);

            m_iFreeRound = 0;
            m_bFreeGame = false;

            m_AniMgr.StopFreeGame();

            OpenBonusEffect(false);

            SoundMgr.GetInstance.PlayBGMusic((int)SOUND_FILE.BGM); //切換音樂

            m_ChangeBg.ChangeAni(true, OnComplete);
        }

        /// <summary>
        /// 全線中獎結束
        /// </summary>
        private void OnAllAniEnd()
        {
            // The short wait before OnNextCheck gives the moved units time to be placed before the
            // board is read again.
            m_timerFake.DelayTimeToDo(m_fNextCheckTime, OnNextCheck);
        }

        /// <summary>
        /// 較小組合中獎線段結束
        /// </summary>
        private void OnExpAniEnd()
        {
            ShowScore();
        }

        /// <summary>
        /// FreeGame動畫結束
        /// </summary>
        private void OnFreeAniEnd()
        {
            // Same as OnExpAniEnd; whether the free game starts is decided later in OnAddScoreEnd
            // from m_bFreeBonus.
            ShowScore();
        }

        /// <summary>
        /// Bonus動畫結束，換Bonus場景
        /// </summary>
        private void OnBonusAniEnd()
        {
            SoundMgr.GetInstance.DestroyBGMusic();

            // Offline, the bonus is skipped with zero money. Online, a one-byte request goes out,
            // and NetworkHandle starts the bonus, with BonusOver as its end callback, when a
            // packet with the same leading byte arrives.
            if (GameNetworkMgr._bOffline)
            {
                BonusOver(0);
            }
            else
            {
                byte[] SendAryData = new byte[1];    //變數宣告

                SendAryData[0] = 19;        //step1
                GameNetworkMgr.Current.su(SendAryData);
            }
        }

        #endregion

        /// <summary>
        /// Bonus遊戲結束
        /// </summary>
        public void BonusOver(int _iBonusMoney)
        {
            SoundMgr.GetInstance.PlayBGMusic((int)SOUND_FILE.BGM);

            // Bonus money counts toward both the spin total and m_iBonusMoney, which PrintTest
            // adds to the server score when comparing.
            m_iTotalMoney += _iBonusMoney;
            m_iBonusMoney += _iBonusMoney;

            m_ControllerMgr.setTotalWin(_iBonusMoney);

            // Continues through OnExpAniEnd, the same path as an ordinary win, which leads to
            // ShowScore.
            m_AniMgr.BonusOverCheck(OnExpAniEnd);
        }


        /// <summary>
        /// 收到結果，開啟遊戲
        /// </summary>
        /// <param name="_iAryResult"></param>
        private void FreeGameStart(int[] _iAryResult)
        {
            // A null result keeps the previous m_iAryResult, so the coming round reuses the last
            // board given.
            if (_iAryResult != null)
            {
                m_iAryResult = _iAryResult;
            }

            OpenFreeGame();
        }

        /// <summary>
        /// Round動畫
        /// </summary>
        private void OpenFreeGame()
        {
            // The round number shown is one-based: 1 for the first free round.
            m_Round.ShowRound(m_iFreeRound + 1);
            m_timerFake.DelayTimeToDo(m_fShowRoundWordTime, ToFreeGame);
        }

        /// <summary>
        /// 開始FreeGame遊戲
        /// </summary>
        private void ToFreeGame()
        {
            m_Round.Hide();
            // Free rounds spin onto the stored result; the bar stop then comes back through
            // OnBarStop like a normal spin.
            m_BarMgr.SetFreeResult(m_iAryResult);
        }

        /// <summary>
        /// 設置圖示位置
        /// </summary>
        private void SetBarPos()
        {
            m_BarMgr.SetBarPos();
        }

        /// <summary>
        /// 開啟Bonus資源
        /// </summary>
        private void OpenBonusEffect(bool bEnable)
        {
            if (null != m_FreeParticle)
            {
                m_FreeParticle.SetActive(bEnable);
            }
        }


        #region 顯示線圖

        /// <summary>
        /// 獲得分數來源
        /// </summary>
        /// <param name="_listLineData"></param>
        private void getScore(List<LineData> _listLineData)
        {
            // Adds every line's score onto m_iWinMoney rather than replacing it; null or empty
            // lists add nothing.
            if (_listLineData != null)
            {
                if (_listLineData.Count > 0)
                {
                    for (int i = 0; _listLineData.Count > i; i++)
                    {
                        m_iWinMoney += _listLineData[i].iScore;
                    }
                }
            }
        }

        /// <summary>
        /// 顯示線圖
        /// </summary>
        private void ShowLine()
        {
            for (int i = 0; m_listLineData.Count > i; i++)
            {
                // Entries with line -1 are not drawn here, but getScore still counts their scores.
                if (-1 != m_listLineData[i].iLine)
                {
                    //根據線圖數顯示線段與獲得金額
                    m_LineAniData.showLine(m_listLineData[i].iLine, m_listLineData[i].iIconType);
                }
            }
        }

        /// <summary>
        /// 顯示贏分
        /// </summary>
        private void ShowScore()
        {
            // Example: lines scoring 20 and 30 make m_iWinMoney 50, so the round counter goes up
            // and 50 is added to the total and reported to the controller manager. OnAddScoreEnd
            // runs whether or not anything was won.
            getScore(m_listLineData);

            if (m_iWinMoney > 0)
            {
                m_iRound++;

                m_iTotalMoney += m_iWinMoney;

                SoundMgr.GetInstance.PlaySound((int)SOUND_FILE.WIN, false, 0.5f);
                m_ControllerMgr.setTotalWin(m_iWinMoney);
            }

            OnAddScoreEnd();
        }

        /// <summary>
        /// 增加線圖座標
        /// </summary>
        private void AddLineVec()
        {
            // Called from OnBarStop only when the play units are first cached.
            m_LineAniData.AddLine();
        }

        #endregion
    }
}
