/*
 * Controls one penguin bonus game as a chain of view callbacks. InitialGameData unpacks the data
 * and starts the intro; the life display, penguin ready and ready cue then end with the stop
 * button enabled. A stop reads this turn's odds and runs the penguin. Afterwards the game either
 * levels up and shows the new odds, or adds the score and plays the win and score animations. Both
 * paths take one life, then either return to the ready cue for another turn or play the final win
 * and report the score through GameOver.
 */
using UnityEngine;
using Public;

namespace BonusGame04
{
    public class CPenguinGame : BonusGameInstance
    {
        [SerializeField]
        CPenguinView m_GameView;
        CPenguinData m_GameData;

        int m_iNowOdds = 0;

        [Header("單機測試用:")]
        [SerializeField]
        bool m_Test = false;
        [SerializeField]
        int m_iBetMoney = 80;
        [SerializeField]
        int m_iLastScore = 3600;
        [SerializeField]
        int m_iLastOdds1 = 15;
        [SerializeField]
        int m_iLastOdds2 = 0;
        [SerializeField]
        int m_iLastOdds3 = 30;


        void Start()
        {
            // Builds a test packet: the two leading bytes as given, then bet and last score as
            // four big-endian bytes each (3600 becomes 0x00, 0x00, 0x0E, 0x10), then the three
            // odds as one byte each.
            if (m_Test)
                InitialGameData(new byte[] {  0x13,0x04
                ,(byte)(m_iBetMoney >> 24),(byte)(m_iBetMoney >> 16 & 0xFF)
                ,(byte)(m_iBetMoney >> 8 & 0xFF),(byte)(m_iBetMoney & 0xFF)
                ,(byte)(m_iLastScore >> 24),(byte)(m_iLastScore >> 16 & 0xFF)
                ,(byte)(m_iLastScore >> 8 & 0xFF),(byte)(m_iLastScore & 0xFF)
                    // 請按照下面順序放置!
                ,(byte)m_iLastOdds1,(byte)m_iLastOdds2,(byte)m_iLastOdds3 });
        }

        #region 必須實現的Function
        public override void SetCanvasCamera(Camera _camGameCamera)
        {
            m_GameView.setCanvasCamera(_camGameCamera);
        }

        public override void InitialGameData(byte[] _btData)
        {
            m_GameData = new CPenguinData();
            m_GameData.unpackData(_btData);
            m_GameView.initView(m_GameData.iAryCurOddsRule, m_GameData.iPengineLife, m_GameData.iPlayerScore, this);
            m_GameView.setStopBtnEnable(false);
            m_GameView.showStartAni(showPengineLife);
        }
        #endregion
        #region 表現部份Function
        void showPengineLife()
        {
            m_GameView.resetPenguin();
            m_GameView.showPengineLifeAni(m_GameData.iPengineLife, onShowLifeEnd);
        }

        void onShowLifeEnd()
        {
            m_GameView.showPengineReadyAni(onGameReady);
        }

        void onGameReady()
        {
            m_GameView.showReadyAni(onShowReadyEnd);
        }

        void onShowReadyEnd()
        {
            m_GameView.showIndicatorAni();
            m_GameView.setStopBtnEnable(true);
        }
        #endregion

        public void onClickStop()
        {
            // The odds are read from the data before the run, so the odds scroll can be told where
            // to stop.
            m_iNowOdds = m_GameData.getOddsInThisTurn();
            m_GameView.showPengineReadyToRunAni(m_iNowOdds, onPengineStop);
        }

        void onPengineStop()
        {
            // A level-up turn adds no score but still costs a life through updateLife.
            if (m_GameData.isOddsLevelUp())
            {
                m_GameData.levelUp();
                m_GameView.showLevelUpAni(() =>
                {
                    m_GameView.updateOddsInfo(m_GameData.iAryCurOddsRule, m_GameData.iNowLevel);
                    updateLife();
                });
            }
            else
            {
                m_GameData.addScoreByRule();
                m_GameView.showWinScoreAni(m_GameData.getScoreInThisTurn(), updateScore);
            }
        }

        void updateScore()
        {
            m_GameView.showScoreAni(m_GameData.iPlayerScore, updateLife);
        }

        void updateLife()
        {
            // Every turn ends here, so each one costs exactly one life.
            m_GameData.minusPengineLife();           
            m_GameView.showPengineLifeAni(m_GameData.iPengineLife, onRewardAniEnd);

        }

        void onRewardAniEnd()
        {
            if (m_GameData.hasNextTurn())
            {
                m_GameView.setStopBtnEnable(false);
                m_GameView.showPenguinWinToIdle(onGameReady);
            }
            else
            {              
                m_GameView.showFinishGameAni(m_GameData.iPlayerScore,onGameOverAniEnd);
            }

        }

        /// <summary>
        /// Ends at once, reporting the score held so far.
        /// </summary>
        public void skipBonusGame() {
            onGameOverAniEnd();
        }

        void onGameOverAniEnd()
        {
            m_GameView.recoverCamera();
            Debug.Log("GameOver");
            GameOver(m_GameData.iPlayerScore, string.Empty);
        }
           
    }
}
