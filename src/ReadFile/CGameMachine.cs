/*
 * Reads tab-separated text, one machine per line, into a dictionary keyed by game number, and maps
 * a game number to its service number. Lines with fewer than seven fields are skipped. Later rows
 * with a number already present are ignored. An exception stops parsing silently and keeps the
 * rows added so far.
 */
using System.Collections.Generic;
using System;

namespace ReadFile
{
    public class CGameMachine
    {
        private Dictionary<int, GameMachineData> m_dictionaryGameMachine;
        public CGameMachine(string sReadString)
        {
            // The dictionary is created before Split, so null input leaves it empty rather than
            // null.
            try
            {
                m_dictionaryGameMachine = new Dictionary<int, GameMachineData>();
                // Only '\n' splits lines, so with CRLF text a '\r' stays at the end of the last
                // field read, the machine name.
                string[] strArray = sReadString.Split('\n');
                for (int findSeed = 0; findSeed < strArray.Length; findSeed++)
                {
                    string[] strArray2 = strArray[findSeed].Split('\t');
                    if (strArray2.Length >= 7)
                    {
                        GameMachineData gameLevel = new GameMachineData(strArray2);
                        // The first row for a game number wins.
                        if (!m_dictionaryGameMachine.ContainsKey(gameLevel._iGameNo))
                        {
                            m_dictionaryGameMachine.Add(gameLevel._iGameNo, gameLevel);
                        }
                    }
                }
            }
            catch
            {

            }
        }

        public int _getGameNoToServceNo(int iGameNo)
        {
            if (this.m_dictionaryGameMachine.ContainsKey(iGameNo))
            {
                return this.m_dictionaryGameMachine[iGameNo]._iServiceNo;
            }
            // Returns -1 for an unknown game number.
            return -1;
        }

        public Dictionary<int, GameMachineData> _getGameMachine
        {

            get
            {

                // Returns the stored dictionary itself, so changes made by callers change the
                // table.
                return m_dictionaryGameMachine;
            }
        }

        public class GameMachineData
        {
            private int m_iGameNo;
            private int m_iServiceNo;
            private int m_iDefaultBet;
            private int m_iMinBet;
            private int m_iMaxBet;
            private int m_iLvBet;
            private string m_sMachineName;

            public GameMachineData(string[] aryItem)
            {
                // A field that does not parse is left at 0, e.g. "abc" gives 0, so several bad
                // rows all share game number 0.
                int.TryParse(aryItem[0], out m_iGameNo);
                int.TryParse(aryItem[1], out m_iServiceNo);
                int.TryParse(aryItem[2], out m_iDefaultBet);
                int.TryParse(aryItem[3], out m_iMinBet);
                int.TryParse(aryItem[4], out m_iMaxBet);
                int.TryParse(aryItem[5], out m_iLvBet);
                m_sMachineName = aryItem[6];
            }

            public int _iGameNo => this.m_iGameNo;
            public int _iServiceNo => this.m_iServiceNo;
            public int _iDefaultBet => this.m_iDefaultBet;
            public int _iMinBet => this.m_iMinBet;
            public int _iMaxBet => this.m_iMaxBet;
            public int _iLvBet => this.m_iLvBet;
            public string _sMachineName => this.m_sMachineName;
        }
    }
}
