/*
 * Drives the cup bonus game as a chain of callbacks between CupGameData and CupGameView.
 * InitialGameData unpacks the bytes, shows the start with the bet, then shows the current cup
 * odds. A cup pick comes back through onCupSelect and the result through showSelectResult. After
 * the round reward, roundOver decides whether another round follows, and checkNextRound either
 * loops back to showUpdateOdds or shows the final result. endGame restores the camera and hands
 * the final score to GameOver.
 */
using UnityEngine;

namespace BonusGame06
{
	/// <summary>
	/// Bonus game06.
	/// </summary>
	public class CupGame : Public.BonusGameInstance
	{
        [SerializeField] bool m_bTest = false;  
        [SerializeField] CupGameView m_CupGameView = null;  //Cup Game 的 畫面處理
        private CupGameData m_CupGameData = null;           //Cup Game 的 資料處理
        private string m_sBonusRecord = null;
        /// <summary>
        /// Overwritten by every select result, so it holds the outcome of the last round when the
        /// final result is shown.
        /// </summary>
        private bool m_bTotalWin = false;

        public override void SetCanvasCamera( UnityEngine.Camera _camGameCamera )
        {
            m_CupGameView.initCanvas(_camGameCamera);
        }

        /// <summary>
        /// 初始化遊戲資料(ByteArray → Class)
        /// </summary>
        /// <param name="_btAryData"></param>
        public override void InitialGameData(byte[] _btAryData)//順序處理
        {
            m_CupGameData = new CupGameData();
            m_CupGameData.unpackData(_btAryData);

            // The view calls onCupSelect when a cup is picked and showSelectResult to continue the
            // flow.
            m_CupGameView.initView(onCupSelect, showSelectResult);
            m_sBonusRecord = string.Empty;
            showGameStart();
        }

        /// <summary>
        /// 顯示Game Start
        /// </summary>
        void showGameStart()
        {
            m_CupGameView.showStart(m_CupGameData.getGameServiceBet(), showUpdateOdds);
        }

        /// <summary>
        /// 顯示Update賠率
        /// </summary>
        void showUpdateOdds()
        {
            m_CupGameView.showUpdateOdds(m_CupGameData.getNowCupOdds(), null);
        }

        void onCupSelect(int _iCupIndex)
        {
            int[] aryIndexData = m_CupGameData.getSelectedCupOddsResult(_iCupIndex);
            // Appends the pick as the index, " : ", then the odds array text; checkNextRound
            // separates rounds with " , ".
            m_sBonusRecord = m_sBonusRecord += _iCupIndex.ToString() + " : " + Utility.CArrays.ToString(aryIndexData);
            m_CupGameView.setOdds(m_CupGameData.getSelectedCupOddsResult(_iCupIndex));
        }

        void showSelectResult()
        {
            m_bTotalWin = m_CupGameData.getSelectResultGoodOrBad();
            m_CupGameView.showSelectResult(m_CupGameData.getSelectResultGoodOrBad(), showRoundReward);
        }

        void showRoundReward()
        {
            m_CupGameView.showReward(m_CupGameData.getRoundReward(), showNewRound);
        }

        void showNewRound()
        {
            m_CupGameData.roundOver();
            // The sundown transition plays before the other cups are shown only when another round
            // follows.
            if(m_CupGameData.bHasNextRound)
            {
                m_CupGameView.showNextSunDown(showOtherCup);
            }
            else
            {
                showOtherCup();
            }
        }

        void showOtherCup()
        {
            m_CupGameView.showOtherOdds(m_CupGameData.bHasNextRound, checkNextRound);
        }

        void checkNextRound()
        {
            if(m_CupGameData.bHasNextRound)
            {
                m_sBonusRecord += " , ";
                showUpdateOdds();
            }
            else
            {
                m_CupGameView.showGameResult(m_CupGameData.getNowScore(), m_bTotalWin, endGame);
            }
        }

        void endGame()
        {
            // checkFinalScore runs before getNowScore, so GameOver receives the score after that
            // step.
            m_CupGameData.checkFinalScore();

            m_CupGameView.undoCameraSetting();
            GameOver(m_CupGameData.getNowScore(), string.Empty);
        }

        void Start()
        {
        }
    }
}
