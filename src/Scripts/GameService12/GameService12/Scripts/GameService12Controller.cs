/*
 * Ties the game data, the line check and the view into one spin cycle. Initial subscribes to the
 * view's events and caches the data singleton and control manager, so it must run before InitData
 * or SendData. SendData parses the reply and runs LineCheck, whose result reaches LineCheckOver,
 * and LineCheckOver sends the result to the view. The view's events then lead through
 * ResultCallBack to the win animation and through PlayWinAniOver to score settlement, which clears
 * the totals for the next spin. Bonus winnings collected through BonusOver are added to the
 * settled amount.
 */
using UnityEngine;

namespace GameService012
{
    public class GameService012Controller : MonoBehaviour
    {
        private LineCheck m_CLineCheck;
        private GameData m_GameData;
        private Public.CGameControlMgr m_CGameControlMgr;
        [SerializeField]
        private GameSerivice12View m_GameView = null;
        [SerializeField]
        private SoundMgr m_SoundMgr = null;

        public void SetWinEffect(GameObject _go)
        {
            m_GameView.SetWinEffect(_go);
        }
        public void SetBigWin(GameObject _go)
        {
            m_GameView.SetBigWin(_go);
        }

        public void Initial(Public.CGameControlMgr _ControllerMgr)
        {
            // The subscriptions are made before the view's own Initial, so events it raises from
            // then on reach this controller.
            m_GameView.m_BarStopCallBack += ResultCallBack;
            m_GameView.m_WinAniCallBack += PlayWinAniOver;
            m_GameView.m_CallBonus += CallBonus;
            m_GameView.Initial(_ControllerMgr);
            m_GameView.SetSoundMgr(m_SoundMgr);
            m_CLineCheck = new LineCheck();
            m_CLineCheck.Initial();
            m_GameData = GameData.Instance;
            m_CGameControlMgr = _ControllerMgr;
        }

        public void InitData(int[] _Data)
        {
            m_GameData.SetSpareData(_Data);
            m_GameView.InitBarData(_Data);
        }

        public void SendData(byte[] Data)
        {
            // The bet is copied before parsing, because ParseData and the LineCheck callback read
            // the current bet.
            m_GameData.m_iBetMoney = m_CGameControlMgr._iBetMoney;
            m_GameData.ParseData(Data, LineCheck);
        }

        public void StartRun()
        {
            m_GameView.StartRun();
        }

        public void SetResult()
        {
            m_GameView.SetResult(m_GameData.m_ResultData);
        }

        /// <summary>
        /// Adds to any bonus already collected this spin; the sum is paid out in SettleScore and
        /// then reset by OnComplete.
        /// </summary>
        public void BonusOver(int _iBonusMoney)
        {
            m_GameData.m_iBonusMoney += _iBonusMoney;
            m_GameView.BonusBack(_iBonusMoney);
        }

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
            // Offline there is no bonus round, so it completes at once with 0.
            if (GameNetworkMgr._bOffline == true)
            {
                BonusOver(0);
            }
            else
            {
                var bPlay = GameNetworkMgr.Current.su(new byte[] { 19 });
            }
        }

        void SettleScore()
        {
            // For example, a server amount of 500 and a bonus of 200 settle as 700; the totals are
            // then zeroed.
            m_GameView.SettleScore((int)m_GameData.iServerMoney + m_GameData.m_iBonusMoney);
            OnComplete();
        }

        private void OnComplete()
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
            m_GameData.CheckData(_AllWinData);
            SetResult();
        }

        void PlayWinAniOver()
        {
            SettleScore();
        }

        void OnDestroy()
        {
            GameRule.Instance.OnDestroy();
        }
    }
}
