/*
 * Reads tab-separated daily challenge rows into a dictionary keyed by number; lookups return null
 * for unknown numbers. Rows with fewer than eight fields are skipped, and the first row for a
 * number wins. An exception stops parsing silently and keeps the entries added so far.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ReadFile
{
    public class CDailyChallengeRead
    {
        /// <summary>
        /// Public field: callers can replace or edit the table directly.
        /// </summary>
        public Dictionary<int, CDailyChallengeData> m_dictionaryDailyChallenge;

        public CDailyChallengeRead(string sReadString)
        {
            try
            {
                this.m_dictionaryDailyChallenge = new Dictionary<int, CDailyChallengeData>();
                // Removing '\r' keeps CRLF text from leaving it at the end of the message
                // argument, the last field read.
                sReadString = sReadString.Replace("\r", string.Empty);
                string[] strArray = sReadString.Split('\n');
                for (int i = 0; i < strArray.Length; i++)
                {
                    string[] strArray2 = strArray[i].Split('\t');
                    if (strArray2.Length >= 8)
                    {
                        CDailyChallengeData dailyChallengeData = new CDailyChallengeData(strArray2);
                        if (!this.m_dictionaryDailyChallenge.ContainsKey(dailyChallengeData._iNo))
                        {
                            this.m_dictionaryDailyChallenge.Add(dailyChallengeData._iNo, dailyChallengeData);
                        }
                    }
                }
            }
            catch
            {
            }
        }

        public CDailyChallengeData getDailyChallengeData(int index)
        {
            if (this.m_dictionaryDailyChallenge.ContainsKey(index))
            {
                return this.m_dictionaryDailyChallenge[index];
            }
            return null;
        }


        public class CDailyChallengeData
        {
            private int m_iNo;
            private int m_iSort;
            private int m_iMissionType;
            private int m_iMissionValue;
            private int m_iCompleteMoney;
            private int m_iCompleteDiamond;
            private int m_iMsgNo;
            private string m_sMsgArg;
            public CDailyChallengeData(string[] aryItem)
            {
                // An unparsable field stays 0, so several bad rows all map to key 0 and only the
                // first is kept.
                int.TryParse(aryItem[0], out this.m_iNo);
                int.TryParse(aryItem[1], out this.m_iSort);
                int.TryParse(aryItem[2], out this.m_iMissionType);
                int.TryParse(aryItem[3], out this.m_iMissionValue);
                int.TryParse(aryItem[4], out this.m_iCompleteMoney);
                int.TryParse(aryItem[5], out this.m_iCompleteDiamond);
                int.TryParse(aryItem[6], out this.m_iMsgNo);
                this.m_sMsgArg = aryItem[7];
            }

            public int _iNo =>
                this.m_iNo;

            public int _iSort =>
                this.m_iSort;

            public int _iMissionType =>
                this.m_iMissionType;

            public int _iMissionValue =>
                this.m_iMissionValue;

            public int _iCompleteMoney =>
                this.m_iCompleteMoney;

            public int _iCompleteDiamond =>
                this.m_iCompleteDiamond;

            /// <summary>
            /// The text is rebuilt from the message number and argument on every read; it is not
            /// stored.
            /// </summary>
            public string _sMsg =>
                CMessageLibrary.GetSystemMsg(m_iMsgNo, m_sMsgArg, true);
        }
    }
}
