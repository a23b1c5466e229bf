/*
 * Holds the prize list and diamond-wheel settings for a wheel game; each entry pairs an item type
 * with a base value.
 */
using System.Collections.Generic;


namespace Lobby
{
    public class CNomelWheelData
    {

        public List<CWheelItemData> m_listDataItem = new List<CWheelItemData>();
        public string m_sSpecalCostFormServer;
        public string m_sBanerNameFormServer;
        public int m_iDiamondWheelCost = 3;
        public int m_iDiamoneWheelOdds = 1;
        /// <summary>
        /// The diamond prize is the base value times the odds: 5000 with odds 1 stays 5000. The
        /// index must be inside the list.
        /// </summary>
        public int getDiamondWheelMoney(int _iItemIndex)
        {
            return m_listDataItem[_iItemIndex].m_iVaule * m_iDiamoneWheelOdds;
        }
        public class CWheelItemData
        {
            public int m_iVaule = 0;
            public EWheelItemType m_eItemType = EWheelItemType.GLOD_COIN;
            public CWheelItemData(EWheelItemType _eItemType, int _iVaule)
            {
                m_eItemType = _eItemType;
                m_iVaule = _iVaule;
            }
        }
    }
}
