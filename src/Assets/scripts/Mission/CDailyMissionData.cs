/*
 * setDailyMissionInit builds a new one of these for each init packet, adding items in packet
 * order.
 */
using System.Collections.Generic;

namespace Mission
{
	// 今天的每日任務與任務頁是否鎖住
	public class CDailyMissionData
	{
		public List<CDailyMissionItemData> listDailyItemData = new List<CDailyMissionItemData>();
		public bool bMissionLock;
	}
}
