/*
 * Runs a bonus round in which the player guesses whether each drawn card is above or below 7, with
 * the outcome fixed in advance by the server packet. InitialGameData unpacks the packet into
 * PokerGameData, sets up the view, works out from the final odds how many guesses must win, and
 * splits a deck into a high pile (8 to K) and a low pile (A to 6). Each guess from the view
 * arrives at onSelectBet, which draws from the chosen pile while wins remain and from the opposite
 * pile afterwards. The view then calls back through showCardReward, the odds animations and
 * OnShowOddsEnd until ShowTotalWon leads to GameOver with the score and a text record of the
 * guesses.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Bonus03
{
    public class PokerGame : Public.BonusGameInstance
    {
        [SerializeField]
        private PokerGameView m_GameView;

        private PokerGameData m_GameData;
        private int m_iTimes;

        List<SPokerCard> m_listBigDick = new List<SPokerCard>();
        List<SPokerCard> m_listSmillDick = new List<SPokerCard>();
        int m_iCard = -1;

        //bonusRecord
        private string m_sBonusRecord;

        //單機測試用========================================================
        [SerializeField, Header("單機測試用:")]
        bool m_Test;
        [SerializeField]
        int m_iBetMoney;
        [SerializeField]
        int m_iLastScore;
        [SerializeField]
        int m_iLastOdds;

        void Start()
        {
            if (m_Test)
            {
                // The test packet follows the layout UnpackData reads: two leading bytes it skips,
                // then bet and score as four bytes each, most significant first, then one odds
                // byte.
                InitialGameData(new byte[] {
                0X13,//Length
                0X03,//Step1
				(byte)(m_iBetMoney>>24),(byte)((m_iBetMoney>>16) & 0xFF),(byte)((m_iBetMoney>>8) & 0xFF),(byte)( m_iBetMoney& 0xFF),
                (byte)(m_iLastScore>>24),(byte)((m_iLastScore>>16) & 0xFF),(byte)((m_iLastScore>>8) & 0xFF),(byte)( m_iLastScore& 0xFF),
                (byte)m_iLastOdds

            });
            }
        }
        //======================================================================================

        readonly char[] m_cPointer = new char[] { ' ', 'A','2','3','4','5','6','7','8','9','T','J','Q','K'};

        public override void SetCanvasCamera(Camera _camGameCamera)
        {
            m_GameView.setCanvasCamera(_camGameCamera);
        }
        /// <summary>
        /// 初始化 遊戲資料
        /// </summary>
        public override void InitialGameData(byte[] _btData)
        {
            m_GameData = new PokerGameData();
            m_GameData.UnpackData(_btData);

            m_GameView.Init(m_GameData.iBet, this,showStartAni);
            // Example: final odds 15 sits at index 5 of the odds table, so five guesses win and
            // the sixth loses.
            m_iTimes = m_GameData.getGameTimes();
            m_GameData.iPlayerScore = m_GameData.iBet;

            m_sBonusRecord = string.Empty;
            
        
            CreatePokerDeck();

        }

        void showStartAni()
        {
            m_GameView.Show7(OnShow7Over,m_GameData.iPlayerScore);
        }
        /// <summary>
        /// 產7生動畫結束事件
        /// </summary>
        public void OnShow7Over()
        {
            m_GameView.setSelectButtonEnable(true);
        }

       

        /// <summary>
        /// 點擊鈕選擇大或小
        /// </summary>
        public void onSelectBet(EBetType _eBetType)
        {
            SPokerCard _sCard;
            
            // While wins remain, the card comes from the pile the player chose, so the guess is
            // right; the record entry ends with a comma because more guesses follow.
            if ( 0 < m_iTimes)
            {
                //自動產生競猜牌資訊
                if (_eBetType==EBetType.BIG)
                {
                    _sCard = drawRadomCardFromDick(m_listBigDick);
                }
                else
                {
                    _sCard = drawRadomCardFromDick(m_listSmillDick);
                }
                // Each entry is the bet type number, a colon, the suit number, then the point
                // letter from m_cPointer; for example bet type 0, suit 2, point 12 gives 0:2Q.
                m_sBonusRecord += (int)_eBetType + ":" + (int)_sCard.m_eSuit  + m_cPointer[_sCard.m_iPoint] + ",";
            }
            else
            {

                // With no wins left, the card comes from the opposite pile with _bReward false, so
                // this guess loses and the record gets a last entry with no trailing comma.
                if (_eBetType== EBetType.BIG)
                {
                    _sCard = drawRadomCardFromDick(m_listSmillDick,false);
                }
                else
                {
                    _sCard = drawRadomCardFromDick(m_listBigDick,false);
                }
                m_sBonusRecord += (int)_eBetType + ":" + (int)_sCard.m_eSuit + m_cPointer[_sCard.m_iPoint];
            }
        }

        /// <summary>
        /// Picks a random index (int Random.Range excludes Count), starts the reveal with
        /// showCardReward as its end callback, then removes the card. Each pile holds 24 cards and
        /// a round takes at most nine draws, so a pile never runs out.
        /// </summary>
        SPokerCard drawRadomCardFromDick(List<SPokerCard> _listDick,bool _bReward=true)
        {
            m_iCard = UnityEngine.Random.Range(0, _listDick.Count);
            SPokerCard sCard = _listDick[m_iCard];
            m_GameView.ShowCardAni(_listDick[m_iCard],showCardReward,_bReward);
            //移除找出來的卡片
            _listDick.RemoveAt(m_iCard);
            return sCard;
        }

        /// <summary>
        /// 展示卡片動畫區====================================================================================
        /// </summary>
        //顯示卡片結果---------
        private void showCardReward()
        {
            // m_iTimes still holds the value onSelectBet tested, so this branch matches the pile
            // the card came from: a win raises odds and score, a loss goes to game over.
            if (0 <m_iTimes)
            {
                m_iTimes--;
                m_GameData.AddOddsAndScore();
                m_GameView.ShowOddsUp(m_GameData.iPlayerScore, showAddCardToShowed);
            }
            else
            {
                m_GameView.ShowGameOver(OnGameOverShowOver);
            }
        }
        /// <summary>
        /// 將卡片加入後面手牌堆的動畫
        /// </summary>
        private void showAddCardToShowed()
        {
            m_GameView.ShowAddCardToShowed(OnShowOddsEnd);
        }
        //顯示倍數提升動畫結束----------
        private void OnShowOddsEnd()
        {
            //檢查倍數是否以到達最大值
            if (m_GameData.checkOddsMax())
            {
                // Reaching the top odds ends the round without a losing draw, so in this case the
                // record keeps its trailing comma.
                m_GameView.ShowMaxOdds(OnGameOverShowOver);
            }
            else
            {
                m_GameView.setSelectButtonEnable(true);
            }
        }

        //倍數顯示結束(顯示Game Over、顯示連贏的動畫、停止廠房的背景音樂)
        private void OnGameOverShowOver()
        {
            m_GameView.showAutoMod(false);
            m_GameView.ShowTotalWon(m_GameData.iPlayerScore, OnTatolWinEnd);
        }
        

        //完全放分結束---------
        private void OnTatolWinEnd()
        {
            Debug.Log("GameOver( " + m_sBonusRecord + " )");
            m_GameView.undoCameraSetting();
            GameOver(m_GameData.iPlayerScore, m_sBonusRecord);
        }

        /// <summary>
        /// Four suits by 13 points; point 7 goes to neither pile, so each pile gets 6 points per
        /// suit, 24 cards.
        /// </summary>
        void CreatePokerDeck()
        {
            //先產生出整副牌
            for (int i = 0; i < 4; i++)
            {
                for (int j = 1; j <= 13; j++)
                {
                    if (j>7)
                    {
                        m_listBigDick.Add(new SPokerCard((ECardSuit)i, j));
                    }
                    else if (j < 7)
                    {
                        m_listSmillDick.Add(new SPokerCard((ECardSuit)i, j));
                    }
                }
            }
        }
    }


    public struct SPokerCard
    {
        public ECardSuit m_eSuit;
        public int m_iPoint;

        public SPokerCard(ECardSuit _eSuit,int _iPoint)
        {
            m_eSuit = _eSuit;
            m_iPoint = _iPoint;
        }
    }
}
