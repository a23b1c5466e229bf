/*
 * Reads tab-separated purchase items, keeps only enabled ones with an ID not yet seen, sorts them
 * by parsed price, and offers lookups by ID. Any exception while parsing ends it silently and also
 * skips the sort, leaving the items read so far in file order.
 */
namespace ReadFile
{
    using System;
    using System.Collections.Generic;

    public class CBuyItemList
    {
        private List<CCBuyItemData> m_listBuyItemData = new List<CCBuyItemData>();

        public CBuyItemList(string sReadString)
        {
            try
            {
                // Carriage returns are removed first, so CRLF text leaves no '\r' in the fields
                // read from the end of a line.
                sReadString = sReadString.Replace("\r", string.Empty);
                string[] strArray = sReadString.Split('\n');
                for (int i = 0; i < strArray.Length; i++)
                {
                    string[] strArray2 = strArray[i].Split('\t');
                    // Rows with fewer than 10 fields are skipped.
                    if (strArray2.Length >= 10)
                    {
                        CCBuyItemData item = new CCBuyItemData(strArray2);
                        // Disabled items are dropped here, so the ID lookups below never find
                        // them.
                        if (item._isBuyEnable)
                        {
                            // The first enabled row for an ID wins. FindIndex scans the list each
                            // time, so the work grows with the square of the row count.
                            int num2 = this.m_listBuyItemData.FindIndex((Predicate<CCBuyItemData>)(a => a._sID.Equals(item._sID)));
                            if (num2 == -1)
                            {
                                this.m_listBuyItemData.Add(item);
                            }
                        }
                    }
                }
                // Ascending by parsed price; an unparsable price is 0 and sorts first. List.Sort
                // is not stable, so items with equal prices may change order.
                this.m_listBuyItemData.Sort(delegate (CCBuyItemData a, CCBuyItemData b) {
                    return a._fMoney.CompareTo(b._fMoney);
                });
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns a new list on each read: adding or removing in it leaves the store unchanged,
        /// but the item objects are shared.
        /// </summary>
        public List<CCBuyItemData> _listAllBuyItemData
        {
            get
            {
                List<CCBuyItemData> list = new List<CCBuyItemData>();
                for (int i = 0; i < this.m_listBuyItemData.Count; i++)
                {
                    list.Add(this.m_listBuyItemData[i]);
                }
                return list;
            }
        }

        /// <summary>
        /// string.Equals is ordinal and case-sensitive, so "Item1" does not match "item1".
        /// </summary>
        public bool isBuyIdExist(string sId)
        {
            bool flag = false;
            for (int i = 0; i < this.m_listBuyItemData.Count; i++)
            {
                if (this.m_listBuyItemData[i]._sID.Equals(sId))
                {
                    flag = true;
                    break;
                }
            }
            return flag;
        }

        public CCBuyItemData getBuyItemDataById(string sBuyId)
        {
            for (int i = 0; i < this.m_listBuyItemData.Count; i++)
            {
                if (this.m_listBuyItemData[i]._sID.Equals(sBuyId))
                {
                    return this.m_listBuyItemData[i];
                }
            }
            // Returns null when no kept item has the ID.
            return null;
        }

        public class CCBuyItemData
        {
            private byte m_byteNo;
            private string m_sID;
            private byte m_byteTitle;
            private EBUY_ITEM m_eItemType = EBUY_ITEM.MONEY;
            private uint m_iValue;
            private uint m_iBonusValue;
            private uint m_iTotalValule;
            private string m_sMoney;
            private float m_fMoney;
            private string m_sAdBannerName;
            private bool m_bBuyEnable;
            private string m_sStoreBannerName;
            private bool m_bShowInStore;

            public CCBuyItemData(string[] aryItem)
            {
                byte num;
                // A failed TryParse leaves 0; for byte fields, any value above 255 also fails and
                // gives 0.
                byte.TryParse(aryItem[0], out this.m_byteNo);
                this.m_sID = aryItem[1];
                // The type code goes into a local and is mapped to the enum by setItemType below.
                byte.TryParse(aryItem[2], out num);
                byte.TryParse(aryItem[3], out this.m_byteTitle);
                uint.TryParse(aryItem[4], out this.m_iValue);
                uint.TryParse(aryItem[5], out this.m_iBonusValue);
                uint.TryParse(aryItem[6], out this.m_iTotalValule);
                float result = 0f;
                // float.TryParse uses the current culture, so whether "4.99" or "4,99" parses
                // depends on the device settings.
                float.TryParse(aryItem[7], out result);
                this.setItemType(num);
                // The raw price text is kept for display next to the parsed number used for
                // sorting.
                this.m_sMoney = aryItem[7];
                this.m_fMoney = result;
                this.m_sAdBannerName = aryItem[8];
                // Only a field that parses to exactly 1 counts as on; "2", "yes" or empty give
                // false.
                this.m_bBuyEnable = this.isReadValueOpen(aryItem[9]);
                this.m_bShowInStore = this.isReadValueOpen(aryItem[10]);
                this.m_sStoreBannerName = aryItem[11];
            }

            public byte _byteNo =>
                this.m_byteNo;

            public string _sID =>
                this.m_sID;

            public byte _byteTitle =>
                this.m_byteTitle;

            public EBUY_ITEM _eBuyITEM =>
                this.m_eItemType;

            public uint _iValue =>
                this.m_iValue;

            public uint _iBonusValue =>
                this.m_iBonusValue;

            public uint _iTotalValule =>
                this.m_iTotalValule;

            public string _sMoney =>
                this.m_sMoney;

            public float _fMoney =>
                this.m_fMoney;

            public string _sAdBannerName
            {
                // The ad banner name is the only value that can change after construction.
                get => 
                    this.m_sAdBannerName;
                set
                {
                    this.m_sAdBannerName = value;
                }
            }

            public bool _isBuyEnable =>
                this.m_bBuyEnable;

            public bool _isShowInStore =>
                this.m_bShowInStore;

            public string _sStoreBannerName =>
                this.m_sStoreBannerName;

            private void setItemType(byte _byte)
            {
                // Any code other than 2, including 0 from an unparsable field, gives MONEY.
                switch (_byte)
                {
                    case 1:
                        this.m_eItemType = EBUY_ITEM.MONEY;
                        break;

                    case 2:
                        this.m_eItemType = EBUY_ITEM.DIAMOND;
                        break;

                    default:
                        this.m_eItemType = EBUY_ITEM.MONEY;
                        break;
                }
            }

            private bool isReadValueOpen(string sInfo)
            {
                uint result = 0;
                uint.TryParse(sInfo, out result);
                return (result == 1);
            }

            public enum EBUY_ITEM
            {
                MONEY = 1,
                DIAMOND = 2
            }
        }
    }
}
