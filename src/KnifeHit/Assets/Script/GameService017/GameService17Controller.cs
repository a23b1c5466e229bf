/*
 * Runs one round from spin to payout, linking the view, the game data and the win check. Initial
 * hooks the view's bar-stop, win-animation and bonus callbacks, and it must run before SendData.
 * SendData parses the result with LineCheck passed as the callback. LineCheckOver stores the wins
 * and shows the result, the bar stop starts the win animation, and the end of that animation
 * settles the score. A bonus flagged by BonusStart holds settlement back until BonusOver adds its
 * money.
 */
using Public;
using UnityEngine;
namespace GameService017
{
    public class GameService17Controller : MonoBehaviour
    {
        //連線檢查
        private LineCheck m_CLineCheck;
        //遊戲資料
        private GameData m_GameData;

        private CGameControlMgr m_CGameControlMgr;
        [SerializeField]
        GameSerivice17View m_GameView;
        //獎金遊戲進行中、此局等獎金遊戲結束再結算
        private bool m_bBonus = false;
        /// <summary>
        /// m_bBonus is true from BonusStart to BonusOver. This flag records that the win animation
        /// ended during that time, so that BonusOver settles instead.
        /// </summary>
        private bool m_bWaitBonus = false;

        public void SetWinEffect(GameObject _go)
        {
            m_GameView.SetWinEffect(_go);
        }
        public void SetBigWin(GameObject _go)
        {
            m_GameView.SetBigWin(_go);
        }

        #region 指揮探照燈遊戲
        public void Initial(CGameControlMgr _ControllerMgr)
        {
            m_GameView.m_BarStopCallBack += ResultCallBack;
            m_GameView.m_WinAniCallBack += PlayWinAniOver;
            m_GameView.m_CallBonus += CallBonus;
            m_GameView.Initial(_ControllerMgr);

            m_CLineCheck = new LineCheck();
            m_CLineCheck.Initial();
            m_GameData = GameData.Instance;

            m_CGameControlMgr = _ControllerMgr;
        }
        public void InitEnterGame()
        {
            m_GameView.OnEnterGame();
        }

        /// <summary>
        /// 初始化轉軸UI
        /// </summary>
        public void InitData(int[] _Data)
        {
            m_GameData.SetSpareData(_Data);
            m_GameView.InitBarData(_Data);
        }

        /// <summary>
        /// 傳送數據
        /// </summary>
        public void SendData(byte[] Data)
        {
            // The panel's current bet is copied before parsing so that the win check uses it.
            m_GameData.m_iBetMoney = m_CGameControlMgr._iBetMoney;
            //解析封包
            m_GameData.ParseData(Data, LineCheck);
        }

        /// <summary>
        /// 開始轉動
        /// </summary>
        public void StartRun()
        {
            m_GameView.StartRun();
        }

        /// <summary>
        /// 設定結果
        /// </summary>
        public void SetResult()
        {
            m_GameView.SetResult(m_GameData.m_ResultData);
        }
        public void BonusStart()
        {
            m_bBonus = true;
        }
        public void BonusOver(int _iBonusMoney)
        {
            m_bBonus = false;
            // Bonus money builds up until SettleScore adds it to the server amount and OnComplete
            // clears it.
            m_GameData.m_iBonusMoney += _iBonusMoney;
            m_GameView.BonusBack(_iBonusMoney);
            if (m_bWaitBonus)
            {
                m_bWaitBonus = false;
                SettleScore();
            }
        }
        #endregion

        #region 自製函數

        /// <summary> 啟動正式連線 </summary>
        private void LineCheck()
        {
            m_CLineCheck.CheckData(m_GameData.m_iBetMoney, m_GameData.m_ResultData, LineCheckOver);
        }

        /// <summary>
        /// 播放得分動畫
        /// </summary>
        private void PlayWinAni()
        {
            m_GameView.PlayWinAni(m_GameData.m_AllWinData);
        }
        /// <summary>
        /// 播放Bonus動畫
        /// </summary>
        private void CallBonus()
        {
            // Offline there is no bonus request; the bonus ends at once with 0 money.
            if (GameNetworkMgr._bOffline)
            {
                BonusOver(0);
            }
            else
            {
                // Online, the bonus result is requested. The reply reaches
                // GameService017Main.NetworkHandle, which calls BonusStart and hands BonusOver to
                // the bonus manager.
                byte[] byteData = { (byte)PRO.ProBuffCode.BONEGAME_RESULT };
                bool bRcv = GameNetworkMgr.Current.su(byteData);
            }
        }
        /// <summary>
        /// 將分數累加上贈送的
        /// </summary>
        private void SettleScore()
        {
            // iServerMoney is cast to int before the bonus is added; for example, 300 plus a bonus
            // of 50 settles 350.
            m_GameView.SettleScore((int)m_GameData.iServerMoney + m_GameData.m_iBonusMoney);
            OnComplete();
        }
        ///<summary>
        ///遊戲結束
        ///</summary>
        private void OnComplete()
        {
            // Both totals are cleared so they do not carry into the next round.
            m_GameData.m_iTotalMoney = 0;
            m_GameData.m_iBonusMoney = 0;
        }


        private void ResultCallBack()
        {
            PlayWinAni();
        }
        private void LineCheckOver(GameData.AllWinData _AllWinData)
        {
            m_GameData.CheckData(_AllWinData);
            SetResult();
        }
        private void PlayWinAniOver()
        {
            // While a bonus is still running, settlement is deferred to BonusOver; otherwise it
            // happens now.
            if (m_bBonus)
                m_bWaitBonus = true;
            else
                SettleScore();
        }
        #endregion


        private void OnDestroy()
        {
            GameRule.Instance.OnDestroy();
        }
    }
}
