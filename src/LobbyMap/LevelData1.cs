/*
 * @设置LevelBtn 和decoration的基本信息，其中Level从0开始
 */

using UnityEngine;


namespace LobbyMap
{
	public class LevelData1: MonoBehaviour {
		[SerializeField]
		public int m_iLevelIndex;
		[SerializeField]
		protected MapObjectsData m_LevelData;

		[SerializeField]
		protected GM m_GM;

		[SerializeField]
		protected EMapObjectType m_iType = EMapObjectType.DECORATION;

		/// <summary>
		/// Resolves the GM once and caches it. It tries the shared instance first, then a GM
		/// component on a scene object named LobbyMap or LobbyMap (Clone). If nothing is found it
		/// returns null, and the search runs again on the next read.
		/// </summary>
		protected GM oGM
		{
			get {
				if (m_GM == null)
				{
					m_GM = GM._Instance;
					if (m_GM == null)
					{
						GameObject sm = GameObject.Find("LobbyMap");
						if (sm == null)
							sm = GameObject.Find("LobbyMap (Clone)");
						if (sm != null)
						{
                            m_GM = sm.GetComponent<GM>();
						}
					}
				}
				return m_GM;
			}
		}

		public MapObjectsData _LevelData
		{
			get {
				return m_LevelData;
			}
			// A null value is ignored, so assigning null keeps the existing data.
			set {
				if (value != null)
					m_LevelData = value;
			}
		}

		public int iLevelIndex
		{
			get { return m_iLevelIndex; }
			set { m_iLevelIndex = value;} 
		}
		public EMapObjectType iType
		{
			get { return m_iType; }
			set { m_iType = value; } 
		}
		public void SetIndex(int index , EMapObjectType type) {
			this.iLevelIndex = index;
			this.iType = type;
		}
    }
}
