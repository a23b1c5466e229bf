/*
 * Parses one server payload for the shooting stage and works out its boards and payout. ParseData
 * runs ParseMission, then CheckData, then the callback, all in the same call. ParseMission reads
 * the bet and the final score, then reads every remaining byte as one cell value. CheckData splits
 * these values into three boards of 10, 12 and 14 cells. On each board it finds the first repeated
 * value, which sets the animation target and the computed score. It then rewrites every cell as a
 * display multiplier. The results are exposed through ResultData.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Bonus07
{
    /// <summary>
    /// 第7關運算用腳本
    /// </summary>
    public class ShootGameData
    {
        public delegate void ParseDataOver();

        private int m_iBet;
        /// <summary>
        /// This is the score sent by the server, separate from ResultData.iFinalScore, which
        /// CheckData computes.
        /// </summary>
        private int m_iFinalScore = 0;

        private List<int> m_iListResult = new List<int>();
        //每個位置上的中獎值 存0為沒中獎
        private List<int[]> m_iListTarget = new List<int[]>();

        /// <summary>
        /// 結果資料
        /// </summary>
        public ResultData m_ResultData;

        /// <summary>
        /// 解析完資料的callback
        /// </summary>
        private ParseDataOver m_ParseDataOver;

        /// <summary>
        /// 每排的格子數
        /// </summary>
        private readonly int[] m_iAryTargetNum = { 10, 12, 14 }; //targetboard count

        public int iFinalScore
        {
            get { return m_iFinalScore; }
        }

        public List<int[]> iListTarget
        {
            get { return m_iListTarget; }
        }

        /// <summary>
        /// 解析資料
        /// </summary>
        /// <param name="_btAryData"></param>
        /// <param name="_ParseDataOver"></param>
        public void ParseData(byte[] _btAryData, ParseDataOver _ParseDataOver)
        {
            m_ParseDataOver = _ParseDataOver;
            ParseMission(_btAryData);
            CheckData();
            if (m_ParseDataOver != null)
                m_ParseDataOver();
        }

        /// <summary>
        /// 解析server給的資料
        /// </summary>
        /// <param name="_btAryData"></param>
        private void ParseMission(byte[] _btAryData)
        {
            ByteArray readBytes = new ByteArray(_btAryData);
            m_ResultData = new ResultData();

            // The first two bytes are skipped before the bet.
            readBytes.position = 2; //ignore id and len
            m_iBet = readBytes.readInt(4);
            m_ResultData.iBet = m_iBet;
            m_iFinalScore = readBytes.readInt(4);
            m_iListResult.Clear();
            // Each remaining byte becomes one cell value from 0 to 255.
            while (readBytes.available > 0)
            {
                m_iListResult.Add((int)readBytes.readUnsignedByte());
            }
        }

        /// <summary>
        /// 計算中獎倍率
        /// </summary>
        private void CheckData()
        {
            int iCount = m_iListResult.Count;

            //list to array
            int iIndex = 0;
            // Values fill the boards in order: the first 10 go to board 0, the next 12 to board 1
            // and the next 14 to board 2, 36 in all. If fewer values arrive, the missing cells
            // stay 0. Extra values are ignored.
            for (int i = 0; i < 3; i++)
            { //board count 3, outter to inner
                int iTargetNum = m_iAryTargetNum[i];
                int[] iAryTarget = new int[iTargetNum];

                for (int j = 0; j < iAryTarget.Length; j++)
                {
                    if (iIndex < iCount)
                        iAryTarget[j] = m_iListResult[iIndex];
                    // The index keeps advancing past the value count, so every later board also
                    // stays zero-filled.
                    iIndex++;
                }
                m_iListTarget.Add(iAryTarget);
            }

            List<int> l_iListOdd = new List<int>();
            //計算好中哪個倍率
            for (int i = 0; i < 3; i++)
            {
                l_iListOdd.Clear();
                // One array is created per board. Because the board scan breaks right after adding
                // it, each board adds at most one entry.
                int[] iAry = new int[2] { 0, 0 };
                for (int j = 0; j < m_iListTarget[i].Length; j++)
                {
                    int iNum = m_iListTarget[i][j];

                    bool iRepeat = false;
                    // l_iListOdd holds this board's earlier values in cell order, all distinct
                    // until the first repeat, so k is the cell index of the first occurrence. For
                    // example, board values 30, 15, 30 match at j=2, k=0, record {2,0} and set the
                    // score to bet×30.
                    for (int k = 0; k < l_iListOdd.Count; k++)
                    {
                        if (iNum == l_iListOdd[k])
                        {
                            iAry[0] = j;
                            iAry[1] = k;
                            m_ResultData.iListAniTarget.Add(iAry);
                            // A repeated 0 is still recorded for animation but leaves the score
                            // unchanged.
                            if (iNum != 0)
                            {
                                // Each later board with a nonzero repeat overwrites this value, so
                                // the last such board decides the score. If no board has one, the
                                // score stays 0.
                                m_ResultData.iFinalScore = m_iBet * iNum;
                            }
                            iRepeat = true;
                            break;
                        }
                    }

                    if (iRepeat)
                    {
                        break;
                    }

                    l_iListOdd.Add(iNum);
                }
            }
            //轉換成顯示用的倍率
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < m_iListTarget[i].Length; j++)
                {
                    // The score above uses raw values; this pass changes only the displayed
                    // numbers. For example, 150 becomes (int)(10+15)=25, 30 becomes 6, 100 becomes
                    // 20 and 4 becomes 0.
                    if (m_iListTarget[i][j] > 100)
                    {
                        m_iListTarget[i][j] = (int)(10f + (m_iListTarget[i][j] * 0.1f));
                    }
                    else
                    {
                        m_iListTarget[i][j] = (int)(m_iListTarget[i][j] * 0.2f);
                    }
                }
            }

            // ResultData receives the same list instance, so it and the iListTarget property both
            // see the converted values.
            m_ResultData.iListTarget = m_iListTarget;
        }

        /// <summary>
        /// 結算資料
        /// </summary>
        public class ResultData
        {
            /// <summary>
            /// 下注金額
            /// </summary>
            private int m_iBet;

            private int m_iFinalScore;

            private List<int[]> m_iListTarget = new List<int[]>();

            /// <summary>
            /// Each entry is {repeat cell index, first cell index}, in board order. Boards without
            /// a repeat add nothing, so an entry's position in the list does not have to match its
            /// board number.
            /// </summary>
            private List<int[]> m_iListAniTarget = new List<int[]>();

            public int iBet
            {
                get { return m_iBet; }
                set { m_iBet = value; }
            }

            public int iFinalScore
            {
                get { return m_iFinalScore; }
                set { m_iFinalScore = value; }
            }

            public List<int[]> iListTarget
            {
                get { return m_iListTarget; }
                set { m_iListTarget = value; }
            }

            public List<int[]> iListAniTarget
            {
                get { return m_iListAniTarget; }
                set { m_iListAniTarget = value; }
            }
        }


    }

}
