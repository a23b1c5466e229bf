namespace GameService029{
	//中奖线: 左边或右边押注的线, 线的编号
	public struct SRewardLine
	{
		public bool m_bLeftReward;
		/// <summary>
		/// Line number within the side chosen by m_bLeftReward.
		/// </summary>
		public int m_iLinkedIndex;
	}
}
