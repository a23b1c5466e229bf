/*
 * Drives the reels, background, lines, sound and win animations for this game, and reports back
 * through m_BarStopCallBack and m_WinAniCallBack. Initial must run first: it wires the reel stop,
 * creates the play units and the timer, and hooks the animation manager's score and bonus
 * callbacks. StartRun spins the reels, SetResult gives them the stop board, and the reel stop
 * raises m_BarStopCallBack. PlayWinAni ends by raising m_WinAniCallBack. SettleScore may show a
 * big win and then starts the controller's startWashPoint after a delay. SetWinEffect and
 * SetBigWin must supply their components before scores or big wins are shown.
 */
using UnityEngine;
using Public;
using I_MVC;
using UTimer_Test;

namespace GameService017
{
    public class GameSerivice17View : MonoBehaviour, IView<GameData.ResultData, GameData.AllWinData>
    {
        private CGameControlMgr m_ControllerMgr;
        private CGameControlWinEffect m_WinEffect;
        private CGameControlBigWin m_BigWin;

        [SerializeField] private CBarMachine m_Bar;
        [SerializeField] private BgAni m_BgAni;
        [SerializeField] private LineMgr m_LineMgr;
        [SerializeField] private SoundMgr m_SoundMgr;

        private VAniMgr m_AniMgr = new VAniMgr();
        private DelayTimer m_timerFake;
        [SerializeField] private float m_fEndDelay = 0.5f;

        public delegate void CallBonusEvent();

        public CallBonusEvent m_CallBonus;
        public event BarStopCallBack m_BarStopCallBack;
        public event WinAniCallBack m_WinAniCallBack;

        public void Initial(CGameControlMgr _ControllerMgr)
        {
            m_ControllerMgr = _ControllerMgr;

            m_Bar.m_Finish += new CBarManager.FUNDEF_FinishEvent(OnBarStop);
            m_Bar.SetSoundMgr(m_SoundMgr);
            m_Bar.CreatePlayUnit();

            // Added at runtime and used for the delays after a score pop-up and after settling.
            m_timerFake = gameObject.AddComponent(typeof(DelayTimer)) as DelayTimer;

            m_AniMgr.Initial(m_Bar.m_AryPlayUnit, m_Bar, m_BgAni, m_SoundMgr);
            m_AniMgr.SetControlMgr(_ControllerMgr);
            m_AniMgr.SetLineMgr(m_LineMgr);
            m_AniMgr.m_AddScore += new VAniMgr.AddScoreCallBack(AddScore);
            m_AniMgr.m_BonusCallBack += new VAniMgr.AniCallBack(CallBonus);
        }

        public void OnEnterGame()
        {
            m_SoundMgr.PlayBGMusic(0);
            m_AniMgr.SetLightEnable(true);
        }

        public void InitBarData(int[] _Data)
        {
            m_Bar.ResetAssign(_Data);
        }

        void Update()
        {
            // Every non-null play unit is ticked once per frame from here.
            if (m_Bar.m_AryPlayUnit != null && m_Bar.m_AryPlayUnit.Length > 0)
            {
                for (int i = 0; i < m_Bar.m_AryPlayUnit.Length; i++)
                {
                    if (null != m_Bar.m_AryPlayUnit[i])
                        m_Bar.m_AryPlayUnit[i].UpdateTick();
                }
            }
        }

        public void StartRun()
        {
            m_Bar.StartRun();
            m_SoundMgr.PlayRollMusic(true, 0);
        }

        public void SetResult(GameData.ResultData ResultData)
        {
            // Only the first board of the result is sent to the reels.
            m_Bar.SetResult(ResultData.m_listAryiIconData[0]);
        }

        public void PlayWinAni(GameData.AllWinData _AllWinData)
        {
            if (_AllWinData == null)
            {
                // Null win data, which CheckData leaves after bad icons, skips straight to the
                // win-animation-over event.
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
            // The big-win threshold is 30 times the bet: with bet 100, a win of 3,000 shows the
            // big win and 2,999 does not.
            if (m_ControllerMgr.iWinMoney >= m_ControllerMgr._iBetMoney * 30)
            {
                m_BigWin.showBigWinMoney(m_ControllerMgr.iWinMoney, m_ControllerMgr._iBetMoney, RunBigWinOver);
            }
            else
            {
                RunBigWinOver();
            }
        }

        void RunBigWinOver()
        {
            // After m_fEndDelay seconds, the controller's startWashPoint runs whether or not a big
            // win was shown.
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
                m_CallBonus();
        }

        private void AddScore(int _iScore)
        {
            m_WinEffect.showEarnMoney(_iScore, delegate
            {
                // After the pop-up ends and a further 0.5 seconds, the animation manager is told
                // to continue.
                m_timerFake.DelayTimeToDo(0.5f, m_AniMgr.OnAddScoreEnd);
            }, 2);
            m_ControllerMgr.setTotalWin(_iScore);
        }

        private void OnWinAniOver()
        {
            m_WinAniCallBack();
        }

        public void SetWinEffect(GameObject _go)
        {
            Transform _trans = _go.transform;
            _trans.SetParent(transform);
            // The win effect is parented to this view with a z scale of 0, while the big win goes
            // under the view's parent at full scale.
            _trans.localScale = new Vector3(1, 1, 0);
            _trans.localPosition = new Vector3(0, 0, 0);
            m_WinEffect = _go.GetComponent(typeof(CGameControlWinEffect)) as CGameControlWinEffect;
        }

        public void SetBigWin(GameObject _go)
        {
            Transform _trans = _go.transform;
            _trans.SetParent(transform.parent);
            _trans.localScale = new Vector3(1, 1, 1);
            _trans.localPosition = new Vector3(0, 0, 0);
            m_BigWin = _go.GetComponent(typeof(CGameControlBigWin)) as CGameControlBigWin;
        }
    }
}
