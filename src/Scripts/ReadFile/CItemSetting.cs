/*
 * A singleton that stores tab-separated rows by their first field and sends them on by key. Rows
 * keyed "loading_point" go to CLoadingPoint and rows keyed "banner" go to Lobby.Banner. setData
 * sends only the loading_point rows; banner rows wait for a later sendDataToService("banner").
 * Rows build up across setData calls until doDestroy drops the instance.
 */
namespace ReadFile
{
    using System.Collections.Generic;
    using UnityEngine;

    public class CItemSetting
    {
        private List<Data> m_dataList = new List<Data>();
        private static CItemSetting m_instance = null;


        private CItemSetting()
        {   
        }

        public static CItemSetting _Instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = new CItemSetting();
                }
                return m_instance;
            }
        }

        /// <summary>
        /// The next _Instance read creates a new, empty instance.
        /// </summary>
        public static void doDestroy()
        {
            m_instance = null;
        }


        public void setData(string sReadString)
        {
            // '\r' becomes a '\0' character rather than being removed, so with CRLF text the last
            // field of a row ends in '\0'.
            sReadString = sReadString.Replace('\r', '\0');
            string[] strArray = sReadString.Split('\n');
            string[] sArrItem = null;
            for (int i = 0; i < strArray.Length; i++)
            {
                sArrItem = strArray[i].Split('\t');
                // Only rows with at least a key and one more field are kept.
                if (sArrItem.Length >= 2)
                {
                    this.addData(sArrItem);
                }
            }
            // The list is never cleared, so a repeat call sends earlier loading_point rows again;
            // CLoadingPoint resets on each row, so the last row read wins.
            sendDataToService("loading_point");
        }

        public void sendDataToService(string sService)
        {
            Data data = null;
            for (int i = 0; i < this.m_dataList.Count; i++)
            {
                data = this.m_dataList[i];
                // Every row with a matching key is sent, in file order.
                if (sService.Equals(data.sKey))
                {
                    this.sendDataToService(data);
                }
            }
        }

        private void addData(string[] sArrItem)
        {
            Data item = new Data();
            item.sKey = sArrItem[0];
            item.sArrItem = sArrItem;
            this.m_dataList.Add(item);
        }

        private void sendDataToService(Data data)
        {
            string sKey = data.sKey;
            if (sKey != null)
            {
                // Keys other than these two are stored but never sent anywhere.
                if (!(sKey == "loading_point"))
                {
                    if (sKey == "banner")
                    {
                        Lobby.Banner._instance.receive(data.sArrItem);
                    }
                }
                else
                {
                    CLoadingPoint._Instance.setData(data.sArrItem);
                }
            }
        }

        private sealed class Data
        {
            public string[] sArrItem;
            public string sKey = string.Empty;
        }
    }
}
