/*
 * Maps mission type numbers to icon sprites. The inspector array is copied into a dictionary on
 * Awake, and lookups return null for unknown numbers.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Mission
{
	[System.Serializable]
	public class IconSet
	{
		public int iMissionNum;
		public Sprite m_sprIcon;
	}

	public class CDailyMissionIconSet : MonoBehaviour
	{
		[SerializeField]
		private IconSet[] m_aryIconSet;
		private Dictionary<int, Sprite> m_sicIconSet = new Dictionary<int, Sprite>();

		void Awake()
		{
			for (int i = 0; i < m_aryIconSet.Length; i++) {

				// Dictionary.Add throws if two entries share a mission number, which stops the
				// rest of the copy.
				m_sicIconSet.Add( m_aryIconSet[i].iMissionNum, m_aryIconSet[i].m_sprIcon );
			}
		}

		public Sprite getMissionIcon( int _iMissionTypeNum )
		{
			Sprite spr_missionIcon = null;

			m_sicIconSet.TryGetValue (_iMissionTypeNum, out spr_missionIcon);

			return spr_missionIcon;
		}
	}
}
