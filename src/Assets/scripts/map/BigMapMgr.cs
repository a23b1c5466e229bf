/*
 * Holds an inspector-set array of BigMapData and a dictionary from int keys to BigMap, created
 * empty in Awake so it exists before Start runs.
 */
using MapLogin;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Utility.Data;

namespace LobbyMap {
    /// <summary>
    /// 用來管理每一張EasyMap要顯示的建制
    /// </summary>
    public class BigMapMgr : MonoBehaviour {

        //要顯示的小地圖
        [Space]
        public BigMapData[] m_arrayBigMapData = null;

        //物件池用來儲存物件
        [Space]
        public Dictionary<int, BigMap> m_listBigMap = null; 	

        private void Awake()
        {
            m_listBigMap = new Dictionary<int, BigMap>();
        }
    }
}
