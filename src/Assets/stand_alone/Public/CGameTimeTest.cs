/*
 * Times each game round in real seconds and keeps running statistics. gameStart records the start
 * moment and must come before gameEnd, which takes the elapsed time, updates the longest and
 * shortest round, and adds the time and a count to a slot chosen by score. showLog formats the
 * totals as one tab-separated line for the console and a test file.
 */
using UnityEngine;
using Utility;

namespace Public
{
    public class CGameTimeTest
    {
        private float m_fStartUpTime = 0;
        private float m_fCurrentGameTime = 0;
        /// <summary>
        /// These start at the float extremes so that the first finished round sets both the minimum
        /// and the maximum.
        /// </summary>
        private float m_fMinGameTime = float.MaxValue;
        private float m_fMaxGameTime = float.MinValue;
        private float[] m_aryTotalGameTime = new float[3] { 0f, 0f, 0f };
        private uint[] m_aryGameCount = new uint[3] { 0, 0, 0 };

        public void gameStart()
        {
            m_fStartUpTime = Time.realtimeSinceStartup;
        }

        public void gameEnd(uint iScore)
        {
            // Real time is used, so changes to Time.timeScale do not change the measured round
            // length.
            m_fCurrentGameTime = Time.realtimeSinceStartup - m_fStartUpTime;

            // A positive score goes to slot 0 and a zero score goes to slot 1; for example, a
            // score of 5 adds to slot 0.
            int iIndex = iScore > 0 ? 0 : 1;

            if (m_fCurrentGameTime > m_fMaxGameTime)
            {
                m_fMaxGameTime = m_fCurrentGameTime;
            }
            if (m_fCurrentGameTime < m_fMinGameTime)
            {
                m_fMinGameTime = m_fCurrentGameTime;
            }

            m_aryTotalGameTime[iIndex] += m_fCurrentGameTime;
            m_aryGameCount[iIndex]++;
        }

        private float getTotalGameTime()
        {
            return m_aryTotalGameTime[0] + m_aryTotalGameTime[1] + m_aryTotalGameTime[2];
        }

        private uint getTotalGameCount()
        {
            return m_aryGameCount[0] + m_aryGameCount[1];
        }

        public void showLog()
        {
            string sInfo = "遊戲館:" + LobbyMap.MapInfoMgr._iCurrentGameNo + "總遊戲次數 總遊戲時間 得分局數 花費時間 未得分局數 花費時間 進Bonus次數 單局最大時間 單局最小時間\n";

            // Before any gameEnd call, the max and min columns still print the float extremes.
            sInfo += string.Format("{0} \t{1} \t{2} \t{3} \t{4} \t{5} \t{6} \t{7} \t{8}",
                getTotalGameCount(), getTotalGameTime(), m_aryGameCount[0], m_aryTotalGameTime[0],
                m_aryGameCount[1], m_aryTotalGameTime[1], m_aryGameCount[2],
                m_fMaxGameTime.ToString("0.00"), m_fMinGameTime.ToString("0.00"));

            Debug.Log(sInfo);

            CFileManager.GetInstance().WriteOrdinaryTestFile(true, sInfo, "gameTimeTest");
        }
    }
}
