/*
 * Drives one spin from the moment the reels stop until the winnings are settled. When the bar
 * manager reports that it has stopped, the grid goes to LineCheck. The returned wins are then
 * replayed one at a time: the winning cells are lit, the other cells are dimmed, and each payout
 * goes to the win effect and the control panel. A bonus entry, scored -1, is set aside and
 * replayed last, and then the bar manager's bonus animation is triggered. OnBonusOver later
 * resumes from there. Every path finishes through OnComplete, which shows the big-win effect when
 * the win is large enough and then starts the score wash. m_iDataCount and m_bBonus are the shared
 * cursor and flag, cleared by Reset.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Public;

namespace GameService014
{
    public class PlayMachine : MonoBehaviour
    {
		CBarManager m_BarMgr;

        [SerializeField]
        PlayUnit[] m_PLayUnit;

        LineCheck m_LineCheck;

        CGameControlMgr m_ControllerMgr;

        CGameControlWinEffect m_WinEffect;
        CGameControlBigWin m_BigWin;

        UnityAction m_unityactionWinEffect;
        UnityAction m_unityactionBigWin;

        List<int> m_listScore;
        List<int[]> m_listWinResult;

        int m_iServerScore; 
        int m_iBetMoney;  // 本次所下注金額

        int m_iTotalMoney;
        int m_iBonusMoney;

        byte[] m_byteAryData;
        int m_iDataCount;

        /// <summary>
        /// Index in m_listWinResult of the entry whose score was -1, replayed after all paying
        /// entries.
        /// </summary>
        int m_iBonusData; //bonus Index
        bool m_bBonus;

        float m_fDelayTime;
        float m_fShowUnitEffectTime;

        private static int MAX_UNIT = 27;
        private static float SHOW_EFFECT_TIME = 1.0f;
        private static float SHOW_SCORE_TIME;
        private static float HIDE_DELAY_TIME;

        [SerializeField]
        private float m_fEndDelay = 0.5f;

        [SerializeField]
        public GameObject m_pBgCreater;

        public int iServerScore { get { return m_iServerScore; } set { m_iServerScore = value; } }
        public int iBetMoney { get { return m_iBetMoney; } }

        /// <summary>
        /// Expects a CBarManager on the same GameObject, because the subscription to its finish
        /// event right after the lookup is what starts every post-spin check.
        /// </summary>
        void Awake()
        {
			if(null == m_BarMgr) m_BarMgr = transform.GetComponent<CBarManager>();

            if (null == m_LineCheck) m_LineCheck = new LineCheck();

			m_BarMgr.m_funFinish += OnBarStop;

            m_unityactionWinEffect = new UnityAction(playWinIcon);
            m_unityactionBigWin = new UnityAction(RunBigWinOver);

            m_fDelayTime = 2.5f;
            m_fShowUnitEffectTime = -1.0f;
            if (null != m_pBgCreater)
            {
                GameObject.Instantiate(m_pBgCreater, transform.parent);
            }
        }

        /// <summary>
        /// Each call adds another listener to both events, so calling it more than once makes Reset
        /// and StopRollMusic run repeatedly. GameService14Main calls it from gameInitialData.
        /// </summary>
        public void Initial(Public.CGameControlMgr _GameControlMgr)
        {
            m_ControllerMgr = _GameControlMgr;
            m_ControllerMgr.onWashScoreEnd.AddListener(Reset);
            m_ControllerMgr._onStartAnimation.AddListener(StopRollMusic);

            m_BarMgr.SetBarPos();
            SoundMgr.GetInstance.PlayBGMusic();
        }

        /// <summary>
        /// The win effect is placed under this object's parent and the big win under the
        /// grandparent. Both are reset to unit scale at the parent's origin.
        /// </summary>
        public void SetWinEffect(GameObject _go)
        {
            Transform _tf = _go.transform;
            _tf.SetParent(transform.parent);
            _tf.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            _tf.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
            CGameControlWinEffect _WinEffect = _go.GetComponent(typeof(CGameControlWinEffect)) as CGameControlWinEffect;
            m_WinEffect = _WinEffect;
        }

        public void SetBigWin(GameObject _go)
        {
            Transform _tf = _go.transform;
            _tf.SetParent(transform.parent.parent);
            _tf.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            _tf.localPosition = new Vector3(0.0f, 0.0f, 0.0f);

            CGameControlBigWin _BigWin = _go.GetComponent(typeof(CGameControlBigWin)) as CGameControlBigWin;
            m_BigWin = _BigWin;
        }

        public void StartRun()
        {
            m_BarMgr.StartRun();
        }
        public void SetResult(int[] _iAryResult)
        {
            m_BarMgr.SetResult(_iAryResult);
        }

        public void setData(byte[] _byteAryData)
        {
            m_byteAryData = _byteAryData;
        }

		/// <summary>
		/// The roll music is stopped here only outside auto-spin. The unit array is taken from the
		/// bar manager whenever it is missing or does not hold exactly 27 units, because ShowResult
		/// indexes it by slot number.
		/// </summary>
		void OnBarStop()
		{
            if (!m_ControllerMgr._bAutoSpin)
            {
                SoundMgr.GetInstance.PlayRollMusic(false, false);
            }

            if(null == m_PLayUnit || m_PLayUnit.Length != MAX_UNIT)
                m_PLayUnit = m_BarMgr.AryPlayUnit;

			m_BarMgr.Onstop();

            CheckLine();
		}

		void CheckLine()
		{
            m_iBetMoney = m_ControllerMgr._iBetMoney;

			m_LineCheck.CheckData(m_iBetMoney, m_BarMgr.getResult(), LineCheckOver);
		}

        /// <summary>
        /// The result is dropped when either list is null or their counts differ, since each win
        /// entry must have its own score. Reset clears the cursor and totals before the first entry
        /// is replayed.
        /// </summary>
        void LineCheckOver(List<int[]> _listWinResult, List<int> _listScore)
        {
            if (null == _listWinResult || null == _listScore || _listWinResult.Count != _listScore.Count) return;

            m_listWinResult = _listWinResult;
            m_listScore = _listScore;

            Reset();

            playWinIcon();
        }

        /// <summary>
        /// Always clears the previous highlight first, because ShowResult only ever sets the win
        /// flag and relies on HideEffect to clear it.
        /// </summary>
        void playWinIcon()
        {
            HideEffect();
            StartCoroutine(IE_PlayEffect(SHOW_EFFECT_TIME));
        }

        void HideEffect()
        {
            for (int i = 0; i < m_PLayUnit.Length; i++)
            {
                m_PLayUnit[i].HideEffect();
            }
        }

        /// <summary>
        /// Each run handles at most one entry. A positive score lights its cells, waits, then sends
        /// the payout to the win effect, which gets playWinIcon as its callback. A zero score
        /// neither advances the cursor nor starts another run. When the cursor passes the last
        /// entry, the coroutine ends the round.
        /// </summary>
        IEnumerator IE_PlayEffect(float m_PlayTime)
        {
            if (m_iDataCount < m_listWinResult.Count)
            {
                int iScore = m_listScore[m_iDataCount];
                int[] result = m_listWinResult[m_iDataCount];
                if (iScore != -1)
                {
                    if (iScore > 0)
                    {
                        ShowResult(result);
                        yield return new WaitForSeconds(m_fShowUnitEffectTime);

                        ShowScore(iScore);
                        m_iDataCount++;
                        yield return new WaitForSeconds(m_fDelayTime);
                    }
                }
                else
                {
                    // Bonus entries are skipped in order and replayed at the end. The next entry
                    // starts right away in a fresh coroutine.
                    m_iBonusData = m_iDataCount;
                    m_bBonus = true;
                    m_iDataCount++;
                    playWinIcon();
                }
            }
            else
            {
                // After the end delay, a bonus round replays the bonus line, hides it, stops the
                // background music and hands over to the bar manager's bonus animation. Without a
                // bonus, the round completes directly.
                yield return new WaitForSeconds(m_fEndDelay);
                if (m_bBonus)
                {
                    int[] iAryResult = null;
                    if (m_iBonusData < m_listWinResult.Count)
                        iAryResult = m_listWinResult[m_iBonusData];
                    else yield break;
                    ShowResult(iAryResult);
                    yield return new WaitForSeconds(m_fDelayTime);

                    HideEffect();
                    SoundMgr.GetInstance.DestroyBGMusic();
                    m_BarMgr.BonusAniOver();
                }
                else
                {
                    OnComplete();
                }
            }
        }

        /// <summary>
        /// Adds the bonus money to both the local total and the panel's total win, then finishes
        /// the round the same way as a spin with no bonus.
        /// </summary>
        public void OnBonusOver(int _iBonusMoney)
        {
            SoundMgr.GetInstance.PlayBGMusic();
            m_iTotalMoney += _iBonusMoney;
            m_ControllerMgr.setTotalWin(_iBonusMoney);
            m_iBonusMoney = _iBonusMoney;
            OnComplete();
        }

        /// <summary>
        /// Slot numbers from LineCheck index m_PLayUnit directly, so they must be 0 to 26. Every
        /// unit not flagged as a winner is dimmed, and the flagged ones play their effect.
        /// </summary>
        void ShowResult(int[] _iAryResult)
        {
            SoundMgr.GetInstance.PlayRollMusic(false, true);
            SoundMgr.GetInstance.PlaySound(3);

            for (int i = 0; i < _iAryResult.Length; i++)
            {
                m_PLayUnit[_iAryResult[i]].setUnitWin();
            }
            for (int i = 0; i < MAX_UNIT; i++)
            {
                if (!m_PLayUnit[i].bPlayEffect)
                {
                    m_PLayUnit[i].ShowDark(true);
                }
                else
                {
                    m_PLayUnit[i].PlayEffect();
                }
            }
        }

        void ShowScore(int _iScore)
        {
            m_iTotalMoney += _iScore;
            m_WinEffect.showEarnMoney(_iScore, m_unityactionWinEffect);

            m_ControllerMgr.setTotalWin(_iScore);
        }

        /// <summary>
        /// The roll music is stopped here only outside auto-spin, then the big-win check runs.
        /// </summary>
        void OnComplete()
        {
            if (!m_ControllerMgr._bAutoSpin)
            {
                SoundMgr.GetInstance.PlayRollMusic(false, true);
                // 拉霸音消失
            }
            
            RunBigWin();
        }

        /// <summary>
        /// Compares the server's total win plus any bonus with the sum accumulated on screen, and
        /// logs either a mismatch with the raw packet or the round total.
        /// </summary>
        void PrintTest()
        {
            string sDateTime = System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
            if (m_iServerScore + m_iBonusMoney != m_iTotalMoney)
            {
                Utility.CFileManager.GetInstance().WriteOrdinaryTestFile(true, sDateTime + " Game014Service 分數錯誤!正確：" + (m_iServerScore + m_iBonusMoney) + "錯誤：" + m_iTotalMoney
                                 + " [Game] Packet:" + Utility.CArrays.ToString(m_byteAryData), "GameDataLog");
            }
            else
            {
                DebugMgr.Log("此局結束," + m_iTotalMoney);

                Utility.CFileManager.GetInstance().WriteOrdinaryTestFile(true, sDateTime + " Game014Service 此局結束," + m_iTotalMoney, "GameDataLog");
            }
        }

        /// <summary>
        /// The big win is shown when the panel's win reaches 30 times the bet; for example, with a
        /// bet of 500 the threshold is 15000. Otherwise the round ends immediately.
        /// </summary>
        void RunBigWin()
        {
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

        /// <summary>
        /// Also runs as the big-win effect's completion callback. It starts the score wash and
        /// clears the round totals.
        /// </summary>
        void RunBigWinOver()
        {
            m_ControllerMgr.startWashPoint();

            m_iTotalMoney = 0;
            m_iBonusMoney = 0;
        }

        /// <summary>
        /// Also subscribed to the panel's wash-score end, so the next spin starts with a cleared
        /// cursor, bonus flag and totals.
        /// </summary>
        void Reset()
        {
            m_bBonus = false;
            m_iDataCount = 0;
            m_iBonusMoney = 0;
            m_iTotalMoney = 0;
        }

        void StopRollMusic()
        {
            SoundMgr.GetInstance.PlayRollMusic(false, true);
        }
    }

}
