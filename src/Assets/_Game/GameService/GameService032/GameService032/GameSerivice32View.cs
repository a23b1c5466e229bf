/*
 * Runs the view side of a spinning bar machine. Initial wires the bars, line animation and
 * animation manager to the controller. StartRun spins the bars and SetResult hands them the icon
 * result; the bars' finish callback stops the roll music and raises m_BarStopCallBack. PlayWinAni
 * gives the win data to the animation manager, which reports scores through AddScore and bonus
 * requests through CallBonus, then m_WinAniCallBack fires. SettleScore shows a big-win display
 * when the win reaches 30 times the bet, then calls the controller's startWashPoint after a delay.
 * SetSoundMgr, SetWinEffect and SetBigWin supply objects that later calls use without null checks.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Public;
using static GameService032.GameData;

namespace GameService032
{
    public class GameSerivice32View : MonoBehaviour, I_MVC.IView<ResultData, AllWinData>
    {
        public delegate void CallBonusEvent();

        /// <summary>
        /// OnBarStop raises this with no null check, so a subscriber must be attached before the
        /// bars finish.
        /// </summary>
        public event I_MVC.BarStopCallBack m_BarStopCallBack;
        /// <summary>
        /// OnWinAniOver invokes this with no null check, even when PlayWinAni receives null.
        /// </summary>
        public event I_MVC.WinAniCallBack m_WinAniCallBack;

        private CGameControlMgr m_ControllerMgr;
        private CGameControlWinEffect m_WinEffect;
        private CGameControlBigWin m_BigWin;

        [SerializeField]
        private CBarMachine m_Bar;
        [SerializeField]
        private GameObject m_pLineObj;
        [SerializeField]
        private GameObject m_pRateGame;
        [SerializeField]
        private GameObject m_pBgCreater;
        [SerializeField]
        private GameObject m_pSpriteGroup;

        private LineAni m_LineAni;
        public CallBonusEvent m_CallBonus;
        /// <summary>
        /// Created with the field so that Initial can hook its events; Initial must run before
        /// PlayWinAni or BonusBack.
        /// </summary>
        private VAniMgr m_AniMgr = new VAniMgr();

        /// <summary>
        /// Seconds that RunBigWinOver waits before calling the controller's startWashPoint.
        /// </summary>
        [SerializeField]
        private float m_fEndDelay = 0.5f;

        private UTimer_Test.DelayTimer m_timerFake;

        //Sound
        private SoundMgr m_SoundMgr;

        public void Initial(CGameControlMgr _ControllerMgr)
        {
            m_ControllerMgr = _ControllerMgr;

            if (null != m_pBgCreater)
            {
                var pBg = Instantiate(m_pBgCreater, this.transform);
            }

            if (null != m_pSpriteGroup)
            {
                var pSpriteGroup = Instantiate(m_pSpriteGroup, this.transform);
            }

            // Subscribed before any run starts, so OnBarStop receives every finish of the bars.
            m_Bar.m_funFinish += OnBarStop;
            m_Bar.SetBarPos();
            m_Bar.CreatePlayUnit();
            if (null != m_pLineObj)
            {
                GameObject pLine = GameObject.Instantiate(m_pLineObj, this.transform);
                m_LineAni = pLine.GetComponent(typeof(LineAni)) as LineAni;
                m_LineAni.Initial();
            }

            if (null != m_pRateGame)
            {
                // Replaces the prefab reference with the spawned instance, so a second call to
                // Initial would clone that instance.
                m_pRateGame = GameObject.Instantiate(m_pRateGame, this.transform);
            }
            // Uses the play units created just above. m_LineAni stays null when no line prefab is
            // set.
            m_AniMgr.Initial(m_Bar.m_AryPlayUnit, m_LineAni);
            m_AniMgr.m_AddScore += AddScore;
            m_AniMgr.m_BonusCallBack += CallBonus;

            //fake delay timer
            m_timerFake = this.gameObject.AddComponent(typeof(UTimer_Test.DelayTimer)) as UTimer_Test.DelayTimer;
        }

        public void SetSoundMgr(SoundMgr _SoundMgr)
        {
            m_SoundMgr = _SoundMgr;
            m_Bar.SetSoundMgr(m_SoundMgr);
            m_AniMgr.SetSoundMgr(m_SoundMgr);
            m_SoundMgr.PlayBGMusic(0);
        }

        public void InitBarData(int[] _Data)
        {
            m_Bar.ResetAssign(_Data);
        }

        void Update()
        {
            // Ticks every play unit by hand each frame. An unset or empty array and null slots are
            // skipped.
            if (m_Bar.m_AryPlayUnit != null && m_Bar.m_AryPlayUnit.Length > 0)
            {
                for (int i = 0; i < m_Bar.m_AryPlayUnit.Length; i++)
                {
                    if (null != m_Bar.m_AryPlayUnit[i])
                    {
                        m_Bar.m_AryPlayUnit[i]
                            .UpdateTick();
                    }
                }
            }
        }

        public void StartRun()
        {
            m_Bar.StartRun();
            m_SoundMgr.PlayRollMusic(true, 0);
        }
        public void SetResult(ResultData ResultData)
        {
            m_Bar.SetResult(ResultData.m_iAryiIconData);
        }
        public void PlayWinAni(AllWinData _AllWinData)
        {
            // A null win skips the animation but still reports completion, so the caller's flow
            // continues.
            if (null == _AllWinData)
            {
                OnWinAniOver();
                return;
            }
            m_AniMgr.PlayAni(_AllWinData, OnWinAniOver);
        }
        public void BonusBack(int _iBonusMoney)
        {
            m_SoundMgr.PlayBGMusic(0);
            m_ControllerMgr.setTotalWin(_iBonusMoney);
            m_AniMgr.BonusBack();
        }
        public void SettleScore(int _iWinScore)
        {
            // The total comes from the controller, not from the parameter. With a bet of 100, a
            // win of 3000 shows the big win, while 2999 goes straight to RunBigWinOver.
            if (m_ControllerMgr.iWinMoney >= m_ControllerMgr._iBetMoney * 30)
            {
                // m_BigWin must already be set by SetBigWin. RunBigWinOver runs when the display
                // finishes.
                m_BigWin.showBigWinMoney(m_ControllerMgr.iWinMoney, m_ControllerMgr._iBetMoney,
              RunBigWinOver);
            }
            else
            {
                RunBigWinOver();
            }
        }
        private void RunBigWinOver()
        {
            m_timerFake.DelayTimeToDo(m_fEndDelay, m_ControllerMgr.startWashPoint);
        }

        private void OnBarStop()
        {
            m_Bar.Onstop();
            m_SoundMgr.PlayRollMusic(false, 0);

            m_BarStopCallBack();
        }

        private void CallBonus()
        {
            if (m_CallBonus != null)
            {
                m_CallBonus();
            }
        }

        private void AddScore(int _iScore, int _iRound)
        {

        }

        private void AddScore(int _iScore)
        {
            // Passes the manager's OnAddScoreEnd as the continuation, so its sequence resumes
            // after the effect. The score is also added to the controller's total.
            m_WinEffect.showEarnMoney(_iScore, m_AniMgr.OnAddScoreEnd, 2);
            m_ControllerMgr.setTotalWin(_iScore);
        }

        private void OnWinAniOver()
        {
            m_WinAniCallBack();
        }

        //遊戲外的特效傳進來
        public void SetWinEffect(GameObject _go)
        {
            Transform root = _go.transform;
            root.SetParent(this.transform);
            // A z scale of 0 flattens the effect along depth.
            root.localScale = new Vector3(1, 1, 0f);
            root.localPosition = new Vector3(0f, 0f, 0f);
            CGameControlWinEffect eff = _go.GetComponent(typeof(CGameControlWinEffect)) as CGameControlWinEffect;
            m_WinEffect = eff;
        }

        public void SetBigWin(GameObject _go)
        {
            Transform root = _go.transform;
            // Parented to this view's parent rather than to the view, at a reset local position.
            root.SetParent(this.transform.parent);
            root.localScale = new Vector3(1, 1, 1);
            root.localPosition = new Vector3(0f, 0f, 0f);
            CGameControlBigWin eff = _go.GetComponent(typeof(CGameControlBigWin)) as CGameControlBigWin;
            m_BigWin = eff;
        }
    }
}
