/*
 * A singleton that hands out random system messages from a list of IDs and never repeats the one
 * just shown. setData reads comma-separated IDs from a row's second field and resets all state.
 * getNextText picks a random available position, returns its message, then swaps it with the
 * previous pick so the last shown ID is always out of the draw.
 */
namespace ReadFile
{
    using System.Collections.Generic;
    using UnityEngine;

    public class CLoadingPoint
    {
        /// <summary>
        /// -1 means nothing has been shown since the last setData.
        /// </summary>
        private int m_iPreviousPosition = -1;
        private List<int> m_iListSystemId = new List<int>();
        private List<int> m_iListCanUsePosition = new List<int>();
        private static CLoadingPoint m_instance = null;

        private CLoadingPoint()
        {
        }

        public static CLoadingPoint _Instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = new CLoadingPoint();
                }
                return m_instance;
            }
        }

        public void setData(string[] sArrData)
        {
            // Rows that do not have exactly two fields are ignored, and the current state stays as
            // it was.
            if (sArrData.Length == 2)
            {
                this.m_iListSystemId.Clear();
                this.m_iListCanUsePosition.Clear();
                this.m_iPreviousPosition = -1;
                string[] strArray = sArrData[1].Split(new char[] {','});
                int result = 0;
                for (int i = 0; i < strArray.Length; i++)
                {
                    if (int.TryParse(strArray[i], out result))
                    {
                        // The positions index into the ID list. Non-numbers are skipped, e.g.
                        // "5,x,7" gives IDs [5,7] and positions [0,1].
                        this.m_iListCanUsePosition.Add(this.m_iListSystemId.Count);
                        this.m_iListSystemId.Add(result);
                    }
                }
            }
        }

        public string getNextText()
        {
            // Returns an empty string when no position is available.
            string str = string.Empty;
            int iNowCanUsePosition = 0;
            if (this.tryCanUsePosition(ref iNowCanUsePosition))
            {
                str = this.getSystemMsg(iNowCanUsePosition);
                this.recordingPosition(iNowCanUsePosition);
            }
            return str;
        }

        private bool tryCanUsePosition(ref int iNowCanUsePosition)
        {
            bool flag = false;
            if (this.m_iListCanUsePosition.Count >= 1)
            {
                // Unity's integer Random.Range excludes its upper bound, so this is always a valid
                // index.
                iNowCanUsePosition = Random.Range(0, this.m_iListCanUsePosition.Count);
                flag = true;
            }
            return flag;
        }

        private void recordingPosition(int iNowCanUsePosition)
        {
            // Trace with IDs [5,7,9]: picking index 1 shows 7, sets previous to 1 and leaves
            // positions [0,2]. Picking index 0 next shows 5, puts 1 back and sets previous to 0,
            // giving [1,2]. With a single ID, the first call empties the list, and later calls
            // return an empty string.
            if (this.m_iPreviousPosition == -1)
            {
                this.m_iPreviousPosition = this.m_iListCanUsePosition[iNowCanUsePosition];
                this.m_iListCanUsePosition.RemoveAt(iNowCanUsePosition);
            }
            else
            {
                int num = this.m_iListCanUsePosition[iNowCanUsePosition];
                this.m_iListCanUsePosition[iNowCanUsePosition] = this.m_iPreviousPosition;
                this.m_iPreviousPosition = num;
            }
        }

        private string getSystemMsg(int iNowCanUsePosition)
        {
            int index = this.m_iListCanUsePosition[iNowCanUsePosition];
            int msgId = this.m_iListSystemId[index];
            return CMessageLibrary.GetSystemMsg(msgId);
        }
    }
}
