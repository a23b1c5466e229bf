/*
 * Stores each map's levels and decoration objects in a ScriptableObject asset. It translates
 * 1-based global stage numbers into map and level pairs using a cumulative table that
 * CreateMappingTable must build first. Stage-driven status changes go through MapObjectsData and
 * are mirrored into PlayerCurrentLevelDataMgr. GetLevelData(map, level) records the indices it was
 * last given, and ChangeStatus_UnderNotClose reports these back.
 */
#define USE_MAP_JSON_ONLY
#define __ANDROID__

using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;


using EZ_Pooling;
using EvdenexUtility;

namespace LobbyMap{
	public class MapLevelsDB : ScriptableObject{

		public List<MapLevelsData> m_arrMapLevels = new List<MapLevelsData>();
		public bool m_bModified = false;

		/// <summary>
		/// Holds cumulative level counts: entry 0 is 0 and entry i+1 is the total for maps 0..i.
		/// Maps with 6, 4 and 5 levels give [0, 6, 10, 15].
		/// </summary>
		private List<int> m_NumLevelsPerMap = new List<int>();
		/// <summary>
		/// Set by every GetLevelData(map, level) call and read back as out values by
		/// ChangeStatus_UnderNotClose.
		/// </summary>
		private int m_iMapIndex;
		private int m_iLevelIndex;

		public void CreateMappingTable(){
			int totalLevels = 0;
			m_NumLevelsPerMap.Clear();
			m_NumLevelsPerMap.Add(0);

			for(int i=0; i<m_arrMapLevels.Count; i++){
				totalLevels += m_arrMapLevels[i].m_arrLevels.Count;
				m_NumLevelsPerMap.Add(totalLevels);
			}
		}

		/// <summary>
		/// Returns null when the stage number is below 1 or lies beyond the last map in the mapping
		/// table.
		/// </summary>
		public MapObjectsData GetLevelData(int iGameLevelIndex){
			int iLocalMapIndex = 0;
			int iLocalLevel = 0;
			MapObjectsData data = null;

			iLocalMapIndex = GetCurrentMapIndex(iGameLevelIndex, out iLocalLevel);
			if(iLocalMapIndex != -1){
				data = GetLevelData(iLocalMapIndex, iLocalLevel);
			}

			return data;
		}

		public MapObjectsData GetLevelData(int iMapIndex, int iLevelIndex){
			m_iMapIndex = iMapIndex;
			m_iLevelIndex = iLevelIndex;

			MapObjectsData data = null;
			
			// Indices past the end of either list yield null rather than throwing.
			if(iMapIndex < m_arrMapLevels.Count){
				if(iLevelIndex < m_arrMapLevels[iMapIndex].m_arrLevels.Count){
					data = m_arrMapLevels[iMapIndex].m_arrLevels[iLevelIndex];
				}
			}

			return data;
		}

		public void SetTotalStars(int iMapIndex, int iTotalStars){
			m_arrMapLevels[iMapIndex].m_iTotalStarsInOneMap = iTotalStars;
		}

		public int GetTotalStars(int iMapIndex){
			return m_arrMapLevels[iMapIndex].m_iTotalStarsInOneMap;
		}

		/// <summary>
		/// Indexes m_arrMapLevels, so iLevel is a map index here, as it is in DoesUpdatedStars.
		/// </summary>
		public void HadBeenUpdatedStars(int iLevel, bool bUpdate){
			m_arrMapLevels[iLevel].UpdateStarsInThisMap(bUpdate);
		}

		public bool DoesUpdatedStars(int iLevel){
			return m_arrMapLevels[iLevel].m_bUpdateStarNumbers;
		}

		public int GetLevelCount(int iMapIndex){
			return m_arrMapLevels[iMapIndex].m_arrLevels.Count;
		}

		public int GetNumOfAllMaps(){
			return m_arrMapLevels.Count;
		}

		public int GetNumOfLevels(int iMapIndex){
			return m_arrMapLevels[iMapIndex].m_arrLevels.Count;
		}

		public int GetNumOfDescorations(int iMapIndex){
			return m_arrMapLevels[iMapIndex].m_arrObjets.Count;
		}

		public MapObjectsData GetDescoration(int iMapIndex, int iLevelIndex){
			MapObjectsData data = null;
			
			if(iMapIndex < m_arrMapLevels.Count){
				if(iLevelIndex < m_arrMapLevels[iMapIndex].m_arrObjets.Count){
					data = m_arrMapLevels[iMapIndex].m_arrObjets[iLevelIndex];
				}
			}
			
			return data;
		}

		public bool DoesMapOpen(int iMapIndex){
			return m_arrMapLevels[iMapIndex].m_bOpen;
		}

		public int GetGameNo(int iMapIndex, int iLevelIndex){
			int gameNo = -1;
			MapLevelsData data = null;
			MapObjectsData mapObjData = null;
			// Returns -1 for negative map indices or ones at or beyond CMapData's opened page
			// count.
			if(iMapIndex >= 0){
				if(iMapIndex < CMapData._Instance.m_iNumOfOpenedMapPages){
					data = m_arrMapLevels[iMapIndex];
					if(data != null){
						mapObjData = data.m_arrLevels[iLevelIndex];
						if(mapObjData != null){
							gameNo = mapObjData.iGameUnitIndex;
						}
					}
				}
			}
			return gameNo;
		}

		public void ClearAllStars(){
			List< MapObjectsData > gameLevelList = null;
			int iMapCount = 0;
			// Numbers run on continuously across maps from 1. With a 6-level first map, its levels
			// get 1..6 and the next map's first level gets 7. Maps with no levels are skipped
			// without using a number.
			int iGetIndex = 1;	//Get Index for run
			
			if(m_arrMapLevels == null || m_arrMapLevels.Count == 0)
				return;
			
			iMapCount = m_arrMapLevels.Count;
			for(int i=0; i<iMapCount; i++){
				
				m_arrMapLevels[i].m_bUpdateStarNumbers = false;
				
				gameLevelList = m_arrMapLevels[i].m_arrLevels;
				if(gameLevelList == null || gameLevelList.Count == 0)
					continue;
				
				for(int j=0; j<gameLevelList.Count; j++, iGetIndex++){
					gameLevelList[j].Init(iGetIndex);
				}
			}
		}

		/// <summary>
		/// Counts the maps whose cumulative end is at or below the 0-based index. With [0, 6, 10,
		/// 15], index 7 passes 6 but not 10, giving map 1, level 1. Index 15 passes all three, so
		/// it returns -1 with level -1. An unbuilt table also returns -1.
		/// </summary>
		public int GetLocalMapIndexAndLevelIndex(int iGameLevelIndex, out int level){

			int iCurrentMap = 0;
			int iNun = m_NumLevelsPerMap.Count;
			for(int i=1; i<iNun; i++){
				if(iGameLevelIndex >= m_NumLevelsPerMap[i]){
					iCurrentMap++;
				}else{
					break;
				}
			}
			if(iCurrentMap >= iNun-1){
				iCurrentMap = -1;
				level = -1;
			}
			else{
				level = iGameLevelIndex - m_NumLevelsPerMap[iCurrentMap];
			}
			return iCurrentMap;
		}

		/// <summary>
		/// Gives the 1-based global number of a map's first level; map 1 in [0, 6, 10, 15] gives 7.
		/// </summary>
		public int GetStartStageIndex(int mapIndex)
		{
			return m_NumLevelsPerMap[mapIndex] + 1;
		}

		//Reset all precious local level state
		//Sometime Local's state is  Open But Game state is Close(New Level)
		public void ResetAllLevelState(){
			//Clear All Levels Status to Close...
			int iNumOfAllMaps = GetNumOfAllMaps();
			if(iNumOfAllMaps == 0)
				return;
			int iNumOfLevels = 0;
			for(int i=0; i<iNumOfAllMaps; i++){
				iNumOfLevels = GetNumOfLevels(i);
				for(int j=0; j<iNumOfLevels; j++){
					GetLevelData(i,j).SetStatus(ELevelState.CLOSE);
				}
			}
		}

		/// <summary>
		/// Takes a 1-based global stage number, resolved through GetLevelData.
		/// </summary>
		public void ChangeStatus(int index, ELevelState state){
			GetLevelData(index).ChangeStatus(state);
		}

		/// <summary>
		/// 1.current state != close,  and new state != close
		/// 2.current state == close,  and new state != close
		/// </summary>
		public bool ChangeStatus_UnderNotClose(int index, ELevelState state, out int iMapIndex, out int level){
			bool bRet = false;
			bRet = GetLevelData(index).ChangeStatus_UnderNotClose(state);
			iMapIndex = m_iMapIndex;
			level = m_iLevelIndex;
			return bRet;
		}

		public bool ChangeStatus_UnderNotClose(int iLocalMapIndex, int iLocalLevel, ELevelState eState){
			bool bRet = GetLevelData(iLocalMapIndex, iLocalLevel).ChangeStatus_UnderNotClose(eState);
			return bRet;
		}

		public void SetModified(bool bModified){
			m_bModified = bModified;
		}

		/// <summary>
		/// Assigns the callback to the first decoration slot without one, scanning from
		/// iGiftLocationIndex, and leaves that index on the slot found. It returns null when every
		/// slot already holds a callback or the map index is out of range.
		/// </summary>
		public MapObjectsData GetEmptyGiftRectTransform(int iMapIndex, ref int iGiftLocationIndex, ActivitiesContainer.delegateShowGift delegateShowGift){
			MapLevelsData MLD = null;
			MapObjectsData MOD = null;

			MLD = GetMapData(iMapIndex);
			if(MLD != null){
				List< MapObjectsData > mapObejctList = MLD.m_arrObjets;

				MOD = SearchEmptyGiftContain(ref iGiftLocationIndex, mapObejctList);
				if(MOD.m_delegateShowGift == null)
					MOD.m_delegateShowGift = delegateShowGift;
				else
					MOD = null;
			}
			return MOD;
		}

		//Cycle: 0.0 -> 0.1 -> 0.2 -> .......0.14 -> 0.0
		private MapObjectsData SearchEmptyGiftContain(ref int iGiftLocationIndex, List<MapObjectsData> listMapObjectData){
			int i = 0;
			MapObjectsData data = listMapObjectData[iGiftLocationIndex];
			
			while( (data.m_delegateShowGift != null) && (i < listMapObjectData.Count) ){
				iGiftLocationIndex++;
				iGiftLocationIndex = (iGiftLocationIndex >= listMapObjectData.Count) ? (0): (iGiftLocationIndex);
				data = listMapObjectData[iGiftLocationIndex];
				i++;
			}
			return data;
		}

		public MapLevelsData GetMapData(int iMapIndex){
			MapLevelsData data = null;

			if(iMapIndex < m_arrMapLevels.Count){
				data = m_arrMapLevels[iMapIndex];
			}

			return data;
		}
			
		public int GetCurrentMapIndex(int iGameLevelIndex, out int iLevel){
			int iLocalMapIndex = -1;
			iLevel = 0;
			// Shifts the 1-based stage number to 0-based, so stage 0 or below returns -1 with
			// level 0.
			iGameLevelIndex--;	//Offset "1" 
			if(iGameLevelIndex >= 0){
				iLocalMapIndex = GetLocalMapIndexAndLevelIndex(iGameLevelIndex, out iLevel);
			}
			return iLocalMapIndex;
		}

		/// <summary>
		/// Walks all maps in order with a running 1-based stage counter. Every level numbered at or
		/// below iCurrentMaxStageIndex is opened, and the same state is written to the player
		/// manager.
		/// </summary>
		public void ClearAllLevelsStatus_UnderNotClose(int iCurrentMaxStageIndex, PlayerCurrentLevelDataMgr playerCurrentLevelDataMgr){
			int iNumOfAllMaps = 0;
			int iNumOfLevels = 0;
			int iGameLevelIndex = 1;
			
			iNumOfAllMaps = GetNumOfAllMaps();
			for(int i=0; i<iNumOfAllMaps; i++){
				iNumOfLevels = GetNumOfLevels(i);
				for(int j=0; j<iNumOfLevels; j++){
					//Only Update Below Max Level Has Been Played before
					if(iGameLevelIndex <= iCurrentMaxStageIndex){
						bool bRet = ChangeStatus_UnderNotClose(i, j, ELevelState.OPEN);

						playerCurrentLevelDataMgr.SetGameStageStatus(iGameLevelIndex, ELevelState.OPEN);
					}
					
					iGameLevelIndex++;
				}
			}
		}

		/// <summary>
		/// Visits stages 1 up to the smaller of the user-defined maximum and iMaxStageIndex.
		/// MapInfoMgr's current stage becomes SELECTED and the others OPEN. Any SPECIAL stage
		/// already in FINISH is set to FINISH instead.
		/// </summary>
		public void OpenedAllLevelsToMaxLevel(int iMaxStageIndex){
			int iUserDefinedMaxStages = CMapData._Instance.iUserDefinedMaxStages;
			int iMapIndex = 0;
			int iLevelIndex = 0;
			for(int i=1; i<= iUserDefinedMaxStages; i++){
				if(i <= iMaxStageIndex){
					if(i == MapInfoMgr._iCurrentMapStage){
						if(CanPlay(i)){
							bool bRet = ChangeState_UnderNotClose(i, ELevelState.SELECTED, out iMapIndex, out iLevelIndex);
						}else{
							bool bRet = ChangeState_UnderNotClose(i, ELevelState.FINISH, out iMapIndex, out iLevelIndex);
						}
					}else{
						if(CanPlay(i)){
							bool bRet = ChangeState_UnderNotClose(i, ELevelState.OPEN, out iMapIndex, out iLevelIndex);
						}else{
							bool bRet = ChangeState_UnderNotClose(i, ELevelState.FINISH, out iMapIndex, out iLevelIndex);
						}
					}
				}
			}
		}

		/// <summary>
		/// Only a SPECIAL level can be unplayable, and only once its state is FINISH.
		/// </summary>
		private bool CanPlay(int iLevelIndex){
			bool bCanPlay = true;
			MapObjectsData mapObjData = GetLevelData(iLevelIndex);
			if(mapObjData._LevelType == ELevelType.SPECIAL)
				bCanPlay = (mapObjData._eState != ELevelState.FINISH);
			return bCanPlay;
		}

		/// <summary>
		/// Mirrors the requested state into the PlayerCurrentLevelDataMgr singleton whatever the
		/// returned bool is.
		/// </summary>
		private bool ChangeState_UnderNotClose(int iLeveIndex, ELevelState state, out int iMapIndex, out int level){
			bool bRet = false;
			bRet = ChangeStatus_UnderNotClose(iLeveIndex, state, out iMapIndex, out level);
			PlayerCurrentLevelDataMgr._Instance.SetGameStageStatus(iLeveIndex, state);
			return bRet;
		}
	}

	[System.Serializable]
	public class MapLevelsData{
		[SerializeField]
		public bool m_bUpdateStarNumbers = false;
		public int m_iTotalStarsInOneMap;
		[SerializeField]
		public List<MapObjectsData> m_arrLevels = new List<MapObjectsData>();
		[SerializeField]
		public List<MapObjectsData> m_arrObjets = new List<MapObjectsData>();
		[SerializeField]
		public bool m_bOpen = true;
			
		public void UpdateStarsInThisMap(bool bUpdate){
			m_bUpdateStarNumbers = bUpdate;
		}
	}
}
