/*
 * Runs the presentation of a spin in this slot game. Reels are started and given a result, and
 * when they stop the grid is line-checked. Each winning pass animates, adds its score, refills
 * icons and checks the grid again. The cascade loops until a check finds no lines, and then a
 * big-win or normal win display runs before the host manager is told to continue. Round, win and
 * total counters are shared across these callbacks and are cleared when the spin ends.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Events;
using System.Collections.Generic;
using GameService018;
using Public;
namespace GameService018
{
    public class GameService18Controller : MonoBehaviour
    {
        [SerializeField]
        GameObject pSnow = null;
        [SerializeField]
        GameObject pSpriteGroup = null;
        /// <summary>
        /// Seconds to wait after the win display before the manager's startWashPoint is called.
        /// </summary>
        [SerializeField]
        float m_fEndDelay = 1.5f;
        Public.CGameControlMgr m_ControllerMgr;
        CBarManager m_BarMgr;
        LineCheck m_LineCheck;

        AniMgr m_AniMgr;
        PlayUnit[] m_AryPLayUnit;
        UTimer_Test.DelayTimer m_timerFake;
        Public.ComboScore m_ShowScore;
        Public.CGameControlBigWin m_BigWin;
        /// <summary>
        /// Cached delegate for RunBigWinOver, handed to the big-win display as its finish callback.
        /// </summary>
        UnityAction m_unityactionBigWin;
        [SerializeField]
        SoundMgr m_SoundMgr;

        int m_iServerScore = 0;
        public int iServerScore { get { return m_iServerScore; } set { m_iServerScore = value; } }
        /// <summary>
        /// Bonus payouts added during the current spin. With m_iServerScore it forms the expected
        /// total that PrintTest compares against.
        /// </summary>
        int m_iBonusMoney = 0;
        /// <summary>
        /// The last raw game-start packet, kept so PrintTest can write it into the log.
        /// </summary>
        byte[] m_byteAryData;
        
        /// <summary>
        /// Sum of line scores for the current cascade pass. OnAllAniEnd clears it before each new
        /// check.
        /// </summary>
        int m_iWinMoney;
        /// <summary>
        /// Running total of line wins and bonus money for the whole spin.
        /// </summary>
        int m_iTotalMoney;
        /// <summary>
        /// Number of scoring passes in the current spin. A value of 2 switches the background
        /// music, and RunBigWinOver resets it to 0.
        /// </summary>
        private int m_iRound;
        private int m_iBetMoney = 0;
        static int MAX_UNIT = 0;

        List<LineData> m_AryLineData;
        /// <summary>
        /// Fills in the bar and animation managers from this object's components and creates the
        /// line checker. It also adds a delay timer component and subscribes OnBarStop to the bar
        /// manager's finish event, so reels that stop drive the rest of the spin.
        /// </summary>
        void Awake()
        {
            if (m_BarMgr == null)
            {
                m_BarMgr = transform.GetComponent<CBarManager>();
            }
            if (m_AniMgr == null)
            {
                m_AniMgr = transform.GetComponent<AniMgr>();
            }
            if (m_LineCheck == null)
            {
                m_LineCheck = new LineCheck();
            }
            m_unityactionBigWin = new UnityAction(RunBigWinOver);
            m_timerFake = gameObject.AddComponent(typeof(UTimer_Test.DelayTimer)) as UTimer_Test.DelayTimer;
            m_BarMgr.m_funFinish += new CBarManager.FUNDEF_FinishEvent(OnBarStop);


            GameObject _go = null;

            if (pSnow != null)
            {
                _go = GameObject.Instantiate(pSnow) as GameObject;
            }
            _go.transform.SetParent(this.transform.parent);
            _go.transform.localScale = new Vector3(1, 1, 1);
            // Places the spawned snow object under the parent, at native scale and 314 units up.
            _go.transform.localPosition = new Vector3(0 , 314, 0);

            if (pSnow != null)
            {
                _go = GameObject.Instantiate(pSpriteGroup) as GameObject;
            }
        }

        /// <summary>
        /// Reparents the win-score prefab beside this controller and resets its scale and position.
        /// It then keeps its ComboScore and registers OnAddScoreEnd as that score's callback.
        /// </summary>
        public void SetWinEffect(GameObject _go)
        {
            Transform trans = _go.transform;
            trans.SetParent(this.transform.parent);
            trans.localScale = new Vector3(1, 1, 1);
            trans.localPosition = new Vector3(0, 0, 0);
            ComboScore _Score = _go.GetComponent(typeof(ComboScore)) as ComboScore;
            m_ShowScore = _Score;
            m_ShowScore.setCallBack(new UnityAction(OnAddScoreEnd));
        }

        /// <summary>
        /// Parents the big-win prefab two levels up, which is one level higher than the win effect.
        /// </summary>
        public void SetBigWin(GameObject _go)
        {
            Transform trans = _go.transform;
            trans.SetParent(this.transform.parent.parent);
            trans.localScale = new Vector3(1, 1, 1);
            trans.localPosition = new Vector3(0, 0, 0);
            CGameControlBigWin _BigWin = _go.GetComponent(typeof(CGameControlBigWin)) as CGameControlBigWin;
            m_BigWin = _BigWin;
        }

        /// <summary>
        /// Must run before any spin, because getBetMoney, OnBarStop and RunBigWin all read
        /// m_ControllerMgr.
        /// </summary>
        public void Initial(Public.CGameControlMgr _GameControlMgr)
        {
            m_ControllerMgr = _GameControlMgr;
            SetBarPos();

            m_SoundMgr.PlayBGMusic(0);
        }

        public void StartRun()
        {
            m_BarMgr.StartRun();
        }

        /// <summary>
        /// Starts the looping roll music; OnBarStop turns it off when the bar manager reports that
        /// the reels have stopped.
        /// </summary>
        public void SetResult(int[] _iAryResult)
        {
            m_SoundMgr.PlayRollMusic(true);
            m_BarMgr.SetResult(_iAryResult);
        }

        public void ResetAssign(int[] _iAryResult)
        {
            m_BarMgr.ResetAssign(_iAryResult);
        }

        /// <summary>
        /// Reads the current bet from the manager each time and caches it in m_iBetMoney.
        /// </summary>
        public int getBetMoney()
        {
            m_iBetMoney = m_ControllerMgr._iBetMoney;
            return m_iBetMoney;
        }

        public void setData(byte[] _byteAryData)
        {
            m_byteAryData = _byteAryData;
        }

        /// <summary>
        /// Runs once the reels have stopped. It gives the animation manager the play and bar units
        /// only when none are cached or the cached array is not 49 long. It then resets the
        /// animations and line-checks the result against the current bet.
        /// </summary>
        void OnBarStop()
        {
            m_BarMgr.OnStop();
            m_SoundMgr.PlayRollMusic(false);
            m_SoundMgr.PlaySound(EnumDefine.SE.ReelStop, false, 1.0f);
            if (m_AryPLayUnit == null || m_AryPLayUnit.Length != 49)
            {
                m_AryPLayUnit = m_BarMgr.AryPlayUnit;
                m_AniMgr.setPlayUnit(m_AryPLayUnit);
                m_AniMgr.setBarUnit(m_BarMgr.AryBarUnit);
            }
            m_AniMgr.AniReset();
            m_LineCheck.CheckData(m_BarMgr.getResult(), m_ControllerMgr._iBetMoney, OnLineCheckOver);
        }

        /// <summary>
        /// A null or empty line list ends the spin through OnComplete. Otherwise the list is stored
        /// and the win animation is played. Its end callback leads to the bonus path if the bonus
        /// flag is set, or to scoring if not.
        /// </summary>
        void OnLineCheckOver(List<LineData> _AryLineData, bool _bBonus)
        {
            if (_AryLineData != null)
            {
                if (_AryLineData.Count > 0)
                {
                    m_AryLineData = _AryLineData;
                    m_SoundMgr.PlaySound(EnumDefine.SE.WinBallAppear, false, 0.7f);
                    if (_bBonus)
                    {
                        m_AniMgr.setCallBack(OnBonusAniEnd);
                    }
                    else
                    {
                        m_AniMgr.setCallBack(OnExpAniEnd);
                    }
                    m_AniMgr.PlayWinAni(_AryLineData, _bBonus);
                    return;
                }
            }
            OnComplete();
        }

        /// <summary>
        /// Refill step of the cascade. It arms DelayToNextRound as the animation callback before
        /// SupplyIcon, so the refill animation's end re-enters the check loop.
        /// </summary>
        void OnAddScoreEnd()
        {
            m_AniMgr.setCallBack(DelayToNextRound);
            m_AniMgr.SupplyIcon();
        }

        /// <summary>
        /// A round count of 2 or more means the music was switched in OnExpAniEnd or BonusOver, so
        /// the default track is restored here.
        /// </summary>
        void OnComplete()
        {
            if (m_iRound >= 2)
            {
                m_SoundMgr.PlayBGMusic(0);
            }
            RunBigWin();
        }

        /// <summary>
        /// Logs an error with the stored packet when server score plus bonus differs from the
        /// accumulated total, and otherwise logs the final total.
        /// </summary>
        void PrintTest()
        {
            string _sTime = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
            if (m_iServerScore + m_iBonusMoney != m_iTotalMoney)
            {
                Utility.CFileManager.GetInstance().WriteOrdinaryTestFile(true, _sTime+" Game018Service 分數錯誤!正確：" + (m_iServerScore + m_iBonusMoney) + "錯誤：" + m_iTotalMoney + " [Game] Packet:" + Utility.CArrays.ToString(m_byteAryData), "GameDataLog");
            }
            else
            {
                DebugMgr.Log("此局結束," + m_iTotalMoney);
                Utility.CFileManager.GetInstance().WriteOrdinaryTestFile(true, _sTime + " Game018Service 此局結束," + m_iTotalMoney, "GameDataLog");
            }
        }

        /// <summary>
        /// A win of at least 30 times the bet uses the big-win display; with a bet of 1000 that
        /// means 30000 or more. Both branches end in RunBigWinOver.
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
                m_ShowScore.showYouWin(m_ControllerMgr.iWinMoney, RunBigWinOver);
            }
        }

        /// <summary>
        /// Schedules the manager's next step after m_fEndDelay and clears the per-spin counters for
        /// the next spin.
        /// </summary>
        void RunBigWinOver()
        {
            m_timerFake.DelayTimeToDo(m_fEndDelay, m_ControllerMgr.startWashPoint);
            m_iTotalMoney = 0;
            m_iBonusMoney = 0;
            m_iRound = 0;
        }

        void DelayToNextRound()
        {
            // Waits half a second after the refill before the grid is checked again.
            m_timerFake.DelayTimeToDo(0.5f, OnAllAniEnd);
        }

        /// <summary>
        /// Clears the pass win, rebuilds the play units from the refilled bars and line-checks
        /// again. This closes the cascade loop back into OnLineCheckOver.
        /// </summary>
        void OnAllAniEnd()
        {
            m_iWinMoney = 0; 
            m_BarMgr.ResetPlayUnit();
            m_AniMgr.setPlayUnit(m_BarMgr.AryPlayUnit);
            m_LineCheck.CheckData(m_BarMgr.getResult(), m_ControllerMgr._iBetMoney, OnLineCheckOver);
        }

        void OnExpAniEnd()
        {
            ShowScore();
            if (m_iRound == 2)
            {
                m_SoundMgr.PlayBGMusic(1);
            }
        }

        /// <summary>
        /// Offline play settles the bonus at once with zero money. Online play sends a one-byte
        /// 0x13 request, and the reply is handled in the main class, which ends by calling
        /// BonusOver.
        /// </summary>
        void OnBonusAniEnd()
        {
            m_SoundMgr.DestroyBGMusic();
            if (GameService018.GameNetworkMgr._bOffline)
            {
                BonusOver(0);
            }
            else
            {
                GameService018.GameNetworkMgr.Current.su(new byte[] { 0x13 });
            }
        }

        /// <summary>
        /// Adds the bonus to both spin counters and to the manager's total. It then hands
        /// OnExpAniEnd to BonusOverCheck so that scoring of the lines continues.
        /// </summary>
        public void BonusOver(int _iBonusMoney)
        {
            if (m_iRound >= 2)
            {
                m_SoundMgr.PlayBGMusic(1);
            }
            else
            {
                m_SoundMgr.PlayBGMusic(0);
            }
            m_iTotalMoney += _iBonusMoney;
            m_iBonusMoney += _iBonusMoney;
            m_ControllerMgr.setTotalWin(_iBonusMoney);
            m_AniMgr.BonusOverCheck(OnExpAniEnd);
        }

        void SetBarPos()
        {
            m_BarMgr.SetBarPos();
        }

        /// <summary>
        /// Adds every line's iScore into m_iWinMoney. Null or empty lists add nothing.
        /// </summary>
        void getScore(List<LineData> _AryLineData)
        {
            if (_AryLineData != null)
            {
                if (_AryLineData.Count > 0)
                {
                    for (int i = 0; i < _AryLineData.Count; i++)
                    {
                        m_iWinMoney += _AryLineData[i].iScore;
                    }
                }
            }
        }

        void ShowLine()
        {
            for (int i = 0; i < m_AryLineData.Count; i++)
            {
                if (m_AryLineData[i].iLine == -1)
                {
                }
            }
        }

        /// <summary>
        /// Only a positive pass win counts a round, updates the totals and moves on to the refill.
        /// With zero, no further callback is started from here.
        /// </summary>
        void ShowScore()
        {
            getScore(m_AryLineData);
            if (m_iWinMoney > 0)
            {
                m_iRound++;
                m_iTotalMoney += m_iWinMoney;
                m_ControllerMgr.setTotalWin(m_iWinMoney);
                OnAddScoreEnd();
            }
        }
    }
}
