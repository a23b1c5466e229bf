/*
 * Parses a newline-separated, tab-delimited stage table into a dictionary keyed by stage number,
 * then answers count and per-stage lookups. Any exception while parsing is caught and logged, and
 * the rows added before it stay in the set.
 */
namespace ReadFile
{
    using System.Collections.Generic;
    using UnityEngine;

    public class CMapStageSet
    {
        private Dictionary<int, CMapStageData> m_dictionaryMapStageSet;

        public CMapStageSet(string sReadString)
        {
            try
            {
                // Created before any parsing, so the getters still work (with zero stages) if the
                // input is null and Split throws.
                this.m_dictionaryMapStageSet = new Dictionary<int, CMapStageData>();
                string[] strArray = sReadString.Split('\n');
                for (int i = 0; i < strArray.Length; i++)
                {
                    string[] strArray2 = strArray[i].Split('\t');
                    // The row constructor reads columns 0 to 12 unconditionally, so shorter rows,
                    // such as blank lines or a trailing newline, are skipped; a 14th column is
                    // optional.
                    if (strArray2.Length >= 13)
                    {
                        CMapStageData data = new CMapStageData(strArray2);
                        // For a repeated stage number the first row is kept and later rows are
                        // ignored.
                        if (!this.m_dictionaryMapStageSet.ContainsKey(data._iStage))
                        {
                            this.m_dictionaryMapStageSet.Add(data._iStage, data);
                        }
                    }
                }
            }
            catch
            {
                Debug.LogWarning("initGameLevelData false");
            }
        }

        public int getMaxMapLevelCount()
        {
            return this.m_dictionaryMapStageSet.Count;
        }

        /// <summary>
        /// Ceiling division of the stage count by 6 stages per map. For example, 13 stages gives
        /// 13/6+1 = 3 with remainder 1, so 3; 12 gives 3, but remainder 0 drops it to 2; 0 stages
        /// gives 0.
        /// </summary>
        public int getMaxMapCount()
        {
            int num = 6;
            int num2 = 0;
            num2 = (this.getMaxMapLevelCount() / num) + 1;
            if ((this.getMaxMapLevelCount() % num) == 0)
            {
                num2--;
            }
            return num2;
        }

        /// <summary>
        /// Returns the live dictionary, not a copy, so callers that modify it change this set.
        /// </summary>
        public Dictionary<int, CMapStageData> getMapStageData()
        {
            return this.m_dictionaryMapStageSet;
        }

        /// <summary>
        /// The index is a stage number key, not a position; unknown stages return null.
        /// </summary>
        public CMapStageData getMapStageData(int index)
        {
            if (this.m_dictionaryMapStageSet.ContainsKey(index))
            {
                return this.m_dictionaryMapStageSet[index];
            }
            return null;
        }

        public class CMapStageData
        {
            private int m_iStage;
            private int m_iGameNo;
            private int m_iStar;
            private int m_iDiamond;
            private int m_iSocial;
            private string m_sTitle;
            private int m_iStageTipMsg;
            private string m_sStageTipArgument;
            private bool m_bReplay;
            private int m_iDefaultBet;
            private int m_iMinBet;
            private int m_iMaxBet;
            private int m_iLvBet;
            private int m_iIsland;

            public CMapStageData(string[] aryItem)
            {
                // When a column is not a valid integer, TryParse leaves that field at 0 and no
                // error is raised.
                int.TryParse(aryItem[0], out this.m_iStage);
                int.TryParse(aryItem[1], out this.m_iGameNo);
                int.TryParse(aryItem[2], out this.m_iStar);
                int.TryParse(aryItem[3], out this.m_iDiamond);
                int.TryParse(aryItem[4], out this.m_iSocial);
                this.m_sTitle = aryItem[5];
                int.TryParse(aryItem[6], out this.m_iStageTipMsg);
                this.m_sStageTipArgument = aryItem[7];
                // Any value other than exactly "0", including an empty column, counts as
                // replayable.
                this.m_bReplay = aryItem[8] != "0";
                int.TryParse(aryItem[9], out this.m_iDefaultBet);
                int.TryParse(aryItem[10], out this.m_iMinBet);
                int.TryParse(aryItem[11], out this.m_iMaxBet);
                int.TryParse(aryItem[12], out this.m_iLvBet);
                // Without the optional island column the island stays 0.
                if (aryItem.Length > 13) int.TryParse(aryItem[13], out this.m_iIsland);

            }

            public int _iStage =>
                this.m_iStage;

            public int _iGameNo =>
                this.m_iGameNo;

            public int _iStar =>
                this.m_iStar;

            public int _iDiamond =>
                this.m_iDiamond;

            public int _iSocial =>
                this.m_iSocial;

            public string _sTitle =>
                this.m_sTitle;

            /// <summary>
            /// Rebuilt on every read from the stored tip message number and argument; nothing is
            /// cached.
            /// </summary>
            public string _sStageMsg =>
                CMessageLibrary.GetSystemMsg(this.m_iStageTipMsg, this.m_sStageTipArgument, true);

            public bool _bReplay =>
                this.m_bReplay;

            public int _iDefaultBet => m_iDefaultBet;

            public int _iMinBet => m_iMinBet;

            public int _iMaxBet => m_iMaxBet;

            public int _iLvBet => m_iLvBet;

            public int _iIsland
            {
                get
                {
                    return m_iIsland;
                }
            }
        }
    }
}
