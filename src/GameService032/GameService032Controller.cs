/*
 * Coordinates one spin between the view, the line checker, the shared GameData and the rate
 * manager through callbacks. Initial must run first: it subscribes to view and rate events and
 * fetches GameData, which the later methods use. Spin data goes to GameData.ParseData with
 * LineCheck as callback; the checker's result is stored and shown. The view's reel stop triggers
 * the win animation, whose end either settles at once or hands the win to the rate manager, whose
 * game-over event settles later.
 */
using UnityEngine;
using Public;
namespace GameService032
{
    public class GameService032Controller : MonoBehaviour
    {
        LineCheck m_CLineCheck;
        [SerializeField]
        RateMgr m_RateMgr;
        GameData m_GameData;
        CGameControlMgr m_CGameControlMgr;

        [SerializeField]
        GameSerivice32View m_GameView;
        [SerializeField]
        SoundMgr m_SoundMgr;
      
        public void SetWinEffect(GameObject _go)
        {
            m_GameView.SetWinEffect(_go);
        }
        public void SetBigWin(GameObject _go)
        {
            m_GameView.SetBigWin(_go);
        }
        //視圖初始化
        public void Initial(CGameControlMgr _ControllerMgr)
        {
            m_GameView.m_BarStopCallBack += ResultCallBack;
            m_GameView.m_WinAniCallBack += PlayWinAniOver;
            m_GameView.m_CallBonus += CallBonus;
            m_GameView.Initial(_ControllerMgr);
            m_GameView.SetSoundMgr(m_SoundMgr);
            this.m_CLineCheck = new LineCheck();
            this.m_CLineCheck.Initial();
            m_GameData = GameData.Instance;
            m_CGameControlMgr = _ControllerMgr;
            m_RateMgr.Initial(m_SoundMgr);
            m_RateMgr.m_RateGameOver += RateGameOver;
            m_RateMgr.m_RateFixMoney += FixRateScore;
        }
        public void InitVideoUrl(Video_Play.VideoSource[] _AryVideoSource)
        {
            m_RateMgr.InitVideoUrl(_AryVideoSource);
        }
        public void InitData(int[] _Data)
        {
            m_GameData.SetSpareData(_Data);
            m_GameView.InitBarData(_Data);
        }
        public void SendData(byte[] Data)
        {
            m_GameData.m_iBetMoney = m_CGameControlMgr._iBetMoney;
            // LineCheck is handed over as a callback; the checking runs only when GameData invokes
            // it.
            m_GameData.ParseData(Data, LineCheck);
        }
        public void RevRateResult(byte[] Data)
        {
            m_RateMgr.ReceiveResult(Data);
        }
        public void RevFinalMoney(byte[] Data)
        {
            m_RateMgr.ReceiveFinalMoney(Data);
        }
        public void StartRun()
        {
            m_GameView.StartRun();
        }

        public void SetResult()
        {
            m_GameView.SetResult(m_GameData.m_ResultData);
        }

        public void BonusOver(int _iBonusMoney)
        {
            // Bonus winnings accumulate until SettleScore adds them to the server amount and
            // OnComplete resets them.
            m_GameData.m_iBonusMoney += _iBonusMoney;
            m_GameView.BonusBack(_iBonusMoney);

        }

        //贏錢檢查
        void LineCheck()
        {
            m_CLineCheck.CheckData(m_CGameControlMgr._iBetMoney, m_GameData.m_ResultData, LineCheckOver);
        }

        void PlayWinAni()
        {
            m_GameView.PlayWinAni(m_GameData.m_AllWinData);
        }
        void CallBonus()
        {
            // Offline, the bonus closes at once with zero winnings; online, a one-byte request
            // carrying 0x13 is sent, the same code GameService032Main.NetworkHandle passes to the
            // bonus manager along with BonusOver as its callback.
            if (GameNetworkMgr._bOffline)
            {
                BonusOver(0);
            }
            else
            {
                byte[] byBet = { 0x13 };
                GameNetworkMgr.Current.su(byBet);
            }
        }
        
        void FixRateScore(int _iNowMoney)
        {
            m_CGameControlMgr.fixTotalWin(_iNowMoney);
        }
        void RateGameOver(int _iFinalTotalMoney, int _iFinalMoney)
        {
            m_GameData.CheckServerMoney(_iFinalTotalMoney, _iFinalMoney);
            SettleScore();
        }
        void SettleScore()
        {
            // Pays the server-confirmed amount plus any bonus money, then clears both totals so
            // the next spin starts from zero.
            m_GameView.SettleScore((int)m_GameData.iServerMoney + m_GameData.m_iBonusMoney);
            OnComplete();
        }
        

        void OnComplete()
        {
            m_GameData.m_iTotalMoney = 0;
            m_GameData.m_iBonusMoney = 0;
        }
        void ResultCallBack()
        {
            PlayWinAni();
        }
        void LineCheckOver(GameData.AllWinData _AllWinData)
        {
            // _AllWinData is null when LineCheck found no winning line.
            m_GameData.CheckData(_AllWinData);
            SetResult();
        }
       
       
        void PlayWinAniOver()
        {
            if (!m_CGameControlMgr._bAutoSpin)
            {
                // Manual spins with a win from 1 to 1,999,999 go to the rate manager; a win of 0,
                // one of 2,000,000 or more, or any auto spin settles straight away.
                if (0 >= m_CGameControlMgr.iWinMoney || m_CGameControlMgr.iWinMoney >= 2000000)
                {
                    SettleScore();
                    return;
                }
                else
                {
                    m_RateMgr.ChooseRate(m_CGameControlMgr.iWinMoney);
                }
            }
            else{
                SettleScore();
            }
        }

        void OnDestroy()
        {
            GameRule.Instance.OnDestroy();
        }
    }
}
