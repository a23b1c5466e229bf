/*
 * Runs the double-up stage after a win. ChooseRate stores the win and shows the choose buttons;
 * the player then either takes the win or opens the rate game. Each Big or Small pick sends a
 * one-byte request through GameNetworkMgr. ReceiveResult turns each result into the current
 * doubled amount, and taking the win asks for the final money. ReceiveFinalMoney ends the stage
 * through RateGameEnd, which hands the final server money and the current amount to
 * m_RateGameOver, and Initial must run first to find the RateView and wire its events.
 */
using Lobby;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine;
using Utility;

namespace GameService032
{
    public class RateMgr : MonoBehaviour
    {
        public delegate void ActionEvent();
        public delegate void FixRateEvent(int _iNowMoney);
        public delegate void RateGameEvent(int _iFinalTotalMoney, int _iFinalNowMoney);
        public FixRateEvent m_RateFixMoney;
        public RateGameEvent m_RateGameOver;
        [SerializeField]
        private RateView m_RateView;
        private int m_iResult = 0;
        private int m_iWinMoney = 0;
        private int m_iNowMoney = 0;
        private int m_iFinalServerMoney = 0;
        /// <summary>
        /// Number of rounds won in a row; the amount is the win times 2 to this power.
        /// </summary>
        private int m_iDoubleCount = 0;
        private SoundMgr m_SoundMgr;

        /// <summary>
        /// The view is looked up in the scene and replaces any serialized one; if none is found, no
        /// events are wired and the sound manager is not kept.
        /// </summary>
        public void Initial(SoundMgr _SoundMgr)
        {
            m_RateView = FindObjectOfType(typeof(RateView)) as RateView;          

            if (null != m_RateView)
            {
                m_RateView._ChooseBigEvent += ChooseBig;
                m_RateView._ChooseSmallEvent += ChooseSmall;
                m_RateView._ChoosemDoubleUpEvent += ChooseDouble;
                m_RateView._ChooseTakeWinEvent += ChooseTakeWin;
                m_SoundMgr = _SoundMgr;
                m_RateView.Initial(_SoundMgr);
                m_RateView.m_RateGameOver += RateGameOver;
                m_RateView.m_RateFixMoney += FixMoney;
            }
        }

        public void InitVideoUrl(Video_Play.VideoSource[] _AryVideoSource)
        {
            m_RateView.InitVideoUrl(_AryVideoSource);
        }

        public void ChooseRate(int _iWinMoney)
        {
            m_SoundMgr.PlayBGMusic(1); 
            m_iWinMoney = _iWinMoney;
            m_iDoubleCount = 0;
            m_RateView.OpenChooseButton(true);
        }

        public void ChooseDouble()
        {
            CCoinAniMgr.Instance.setCoinDisplay(false);
            m_SoundMgr.PlaySound(5,1f);
            m_RateView.OpenChooseButton(false);
            m_RateView.OpenRateGame();            
        }

        /// <summary>
        /// Sets the result to 1 so the amount recomputed in ReceiveFinalMoney stays win times
        /// 2^count; the buttons are hidden here only when no double has been played yet.
        /// </summary>
        public void ChooseTakeWin()
        {
            m_SoundMgr.PlaySound(5,1f);
            if (m_iDoubleCount == 0)
            {
                   m_RateView.OpenChooseButton(false);
            }

            m_iResult = 1;
            RateGameOver(); 
        }

        public void ChooseBig()
        {
            // Big and Small differ only in the request byte they send.
            bool bOK = GameNetworkMgr.Current.SendRateChoose(new byte[] { 23 });
        }

        public void ChooseSmall()
        {
            GameNetworkMgr.Current.SendRateChoose(new byte[] { 24 });
        }

        public void CheckFinalMoney()
        {
            // Reached through RateGameOver, both from the take-win path and from the view's
            // game-over event.
            GameNetworkMgr.Current.SendRateChoose(new byte[] { 22 });           
        }

        public void ReceiveResult(byte[] _Data)
        {
            // The second byte is the round result: with 1 the count grows by one, and with 0 it
            // drops to 0, which makes the amount 0. Example: a win of 100 and results 1, 1 give
            // counts 1 and 2 and amounts 200 and 400.
            m_iResult = (int)_Data[1];
            m_iDoubleCount += (int)m_iResult;
            m_iDoubleCount *= (int)m_iResult;
            m_iNowMoney = m_iResult * (int)Mathf.Pow(2, m_iDoubleCount) * m_iWinMoney;
            m_RateView.ShowResult(_Data[1], m_iNowMoney);
        }

        void FixMoney()
        {
            if (null != m_RateFixMoney)
            {
                m_RateFixMoney(m_iNowMoney);
            }
        }

        public void ReceiveFinalMoney(byte[] _Data)
        {
            ByteArray source = new ByteArray(_Data);
            source.position = 1;
            // Reads a 4-byte unsigned value after the first byte and casts it to int.
            m_iFinalServerMoney = (int)source.readUInt(4);

            // Recomputed from the current result and count, so a take-win without doubling gives 1
            // * 1 * win.
            m_iNowMoney = m_iResult * (int)Mathf.Pow(2, m_iDoubleCount) * m_iWinMoney;
            RateGameEnd();            
        }

        void RateGameOver()
        {       
           CheckFinalMoney();  
        }

        void RateGameEnd()
        {
            m_SoundMgr.PlayBGMusic(0);

            // A lost round ends with the coin-out animation, and a take-win without doubling ends
            // at once; otherwise the view shows the amount and calls DoGameOver when it is done.
            if (m_iNowMoney == 0)
            {
                m_RateView.OpenChooseButton(false);    
                CCoinAniMgr.Instance.showCoinAllOutAni(0f, null);
                DoGameOver();
            }
            else
            {
                if (m_iDoubleCount == 0)
                {                    
                    DoGameOver();
                }
                else
                {
                    m_RateView.ShowTakeWin(m_iNowMoney, DoGameOver);
                }
            }          
        }

        void DoGameOver()
        { 
            if (null != m_RateGameOver)
            {
                m_RateGameOver(m_iFinalServerMoney, m_iNowMoney);
            }
        }
    }
}
