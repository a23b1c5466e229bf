/*
 * Exposes the reel rows set in the inspector so CSlotMachine can drive each by index.
 */
using UnityEngine;

namespace GameService029{
	public class CSlotRowMgr : MonoBehaviour
	{
		//轮盘滚轴
		[SerializeField ] private CSlotRow[] m_arySlotRow;

		public CSlotRow[] arySlotRow{
			get{
				return m_arySlotRow;
			}
		}
	}
}
