/*
 * Keeps one shared table of per-level lobby map data, keyed by level index, for game unit UI to
 * read and update. Every lookup goes through GetCurrentLevelData, which adds a placeholder entry
 * for an unknown index. As a result, each getter and updater leaves an entry in the table for the
 * index it was given. The update methods then change fields on the stored CurrentLevelData in
 * place. OnDestroy drops the shared instance, so the next access to _Instance starts with an empty
 * table.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LobbyMap {
	public class PlayerCurrentLevelDataMgr {
		/// <summary>
		/// Created lazily by _Instance and cleared by OnDestroy; there is no locking around
		/// creation.
		/// </summary>
		private static PlayerCurrentLevelDataMgr		m_Instance = null;
		
		/// <summary>
		/// Level index to that level's data; an index has at most one entry because every insert
		/// first checks for the key or goes through GetCurrentLevelData.
		/// </summary>
		private Dictionary< int, CurrentLevelData > 	m_GameLevels = new Dictionary<int, CurrentLevelData>();

		public static PlayerCurrentLevelDataMgr		_Instance{
			get{ 
				if(m_Instance == null)
					m_Instance = new PlayerCurrentLevelDataMgr();
				return m_Instance;
			}
		}
	
		private PlayerCurrentLevelDataMgr(){
			// The dictionary is newly built at this point, so clearing it leaves it empty either
			// way.
			m_GameLevels.Clear();
		}
			
		#region public functions for external game unit UI uses...
		/// <summary>
		/// Sets the current level data.
		/// </summary>
		public void SetCurrentLevelData(int iLevelIndex, GameUnit GU){
			// This lookup creates a placeholder for an unknown index, so the null return below
			// does not happen with the lookup as written.
			CurrentLevelData currentLevelData = GetCurrentLevelData(iLevelIndex);
			if(currentLevelData == null)
				return;
			// Only the level state and the replay flag are copied from the game unit; all other
			// fields stay as they were.
			currentLevelData._eLevelState = GU._eState;
			currentLevelData._bCanReplay = GU.GameData._bReplay;
		}


		public void UpdateLevelData(int iLevelIndex, CurrentLevelData currentLevelData){
			// Add-only: if the index already has data, the existing object is kept and the
			// argument is discarded.
			if(!m_GameLevels.ContainsKey(iLevelIndex))
				m_GameLevels.Add(iLevelIndex, currentLevelData);
		}

		/// <summary>
		/// Gets the current level data.
		/// </summary>
		/// <returns>The current level data.</returns>
		public CurrentLevelData GetCurrentLevelData(int iLevelIndex){
			CurrentLevelData currentLevelData = null;
			if(m_GameLevels.ContainsKey(iLevelIndex)){
				currentLevelData = m_GameLevels[iLevelIndex];
			}else{
				// The placeholder uses -1 for most numbers, -2 for both countdown slots, false
				// flags and an empty message argument. It is stored before returning, so later
				// calls for the same index get this same object.
				currentLevelData = new CurrentLevelData(iLevelIndex, -1, -1, -1, -1,
				                                        (int)-2, (int)-2,
				                                        -1, -1, -1, -1, -1, 
				                                        false, false, string.Empty);
				m_GameLevels.Add(iLevelIndex, currentLevelData);
			}
			return currentLevelData;
		}

		public void UpdateLevelData(int iLevelIndex, int iNumStars = 0, int iNumDiamonds = 0, int iNumTargetTickets = 0, int iNumTickets = 0, 
		                            int iTotalCountdown = -1, int iCurrentCountdown = -1, long lLimitedTime = -1,
		                            int iTargetWorks = 0, int iCurrentWorks = 0, int iGameIconIdx = 0, int iMsgIdx = 0, bool bEnoughTicket = false,
		                            bool bHaveMission = false, string strMsgArg = "")
		{
			CurrentLevelData currentLevelData = null;
			
			// A new index builds its entry from the arguments. A known index overwrites the
			// existing object's fields through SetLevelData, so holders of that object see the
			// change.
			if(!m_GameLevels.ContainsKey(iLevelIndex)){
				currentLevelData = new CurrentLevelData(iLevelIndex, iNumStars, iNumDiamonds, iNumTickets, iNumTargetTickets,
				                                        iTotalCountdown, iCurrentCountdown, lLimitedTime,
				                                        iTargetWorks, iCurrentWorks, iGameIconIdx, iMsgIdx, bEnoughTicket,
				                                        bHaveMission, strMsgArg);
				m_GameLevels.Add(iLevelIndex, currentLevelData);
			}else{
				currentLevelData = m_GameLevels[iLevelIndex];
				currentLevelData.SetLevelData(iNumStars, iNumDiamonds, iNumTickets, iNumTargetTickets,
				                              iTotalCountdown, iCurrentCountdown, lLimitedTime,
				                              iTargetWorks, iCurrentWorks, iGameIconIdx, iMsgIdx, 
				                              bEnoughTicket, bHaveMission, strMsgArg
				                              );
			}
		}

		public void UpdateCurrentWorks(int iLevelIndex, int iCurrentWorks, int iTargetWorks){
			CurrentLevelData currentLevelData = GetCurrentLevelData(iLevelIndex);
			if(currentLevelData != null){
				currentLevelData.UpdateCurrentWorks(iCurrentWorks, iTargetWorks);
			}else{
				// This branch builds the same placeholder as GetCurrentLevelData and applies the
				// change before storing it.
				currentLevelData = new CurrentLevelData(iLevelIndex, -1, -1, -1, -1,
				                                        (int)-2, (int)-2,
				                                        -1, -1, -1, -1, -1,
				                                        false, false, string.Empty);
				currentLevelData.UpdateCurrentWorks(iCurrentWorks, iTargetWorks);
				m_GameLevels.Add(iLevelIndex, currentLevelData);
			}
		}

		public void UpdateNumOfStars(int iLevelIndex, int iNumStars){
			CurrentLevelData currentLevelData = GetCurrentLevelData(iLevelIndex);
			if(currentLevelData != null){
				currentLevelData.UpdateNumOfStars(iNumStars);
			}else{
				currentLevelData = new CurrentLevelData(iLevelIndex, -1, -1, -1, -1,
				                                        (int)-2, (int)-2,
				                                        -1, -1, -1, -1, -1,
				                                        false, false, string.Empty);
				currentLevelData.UpdateNumOfStars(iNumStars);
				m_GameLevels.Add(iLevelIndex, currentLevelData);
			}
		}

		public void UpdateEnoughTicket(int iLevelIndex, bool bEnoughTicket){
			CurrentLevelData currentLevelData = GetCurrentLevelData(iLevelIndex);
			if(currentLevelData != null){
				currentLevelData.UpdateEnoughTicket(bEnoughTicket);
			}else{
				currentLevelData = new CurrentLevelData(iLevelIndex, -1, -1, -1, -1,
				                                        (int)-2, (int)-2,
				                                        -1, -1, -1, -1, -1,
				                                        false, false, string.Empty);
				currentLevelData.UpdateEnoughTicket(bEnoughTicket);
				m_GameLevels.Add(iLevelIndex, currentLevelData);
			}
		}

		public void UpdateDiamondsAndTickets(int iLevelIndex, int iNumDiamonds, int iNumTargetTickets, int iNumTickets, string[] strArrayFriends){
			CurrentLevelData currentLevelData = GetCurrentLevelData(iLevelIndex);
			if(currentLevelData != null){
				currentLevelData.UpdateDiamondsAndTickets(iNumDiamonds, iNumTargetTickets, iNumTickets, strArrayFriends);
			}else{
				currentLevelData = new CurrentLevelData(iLevelIndex, -1, -1, -1, -1,
				                                        (int)-2, (int)-2,
				                                        -1, -1, -1, -1, -1,
				                                        false, false, string.Empty);
				currentLevelData.UpdateDiamondsAndTickets(iNumDiamonds, iNumTargetTickets, iNumTickets, strArrayFriends);
				m_GameLevels.Add(iLevelIndex, currentLevelData);
			}
		}
		#endregion
		
		/// <summary>
		/// Only the static reference is cleared; code that still holds this instance keeps its
		/// table.
		/// </summary>
		public void OnDestroy(){
			m_Instance = null;
		}
	
		/// <summary>
		/// Falls back to an empty string if no data object is found.
		/// </summary>
		public string GetMissionText(int iLevelIndex){
			string strMsg = string.Empty;
			CurrentLevelData currentLevelData = GetCurrentLevelData(iLevelIndex);
			if(currentLevelData != null){
				strMsg = currentLevelData.GetMissionText();
			}
			return strMsg;
		}

		public bool DoesHaveMission(int iLevelIndex){
			bool bRet = false;
			CurrentLevelData currentLevelData = GetCurrentLevelData(iLevelIndex);
			if(currentLevelData != null){
				bRet = currentLevelData._bHaveMission;
			}
			return bRet;
		}
		
		public int GetGameIconIdx(int iLevelIndex){
			// A default of 0 is returned if no data object is found.
			int iRet = 0;
			CurrentLevelData currentLevelData = GetCurrentLevelData(iLevelIndex);
			if(currentLevelData != null){
				iRet = currentLevelData._iGameIconIdx;
			}
			return iRet;
		}
		
		public bool DoesHaveEnoughTicket(int iLevelIndex){
			bool bRet = false;
			CurrentLevelData currentLevelData = GetCurrentLevelData(iLevelIndex);
			if(currentLevelData != null){
				bRet = currentLevelData._bEnoughTicket;
			}
			return bRet;
		}
		
		/// <summary>
		/// Delegates opening the dialog to the level's data object; calling it for a level that has
		/// no data creates a placeholder first.
		/// </summary>
		public void OpenMissionDialogFromTable(int iLevelIndex){
			CurrentLevelData currentLevelData = GetCurrentLevelData(iLevelIndex);
			if(currentLevelData != null){
				currentLevelData.OpenMissionDialog();
			}
		}
		
		/// <summary>
		/// Unlike the updaters above, this one has no fallback branch and relies entirely on the
		/// lookup.
		/// </summary>
		public void UpdateCountdown(int iLevelIndex, int iTotalCountdown, int iCurrentCountdown){
			CurrentLevelData currentLevelData = GetCurrentLevelData(iLevelIndex);
			if(currentLevelData != null){
				currentLevelData.UpdateCountdown(iTotalCountdown, iCurrentCountdown);
			}
		}

		public void SetHaveMissionData(int iLevelIndex, bool bHave){
			CurrentLevelData currentLevelData = GetCurrentLevelData(iLevelIndex);
			if(currentLevelData != null){
				currentLevelData.SetHaveMissionData(bHave);
			}
		}
	
		public void SetGameStageStatus(int iLevelIndex, ELevelState eLevelStatus){
			CurrentLevelData currentLevelData = GetCurrentLevelData(iLevelIndex);
			if(currentLevelData != null){
				// The result of the status change is not used here.
				bool bRet = currentLevelData.ChangeStatus_UnderNotClose(eLevelStatus);
			}
		}

		/// <summary>
		/// Passes the state and the star count to the data object together, in one call.
		/// </summary>
		public void StronglyChangeStatus(int iLevelIndex, ELevelState eLevelStatus, int iStars){
			CurrentLevelData currentLevelData = GetCurrentLevelData(iLevelIndex);
			if(currentLevelData != null)
				currentLevelData.StronglyChangeStatus(eLevelStatus, iStars);
		}

		public bool GetTicketEnough(int iLevelIndex){
			CurrentLevelData currentLevelData = GetCurrentLevelData(iLevelIndex);
			bool bRet = false;
			if(currentLevelData != null)
				bRet = currentLevelData.GetEnoughTicket();
			return bRet;
		}

		/// <summary>
		/// Walks iNumLevels consecutive level indices starting at iLevelIndex, with i as the
		/// position in bArrStars. It returns the sum of the stars it applied. With a null array,
		/// every level in the range gets 0 stars and the return is 0. If the array is shorter than
		/// iNumLevels, the positions past its end are skipped.
		/// </summary>
		public int UpdateStarsInOnMap(byte[] bArrStars, int iNumLevels, int iLevelIndex)
		{
			int iCurrentStar;
			int iTotalStar = 0;
			for(int i = 0;i < iNumLevels; i++)
			{
				// Example: bArrStars {3,2}, iNumLevels 3, iLevelIndex 10. Level 10 gets 3 and
				// level 11 gets 2, i = 2 is past the array, and the method returns 5.
				if(bArrStars == null){
					UpdateNumOfStars(iLevelIndex++, 0);
				}else if(i < bArrStars.Length){
					iCurrentStar = bArrStars[i];
					UpdateNumOfStars(iLevelIndex++, iCurrentStar);
					// After the post-increment, iLevelIndex - 1 is the level just updated. If it
					// matches MapInfoMgr._iCurrentMapStage (say 11 in the example),
					// _iCurrentStageStar becomes 2.
					if(iLevelIndex - 1 == MapInfoMgr._iCurrentMapStage){
						MapInfoMgr._iCurrentStageStar = iCurrentStar;
					}
					iTotalStar += iCurrentStar;
				}
			}
			return iTotalStar;
		}
	}
}
