/*
 * Drives one spin round for this game, from reel start to handing control back. Awake builds the
 * line checker, animation manager and delay timer, instantiates the background, reel machine and
 * sprite group, and hooks OnBarStop to the reels' finish event. After a spin, OnBarStop passes the
 * result to LineCheck, OnLineCheckOver starts the animations, and OnPlayAniEnd shows the score.
 * OnAddScoreEnd then moves on to the next scatter step, the bonus or OnComplete, which ends
 * through RunBigWin and a delayed startWashPoint. The line list, scatter and bonus flags and money
 * fields are shared across these steps. SetWinEffect, SetBigWin and Initial must run before the
 * first spin.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using System;

namespace GameService006
{
    public class GameService006Controller : MonoBehaviour
    {
        private Public.CGameControlMgr m_ControllerMgr;
        private Public.CGameControlWinEffect m_WinEffect;
        private Public.CGameControlBigWin m_BigWin;

        private CBarManager m_BarMgr;

        private LineCheck m_LineCheck;

        private PlayUnit[] m_AryPLayUnit;

        private AniMgr m_AniMgr;

        public SoundMgr m_SoundMgr;

        private UTimer_Test.DelayTimer m_timerFake;

        private UnityAction m_unityactionWinEffect;
        private UnityAction m_unityactionBigWin;

        private int m_iServerScore;        //底注--伺服器回應的分數
        /// <summary>
        /// 底分
        /// </summary>
        public int iServerScore
        {
            get { return m_iServerScore; }
            set { m_iServerScore = value; }
        }

        private int m_iBonusMoney;      //紅利金額

        private int m_iWinMoney;        //中獎金額

        private int m_iTotalMoney;      //得分金額

        private int m_iBetMoney;        //押注金額

        private byte[] m_byteAryData;   //訊息

        private bool m_bBonus;          //是否紅利

        private bool m_bScatter;        //是否scatter

        static int MAX_UNIT = GameRule.MAX_UNIT;

        private List<LineData> m_AryLineData;

        [SerializeField]
        private GameObject m_pBgCreater;

        [SerializeField]
        private GameObject m_pBarMachine;

        [SerializeField]
        private GameObject m_pSpriteGroup;

        [SerializeField]
        private ParticleSystem m_ParSpin;

        [SerializeField]
        private ParticleSystem m_ParWin;

        [SerializeField]
        private float m_fEndDelay = 0.5f;

        void Awake()
        {
            if (m_LineCheck == null)
            {
                m_LineCheck = new LineCheck();
            }

            if (m_AniMgr == null)
            {
                m_AniMgr = new AniMgr();
            }

            // Added at runtime and used only to delay the final hand-back in RunBigWinOver.
            m_timerFake = this.gameObject.AddComponent(typeof(UTimer_Test.DelayTimer)) as UTimer_Test.DelayTimer;

            // Stored once so the same delegates are passed to the win-effect and big-win views
            // every round.
            m_unityactionWinEffect = OnAddScoreEnd;
            m_unityactionBigWin = RunBigWinOver;

            if (null != m_pBgCreater)
            {
                Transform trans = (Instantiate(m_pBgCreater, transform)as GameObject).transform;

                BgCreator _bgCreator = trans.GetComponent<BgCreator>();

                //半滿
                if (_bgCreator._iCurrentGameNo == 37)
                {
                    m_ParSpin = trans.Find("FX/Ribbons_Spin").GetComponent<ParticleSystem>();
                    m_ParWin = trans.Find("FX/Ribbons_Win").GetComponent<ParticleSystem>();
                }
            }

            if (null != m_pBarMachine)
            {
                m_BarMgr = (Instantiate(m_pBarMachine, transform.Find("Bar")) as GameObject).GetComponent<CBarManager>();
            }
            if (null != m_pSpriteGroup)
            {
                GameObject _go = Instantiate(m_pSpriteGroup, transform.parent) as GameObject;
            }

            // Needs m_pBarMachine to be set, since m_BarMgr is otherwise null here.
            m_BarMgr.SetBarPos();
            m_BarMgr.m_funFinish += new Public.CBarManager.FUNDEF_FinishEvent(OnBarStop);
        }

        /// <summary>
        /// 設定特效介面
        /// </summary>
        /// <param name="_go"></param>
        public void SetWinEffect(GameObject _go)
        {
            // The win effect is parented under this object, while SetBigWin below parents the
            // big-win view under this object's parent.
            Transform trans = _go.transform;
            trans.SetParent(transform);
            trans.localScale = new Vector3(1, 1, 1);
            trans.localPosition = new Vector3(0, 0, 0);

            Public.CGameControlWinEffect _WinEffect = _go.GetComponent(typeof(Public.CGameControlWinEffect)) as Public.CGameControlWinEffect;

            m_WinEffect = _WinEffect;
        }

        /// <summary>
        /// 設定特效介面
        /// </summary>
        /// <param name="_go"></param>
        public void SetBigWin(GameObject _go)
        {
            Transform trans = _go.transform;
            trans.SetParent(transform.parent);
            trans.localScale = new Vector3(1, 1, 1);
            trans.localPosition = new Vector3(0, 0, 0);

            Public.CGameControlBigWin _BigWin = _go.GetComponent(typeof(Public.CGameControlBigWin)) as Public.CGameControlBigWin;
            m_BigWin = _BigWin;
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Initial(Public.CGameControlMgr _GameControlMgr)
        {
            // Stores the control manager that later steps read the bet and win from and call to
            // hand back control, then builds the reel overlays.
            m_ControllerMgr = _GameControlMgr;
            m_BarMgr.Init();
            m_SoundMgr.PlayBGMusic();
        }

        public void StartRun()
        {
            if (null != m_ParSpin)
            {
                m_ParSpin.Play();
            }

            m_BarMgr.StartRun();
        }

        public void SetResult(int[] _iAryResult)
        {
            m_SoundMgr.PlayRollMusic(true, 0.2f);
            m_BarMgr.SetResult(_iAryResult);
        }

        public void ResetAssign(int[] _iAryResult)
        {
            m_BarMgr.ResetAssign(_iAryResult);
        }

        /// <summary>
        /// 取得押注金額
        /// </summary>
        /// <returns> 押注金額</returns>
        public int getBetMoney()
        {
            m_iBetMoney = m_ControllerMgr._iBetMoney;

            return m_iBetMoney;
        }

        public void setData(byte[] _byteAryData)
        {
            m_byteAryData = _byteAryData;
        }

        private void OnBarStop()
        {
            m_BarMgr.OnStop();

            // AryPlayUnit is a fixed 15-entry array, so after the first stop the length check
            // passes and AniMgr keeps the units it already has.
            if (m_AryPLayUnit == null || m_AryPLayUnit.Length != GameRule.MAX_UNIT)
            {
                m_AryPLayUnit = m_BarMgr.AryPlayUnit;

                m_AniMgr.setPlayUnit(m_AryPLayUnit);

                m_AniMgr.setBarUnit(m_BarMgr.AryBarUnit);
            }

            m_AniMgr.AniReset();

            // getResult is null if SetResult has never run.
            m_LineCheck.CheckData(m_BarMgr.getResult(), m_ControllerMgr._iBetMoney, OnLineCheckOver);
        }


        private void OnLineCheckOver(List<LineData> _AryLineData, bool _bBonus)
        {
            m_bBonus = _bBonus;

            // With no winning lines, all animation is skipped and the round goes straight to
            // OnComplete.
            if (_AryLineData != null && _AryLineData.Count > 0)
            {
                m_AryLineData = _AryLineData;

                m_AniMgr.setCallBack(OnPlayAniEnd);

                // An entry with iLine -1 at the front is the scatter: it animates alone first, and
                // OnAddScoreEnd later removes it and plays the remaining lines.
                if (m_AryLineData[0].iLine == -1)
                {
                    m_bScatter = true;
                    m_AniMgr.PlayScatterAni(_AryLineData);
                    m_SoundMgr.PlaySound(4, false, 0.7f);
                }
                else
                {
                    if(_bBonus)
                        m_SoundMgr.PlaySound(1, false, 1f);
                    else
                        m_SoundMgr.PlaySound(4, false, 0.7f);

                    m_AniMgr.PlayWinAni(m_AryLineData, _bBonus);
                }
            }
            else
            {
                OnComplete();
            }
        }

        /// <summary>
        /// 得分畫面結束時
        /// </summary>
        private void OnAddScoreEnd()
        {
            // Zeroed first because the list form of getScore adds onto m_iWinMoney.
            m_iWinMoney = 0;

            // Example with [scatter, line] and no bonus: the scatter scores entry 0 and this
            // branch removes it. The remaining line then plays and ShowScore sums it, and the next
            // pass here reaches OnComplete.
            if (m_bScatter)
            {

                m_AniMgr.setCallBack(OnPlayAniEnd);
                m_AryLineData.RemoveAt(0);
                m_bScatter = false;

                if (m_AryLineData != null && m_AryLineData.Count > 0)
                {
                    m_AniMgr.PlayWinAni(m_AryLineData, m_bBonus);

                    if (m_bBonus)
                        m_SoundMgr.PlaySound(1, false, 1f);
                    else
                        m_SoundMgr.PlaySound(4, false, 0.7f);
                }
                else
                {
                    OnComplete();
                }
            }
            else if (m_bBonus)
            {
                // A bonus round ends its scoring here and moves on to the bonus request instead of
                // finishing.
                OnBonusAniEnd();
            }
            else
            {
                OnComplete();
            }
        }
        /// <summary>
        /// 輸出log
        /// </summary>
        private void PrintTest()
        {
            string _strTimestamp = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
            if (m_iServerScore + m_iBonusMoney != m_iTotalMoney)
            {
                Utility.CFileManager _File = Utility.CFileManager.GetInstance();
                _File.WriteOrdinaryTestFile(true, _strTimestamp + " Game006Service 分數錯誤!正確：" + (m_iServerScore + m_iBonusMoney) + "錯誤：" + m_iTotalMoney
                   + " [Game] Packet:" + Utility.CArrays.ToString(m_byteAryData), "GameDataLog");
            }
            else
            {
                DebugMgr.Log("此局結束," + m_iTotalMoney);
                Utility.CFileManager.GetInstance().WriteOrdinaryTestFile(true, _strTimestamp + " Game006Service 此局結束," + m_iTotalMoney, "GameDataLog");
            }
        }

        /// <summary>
        /// 結束動畫
        /// </summary>
        void OnComplete()
        {
            RunBigWin();
        }
        /// <summary>
        /// 跑BigWin
        /// </summary>
        private void RunBigWin()
        {
            // A big win needs at least 30 times the bet: with a bet of 10, a win of 300 shows it,
            // while 299 goes straight to RunBigWinOver. The big-win view gets RunBigWinOver as its
            // completion action.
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
            // Waits m_fEndDelay, 0.5 seconds by default, before handing control back, and clears
            // the round totals for the next spin.
            m_timerFake.DelayTimeToDo(m_fEndDelay, m_ControllerMgr.startWashPoint);

            m_iTotalMoney = 0;
            m_iBonusMoney = 0;
        }

        /// <summary>
        /// 動畫播放結束時
        /// </summary>
        void OnPlayAniEnd()
        {
            // A scatter scores only its own entry at index 0; other results sum every remaining
            // entry.
            if (m_bScatter)
            {
                ShowScore(0);
            }
            else
            {
                ShowScore();
            }
        }

        void OnBonusAniEnd()
        {
            // Stops the background music, which BonusOver restarts. Offline, the bonus ends at
            // once with nothing added; online, a one-byte request is sent and the round continues
            // only when BonusOver is called with the amount.
            m_SoundMgr.DestroyBGMusic();
            //判斷是否離線
            if (GameNetworkMgr._bOffline)
            {
                BonusOver(0);  
            }
            else
            {
                bool _bSendSuccess = GameNetworkMgr.Current.su(new byte[] { 0x13 });
            }
        }

        /// <summary>
        /// Adds the bonus to both the round total and the bonus total, reports it to the control
        /// manager, then finishes through OnComplete.
        /// </summary>
        public void BonusOver(int _iBonusMoney)
        {
            m_SoundMgr.PlayBGMusic();

            m_iTotalMoney += _iBonusMoney;

            m_iBonusMoney += _iBonusMoney;

            m_ControllerMgr.setTotalWin(_iBonusMoney);

            OnComplete();
        }

        /// <summary>
        /// Adds every entry's score onto m_iWinMoney, so lines scoring 20 and 50 give 70 when it
        /// starts at 0. In the bonus path AniMgr has already removed the first entry, so that entry
        /// is not included.
        /// </summary>
        private void getScore(List<LineData> _AryLineData)
        {
            if (_AryLineData != null && _AryLineData.Count > 0)
            {
                for (int i = 0; i < _AryLineData.Count; i++)
                {
                    m_iWinMoney += _AryLineData[i].iScore;
                }
            }
        }

        /// <summary>
        /// Overwrites m_iWinMoney with a single entry's score; the index must lie inside the list.
        /// </summary>
        private void getScore(List<LineData> _AryLineData, int _iIndex)
        {
            if (_AryLineData != null && _AryLineData.Count > 0)
            {
                m_iWinMoney = _AryLineData[_iIndex].iScore;
            }
        }

        /// <summary>
        /// 顯示線條
        /// </summary>
        private void ShowLine()
        {
            for (int i = 0; i < m_AryLineData.Count; i++)
            {
                if (m_AryLineData[i].iLine != -1)
                {
                }
            }
        }

        /// <summary>
        /// 顯示分數
        /// </summary>
        private void ShowScore()
        {
            // A zero total skips the win effect and goes straight to OnAddScoreEnd; otherwise
            // OnAddScoreEnd runs when the win effect invokes the stored action.
            getScore(m_AryLineData);

            if (m_iWinMoney > 0)
            {
                m_iTotalMoney += m_iWinMoney;

                // Only this overload plays the win particles; the scatter score below does not.
                if (null != m_ParWin)
                {
                    m_ParWin.Play();
                }

                m_WinEffect.showEarnMoney(m_iWinMoney, m_unityactionWinEffect, 2f);

                m_ControllerMgr.setTotalWin(m_iWinMoney);
            }
            else
            {
                OnAddScoreEnd();
            }
        }

        private void ShowScore(int _iIndex)
        {
            getScore(m_AryLineData, _iIndex);

            if (m_iWinMoney > 0)
            {
                m_iTotalMoney += m_iWinMoney;

                m_WinEffect.showEarnMoney(m_iWinMoney, m_unityactionWinEffect, 2f);

                m_ControllerMgr.setTotalWin(m_iWinMoney);
            }
            else
            {
                OnAddScoreEnd();
            }
        }

    }
}
