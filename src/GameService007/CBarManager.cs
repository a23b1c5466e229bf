/*
 * Coordinates a set of reel columns. Awake initialises each column with the shared sprites and
 * gives it a target array sized to its unit count. onBarStop, called once per stopped column,
 * plays the stop sound on the first report and fires m_funFinish once every column has reported.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GameService007
{
	public class CBarManager : MonoBehaviour {

		public	Sprite[]			m_arySprite;

		public		List<PlayBarUnit> m_listBarUnit = new List<PlayBarUnit>();
		protected	List<int[]>	m_listLineTarget = new List<int[]>();

		protected	int		m_iDoneCount;		   // 已停止數量

		#region 回報結束函式

		public delegate void FUNDEF_FinishEvent();

		public event FUNDEF_FinishEvent m_funFinish;

		#endregion

		protected virtual void Awake ()
		{
			int[] aryiTarget = null;
			for (int i = 0; i < m_listBarUnit.Count; i++) 
			{
				m_listBarUnit[i].init (this, m_arySprite);

				aryiTarget = new int[m_listBarUnit[i].m_iUnitConut];
				m_listLineTarget.Add (aryiTarget);
			}
		}



		public virtual void onBarStop ()
		{
			m_iDoneCount++;

			if( m_iDoneCount == 1 )
			{
				PlayStop();
			}

			if( m_iDoneCount == m_listBarUnit.Count ) 
			{
				// The count is reset before the event is raised, so the next spin counts from
				// zero.
				m_iDoneCount = 0;

				if (m_funFinish != null) {
					m_funFinish ();
				}
			}
		}

		private void PlayStop()
		{
			SoundMgr.GetInstance.PlaySound( (int)SoundMgr.eSOUND.Slot_WheelStop, false, 1f );
		}
	}
}
