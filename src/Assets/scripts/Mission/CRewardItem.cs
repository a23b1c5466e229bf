/*
 * A reward kind and amount; CMissionMgr builds one coin entry and one diamond entry per mission.
 */
namespace Mission
{
	// 任務的一項獎勵：種類與數量
	public class CRewardItem
	{
		public EItemType m_eItemType;
		public uint m_iItemValue;

		public CRewardItem( EItemType _eItemType, uint _iItemValue )
		{
			m_eItemType = _eItemType;
			m_iItemValue = _iItemValue;
		}
	}
}
