/*
 * Holds the loaded game tables (machines, map missions, achievements, stage sets, daily challenges
 * and purchasable items). Static getters expose them and reach the single instance through
 * CGameMgr._instacne._gameDataMgr. The constructor creates only m_mapMission; the other fields
 * start null and must be assigned before their getters run.
 */
using UnityEngine;
using ReadFile;
using System.Collections.Generic;

public class CGameDataMgr
{
    public CGameMachine m_gameMachine;
    
    public CMapMission m_mapMission;

    public CAchievement m_achievement;

    public CMapStageSet m_mapStageSet;

    public CDailyChallengeRead m_dailCallenge;

    public CBuyItemList m_buyItemList;

    public CGameDataMgr()
    {
        m_mapMission = new CMapMission();
    }



    //取得道具購買列表
    public static List<CBuyItemList.CCBuyItemData> getAllBuyList()
    {
        return CGameMgr._instacne._gameDataMgr.m_buyItemList._listAllBuyItemData;
    }

    public static CDailyChallengeRead.CDailyChallengeData getDailyChallenge(int index)
    {

        return CGameMgr._instacne._gameDataMgr.m_dailCallenge.getDailyChallengeData(index);
    }


    public static CAchievement.CAchievementData getAchievement(int index)
    {
        return CGameMgr._instacne._gameDataMgr.m_achievement.getAchievement(index);
    }

    //星等計算 1、2 、3 應該要+1
    public static CMapMission.CMapMissionData getMapMission(int iStage, int iStarLevel)
    {

        // Example: stage 5 at star level 0 becomes star 1, giving map ID 1 * 10000 + 5 = 10005;
        // star level 1 gives 20005.
        iStarLevel++;
        //每關10001、10002的因法...
        int mapID = iStarLevel * 10000 + iStage;
        CMapMission.CMapMissionData temp = null; 
        temp = CGameMgr._instacne._gameDataMgr.m_mapMission.getMapMission(mapID);

        return temp;
    }

    public static CMapMission.CMapMissionData getMapMission()
    {
        // Uses the stage and star currently held in LobbyMap.MapInfoMgr.
        return getMapMission(LobbyMap.MapInfoMgr._iCurrentMapStage, LobbyMap.MapInfoMgr._iCurrentStageStar);
    }

    public static int getGameNoToServiceNo()
    {
        int iTemp = 0;
        iTemp = LobbyMap.MapInfoMgr._iCurrentGameNo;


        return getGameNoToServiceNo(iTemp);
    }

    //取得遊戲館號碼
    public static int getGameNoToServiceNo(int iGameNO)
    {
        return CGameMgr._instacne._gameDataMgr.m_gameMachine._getGameNoToServceNo(iGameNO);
    }

    public static string getGameNoToStringGameServiceNo(int iGameNo)
    {
        // Example: a service number of 7012 gives 12 and the name GameService012, since the format
        // pads to three digits.
        int tempNo = getGameNoToServiceNo(iGameNo) - 7000;
        return "GameService" + tempNo.ToString("000");
    }

    public static Dictionary<int , CGameMachine.GameMachineData> getGameMachine()
    {
        return CGameMgr._instacne._gameDataMgr.m_gameMachine._getGameMachine;
    }

    public static CMapStageSet.CMapStageData getStageData(int iLevel)
    {
        return CGameMgr._instacne._gameDataMgr.m_mapStageSet.getMapStageData(iLevel);
    }

    public static int getMaxMapLevelCount()
    {
        return CGameMgr._instacne._gameDataMgr.m_mapStageSet.getMaxMapLevelCount();
    }

    public static int getMaxMapCount()
    {
        return CGameMgr._instacne._gameDataMgr.m_mapStageSet.getMaxMapCount();
    }
}
