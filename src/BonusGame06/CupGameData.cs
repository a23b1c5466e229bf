/*
 * Parses the cup game packet into a bet, a final score and one row per round, then tracks the
 * current round and running reward as play proceeds. Element 0 of a row is the multiplier given to
 * the picked cup, and elements 1 to 3 are the values spread over the other cups. Callers read the
 * current round's data and then call roundOver, which adds element 0 times the bet and advances
 * the round until bHasNextRound is false. checkFinalScore then compares the sum with the packet's
 * total.
 */
using System.Collections.Generic;
using System.Linq;

namespace BonusGame06 {
    /// <summary>
    /// 杯子遊戲的資料封包解析類別
    /// </summary>
    public class CupGameData {
        /// <summary>
        /// 最大杯子數量
        /// </summary>
        static private int CUP_NUM = 3;

        /// <summary>
        /// 遊戲下屬的下注金額
        /// </summary>
        private int m_iBet;

        /// <summary>
        /// 最後結果的總分
        /// </summary>
        private int m_iFinalScore;

        /// <summary>
        /// 要玩幾次的數量
        /// </summary>
        private int m_iPlayTimes;

        /// <summary>
        /// 目前的累積分數
        /// </summary>
        private int m_iNowReward;

        /// <summary>
        /// 目前是第幾輪
        /// </summary>
        private int m_iNowRound;

        /// <summary>
        /// 杯子結果陣列集合
        /// </summary>
        private List<int[]> m_iListCupResult = new List<int[]>();
        /// <summary>
        /// Both getSelectedCupOddsResult and savePlayerSelectCup add picks to this list.
        /// </summary>
        private List<int> m_iListSelectedCup = new List<int>();

        public CupGameData() { }

        /// <summary>
        /// 解封包
        /// </summary>
        /// <param name="_data">封包位元陣列</param>
        public void unpackData(byte[] _data) {
            ByteArray loVbData = new ByteArray( _data );

            // Reading starts at byte 2, then takes a 4-byte bet, a 4-byte final score and a 1-byte
            // round count.
            loVbData.position = 2;

            m_iBet = ByteArray.readInt( loVbData , 4 );

            m_iFinalScore = ByteArray.readInt( loVbData , 4 );

            m_iPlayTimes = ByteArray.readInt( loVbData , 1 );

            m_iListCupResult.Clear();

            for (int i = 0 ; i < m_iPlayTimes ; ++i) {
                // Each row holds CUP_NUM + 1 one-byte values, so a count of 2 consumes 8 bytes
                // after the header.
                int[] liCupResult = new int[ CUP_NUM + 1 ];

                for (int j = 0 ; j < liCupResult.Length ; ++j) {
                    liCupResult[ j ] = ByteArray.readInt( loVbData, 1 );
                }
                m_iListCupResult.Add( liCupResult );
            }

            initGameData();
        }

        /// <summary>
        /// 初始化遊戲內容
        /// </summary>
        private void initGameData() {
            m_iNowReward = 0;
        }

        /// <summary>
        /// 返回此遊戲使用的下注倍率
        /// </summary>
        /// <returns>下注倍率</returns>
        public int getGameServiceBet() {
            return m_iBet;
        }

        public bool checkFinalScore() {
            return m_iFinalScore == m_iNowReward;
        }

        /// <summary>
        /// 取得目前累積的分數
        /// </summary>
        /// <returns>總分數</returns>
        public int getNowScore() {
            return m_iNowReward;
        }

        /// <summary>
        /// 根據目前局數，取得此局的倍率結果
        /// </summary>
        /// <returns>目前倍率</returns>
        public int[] getNowCupOdds() {
            // Callers get a copy, so changing it leaves the stored row untouched. m_iNowRound must
            // be below the row count.
            int[] liOdd = m_iListCupResult[ m_iNowRound ].Clone() as int[];

            return liOdd;
        }

        /// <summary>
        /// 取得重新設定過的倍率陣列
        /// </summary>
        /// <param name="_iPlayerSelectCup">玩家選擇的杯子index</param>
        /// <returns>重新安排過的倍率陣列</returns>
        public int[] getSelectedCupOddsResult(int _iPlayerSelectCup) {
            m_iListSelectedCup.Add(_iPlayerSelectCup);

            List<int> listOdds = m_iListCupResult[ m_iNowRound ].ToList();
            // The picked index gets element 0, and each other index draws a remaining element at
            // random without reuse. For example, row {5,0,2,1} with pick 1 gives {a,5,b,c}, where
            // a, b and c are 0, 2 and 1 in some order. The pick must lie in 0 to 3, or the draws
            // run out.
            int[] liResult = new int[ listOdds.Count ];
            int liFinalOdd = listOdds[ 0 ];
            listOdds.RemoveAt( 0 );

            int liRandomIndex = 0;

            for (int i = 0 ; i < liResult.Length ; ++i) {
                if (i == _iPlayerSelectCup) {
                    liResult[ i ] = liFinalOdd;
                    continue;
                }
                liRandomIndex = UnityEngine.Random.Range( 0, listOdds.Count );
                liResult[ i ] = listOdds[ liRandomIndex ];
                listOdds.RemoveAt( liRandomIndex );
            }

            return liResult;
        }

        /// <summary>
        /// 取得此局猜對或猜錯的結果
        /// </summary>
        /// <returns>是否猜對的結果</returns>
        public bool getSelectResultGoodOrBad() {
            return m_iListCupResult[ m_iNowRound ][ 0 ] != 0;
        }

        public void savePlayerSelectCup(int _iCupIndex) {
            m_iListSelectedCup.Add( _iCupIndex );
        }

        /// <summary>
        /// 取得此局的獎金
        /// </summary>
        /// <returns>此局贏得的獎金</returns>
        public int getRoundReward() {
            return m_iListCupResult[ m_iNowRound ][ 0 ] * m_iBet;
        }

        /// <summary>
        /// 回傳亂數排列的其餘倍率結果
        /// </summary>
        /// <returns>亂數排序的結果</returns>
        public int[] getOrderedOtherCupOdds() {
            // Only elements 1 to 3 are drawn, each once, so the result is those three values in
            // random order without element 0.
            List<int> listOdds = new List<int>(){ 1 , 2 , 3 };
            int[] liResult = new int[ 3 ];
            int liRadomIndex = 0;
            int liOddIndex = 0;

            for (int i = 0 ; i < liResult.Length ; ++i) {
                liRadomIndex = UnityEngine.Random.Range( 0, listOdds.Count );
                liOddIndex = listOdds[ liRadomIndex ];
                liResult[ i ] = m_iListCupResult[ m_iNowRound ][ liOddIndex ];
                listOdds.RemoveAt( liRadomIndex );
            }
            return liResult;
        }

        /// <summary>
        /// 是否還有下一輪
        /// </summary>
        /// <returns>true 為遊戲繼續進行，false 為遊戲結束可以結算了</returns>
        public bool bHasNextRound {
            get {
                // Rounds are indexed from 0, so with 3 rows this stays true while the index is 0,
                // 1 or 2.
                return m_iNowRound < m_iListCupResult.Count;
            }
        }

        /// <summary>
        /// 回報一局的結果
        /// </summary>
        public void roundOver() {
            // The reward is added before the index moves, because addRoundReard reads the current
            // round's row.
            addRoundReard();
            m_iNowRound++;
        }

        private void addRoundReard() {
            m_iNowReward += m_iListCupResult[ m_iNowRound ][ 0 ] * m_iBet;
        }
    }
}
