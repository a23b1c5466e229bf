/*
 * Lazily builds a GameUnit for each level index from CGameDataMgr stage data and caches it by
 * index. GetGameUnitData and AddService walk the levels from 1 upward and stop at the first index
 * with no stage data, so levels are expected to be numbered 1, 2, 3… without gaps.
 * _CurrentGameUnit holds the level to enter; LobbyMapMessageCenter reads it for ENTER_GAME.
 */
using System.Collections.Generic;
using ReadFile;

namespace LobbyMap
{
    /// <summary>
    /// 依關卡表建立各關卡的 GameUnit，記住目前要進入的關卡，並在遊戲館服務開關時更新同服務關卡的狀態
    /// </summary>
    public class GameUnitManager
    {
        private static GameUnitManager m_Instance = null;
        public static GameUnitManager _Instance
        {
            get
            {
                if (m_Instance == null)
                    m_Instance = new GameUnitManager();
                return m_Instance;
            }
        }

        private Dictionary<int, GameUnit> m_dicGameUnit = new Dictionary<int, GameUnit>();    // 關卡 index -> GameUnit

        public GameUnit _CurrentGameUnit { get; set; }

        public GameUnit GetLevelDataFromTable(int iLevelIndex)
        {
            GameUnit gameUnit;
            // A level with no stage data returns null and is not cached, so a later call looks it
            // up again.
            if (!m_dicGameUnit.TryGetValue(iLevelIndex, out gameUnit))
            {
                CMapStageSet.CMapStageData data = CGameDataMgr.getStageData(iLevelIndex);
                if (data == null)
                    return null;

                gameUnit = new GameUnit(data, CGameDataMgr.getGameNoToServiceNo(data._iGameNo));
                m_dicGameUnit.Add(iLevelIndex, gameUnit);
            }
            return gameUnit;
        }

        // 第一個使用此遊戲館的關卡
        public GameUnit GetGameUnitData(int iGameNo)
        {
            GameUnit gameUnit;
            // The walk also loads and caches every level it passes before the match.
            for (int i = 1; (gameUnit = GetLevelDataFromTable(i)) != null; i++)
            {
                if (gameUnit.GameData._iGameNo == iGameNo)
                    return gameUnit;
            }
            return null;
        }

        // 遊戲館服務開放(LOCK)或關閉(CLOSE)：同服務的關卡都改為此狀態並回傳
        public List<GameUnit> AddService(int iServiceID, ELevelState eState)
        {
            List<GameUnit> list = new List<GameUnit>();
            GameUnit gameUnit;
            // Every level in the table is visited. For example, if service 3 is used by levels 2
            // and 5, the list returned is [level 2, level 5], both set to eState.
            for (int i = 1; (gameUnit = GetLevelDataFromTable(i)) != null; i++)
            {
                if (gameUnit._iServiceID == iServiceID)
                {
                    gameUnit._eState = eState;
                    list.Add(gameUnit);
                }
            }
            return list;
        }
    }
}
