/*
 * Stores mission entries keyed by star and level. setMapMission ignores stars above 2 and keys
 * already present. getMapMission returns null for an unknown key.
 */
namespace ReadFile
{
	using System.Collections.Generic;

	/// <summary>
	/// 遊戲中任務及道具圖說
	/// </summary>
	public class CMapMission 
	{
		private Dictionary<int, CMapMissionData> m_dictionaryMapMission = new Dictionary<int, CMapMissionData>();

		public CMapMission()
		{
        }

		public void setMapMission(int iLevel ,int iStar,int iIcon, uint iMsgIdx, string sMsgArg)
		{
			if (iStar > 2)
			{
				return;
			}
			// The key is (star + 1) * 10000 + level, e.g. level 37 with star 1 gives 20037. Levels
			// of 10000 or more reach into the next star's range.
			int index = ((iStar + 1) * 10000) + iLevel;
			if (!this.m_dictionaryMapMission.ContainsKey(index))
			{
				CMapMissionData data = new CMapMissionData(iLevel,iStar,iIcon,iMsgIdx, sMsgArg);
                this.m_dictionaryMapMission.Add(index, data);
			}
		}

		public CMapMissionData getMapMission(int index)
		{
			if (this.m_dictionaryMapMission.ContainsKey(index))
			{
				return this.m_dictionaryMapMission[index];
			}
			return null;
		}


		public class CMapMissionData
		{
			private int m_iStage;
			private int m_iStarLevel;
			private uint m_iMissonMsg;
            private string m_sMissonArg;
			private List<int> m_listIconTip = new List<int>();
			public CMapMissionData(int iLevel, int iStar, int iIcon, uint iMsgIdx, string  sMsgArg)
			{
				this.m_iStage = iLevel;
				this.m_iStarLevel = iStar;
				// The icon list starts with one icon, and _listIconTip returns this same list, so
				// callers can add to it.
				this.m_listIconTip.Add(iIcon);
				this.m_iMissonMsg = iMsgIdx;
                this.m_sMissonArg = sMsgArg;
			}

			public int _iStage
			{
				get
				{
					return this.m_iStage;
				}
			}

			public int _iStarLevel
			{
				get
				{
					return this.m_iStarLevel;
				}
			}

			public string _sMissonMsg
			{
				get
				{
                    // The text is built from the message index and argument on each read.
                    return CMessageLibrary.GetSystemMsg((int)this.m_iMissonMsg, this.m_sMissonArg, true);
                }
			}

			public List<int> _listIconTip
			{
				get
				{
					return this.m_listIconTip;
				}
			}
		}
	}
}
