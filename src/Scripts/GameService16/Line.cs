/*
 * Unity component that holds five integers for one line, read through its public fields after
 * initLine sets them.
 */
namespace GameService016 {
    using UnityEngine;

    public class Line : MonoBehaviour {
        public int m_iLinePos;
        public int m_iStartPos;
        public int m_iAmount;
        public int m_iColor;
        public int m_iScore;

        /// <summary>
        /// Overwrites all five fields at once, with no range checks.
        /// </summary>
        public void initLine(int linePos, int startPos, int amount, int color, int score) {
            m_iLinePos = linePos;
            m_iStartPos = startPos;
            m_iAmount = amount;
            m_iColor = color;
            m_iScore = score;
        }
    }
}
