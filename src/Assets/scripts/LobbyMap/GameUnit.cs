/*
 * Serializable record for one map level. It holds the stage table row, the level index taken from
 * that row's _iStage, the owning service ID, and a state that starts at LOCK and can be changed
 * later.
 */
using System;
using UnityEngine;
using ReadFile;

namespace LobbyMap
{
    /// <summary>
    /// 地圖上的一個關卡：關卡表的資料、所屬遊戲館服務與開放狀態
    /// </summary>
    [Serializable]
    public class GameUnit
    {
        [SerializeField] private int m_iLevelIndex;
        [SerializeField] private int m_iServiceID;
        /// <summary>
        /// GameUnitManager.AddService overwrites this for every level of a service.
        /// </summary>
        [SerializeField] private ELevelState m_eState = ELevelState.LOCK;
        private CMapStageSet.CMapStageData m_GameData;

        public GameUnit(CMapStageSet.CMapStageData gameData, int iServiceID)
        {
            m_GameData = gameData;
            m_iLevelIndex = gameData._iStage;
            m_iServiceID = iServiceID;
        }

        public CMapStageSet.CMapStageData GameData { get { return m_GameData; } }
        public int _iLevelIndex { get { return m_iLevelIndex; } }
        public int _iServiceID { get { return m_iServiceID; } }
        public ELevelState _eState { get { return m_eState; } set { m_eState = value; } }
    }
}
