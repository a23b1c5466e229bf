/*
 * Number, progress and status come from the server packet; the other fields come from the daily
 * challenge table.
 */
namespace Mission
{
	// 一項每日任務：編號、圖示種類、說明、獎勵、進度與狀態
	public class CDailyMissionItemData
	{
		public int iMissionNum;
		public int iMissionTypeNum;
		public string sMissionSummary;
		public CRewardItem[] aryRewardItem;
		public uint iNowProgress;
		public uint iTargetProgress;
		public EMissionStatus eMissionStatus;
	}
}
