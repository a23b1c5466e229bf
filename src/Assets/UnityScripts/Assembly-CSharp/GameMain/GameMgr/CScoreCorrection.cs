/*
 * Checks the client's money against the server's final money after each game round and reports any
 * mismatch. setGameResultInfo stores the server's result bytes and money figures.
 * checkServerClientFinalScore then counts the round, updates the timing test and compares the two
 * values. When they differ, it sends a report. If result bytes were stored, it also overwrites the
 * client money with the server value.
 */
using ReadFile;
using UnityEngine;
using UnityEngine.SceneManagement;
using Utility;

namespace Public
{
    public class CScoreCorrection
    {
        private CGameTimeTest m_gameTest;

        private byte[] m_aryByteGameResult;

        /// <summary>
        /// The client's win for the round. It is used only in the mismatch report.
        /// </summary>
        private int m_itempGameWin;

        private uint m_iServerFinalMoney;

        private uint m_iServerWinMoney;

        /// <summary>
        /// Number of rounds checked. It starts at 0 and rises on every checkServerClientFinalScore
        /// call.
        /// </summary>
        private int m_iGamePlayCount=0;

        public CScoreCorrection(CGameTimeTest _gameTest)
        {
            m_gameTest = _gameTest;
        }

        public byte[] _aryByteGameResult
        {
            get
            {
                return m_aryByteGameResult;
            }
            set
            {
                m_aryByteGameResult = value;
            }
        }

        public int _itempGameWin
        {
            get
            {
                return m_itempGameWin;
            }
            set
            {
                m_itempGameWin = value;
            }
        }

        public uint _iServerFinalMoney
        {
            get
            {
                return m_iServerFinalMoney;
            }

            set
            {
                m_iServerFinalMoney = value;
            }
        }

        public uint _iServerWinMoney
        {
            get
            {
                return m_iServerWinMoney;
            }

            set
            {
                m_iServerWinMoney = value;
            }
        }

        public int _iGamePlayCount
        {
            get
            {
                return m_iGamePlayCount;
            }

            set
            {
                m_iGamePlayCount = value;
            }
        }

        public void setGameResultInfo(ref byte[] aryByte, uint iServerFinalMoney, uint iServerWin)
        {
            // The array reference is stored as given, so later changes to that array appear in the
            // report.
            m_aryByteGameResult = aryByte;
            m_iServerFinalMoney = iServerFinalMoney;
            m_iServerWinMoney = iServerWin;
        }

        public void checkServerClientFinalScore(int _iBetMoney)
        {
            m_iGamePlayCount++;

            if (null!= m_gameTest)
            {
                m_gameTest.gameEnd(m_iServerWinMoney);
                m_gameTest.showLog();
            }

            // Example: server final 900 and client money 1000 differ, so a report is built. The
            // money becomes 900 only if result bytes were stored.
            if (m_iServerFinalMoney != CGameMgr._instacne._playerMgr._iMoney)
            {
                // 本機與Server端最終分數不一致

                string sMsg = "BET:" + _iBetMoney.ToString() + " GameCount:" + m_iGamePlayCount.ToString();
                sMsg += string.Format(" [server] final:{0} win:{1}", m_iServerFinalMoney, m_iServerWinMoney);
                // Client money is read here, before the correction below, so the report shows the
                // value before the overwrite.
                sMsg += string.Format(" [Client] final:{0} win:{1}", CGameMgr._instacne._playerMgr._iMoney, m_itempGameWin);

                if (null != m_aryByteGameResult)
                {
                    sMsg += " [game]:" + CArrays.ToString(m_aryByteGameResult);

                    // 用server資料來修正 必須在送廣播前
                    CGameMgr._instacne._playerMgr._iMoney = m_iServerFinalMoney;
                }

                // The report is sent whether or not the money was corrected.
                MainService.sendScoreErrorToGoogle(sMsg, "GameNo:" + LobbyMap.MapInfoMgr._iCurrentGameNo);
            }
        }
    }
}
