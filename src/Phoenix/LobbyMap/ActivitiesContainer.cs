/*
 * Creates a hidden copy of a gift prefab for one map slot and places it either directly on the
 * lobby map or in a shared buffer transform. The constructor asks MapInfoMgr for the slot's map
 * data and hands over Show as a callback. It marks success only when that data exists. The copy
 * goes onto the map at once only when its map is the current one, the lobby map scene is active
 * and SectorController is not rolling. Otherwise it waits in the buffer until Show is called with
 * a parent. OnDestroy clears that callback on the map data and destroys the copy.
 */
using UnityEngine;

namespace LobbyMap
{
    public class ActivitiesContainer
    {
        public delegate void delegateShowGift(RectTransform rtf);

        private int m_iMapIndex;
        private int m_iActivityIndex;
        private int m_iGiftLocationIndex;
        private GameObject m_goFestiveActivities;
        private RectTransform m_rtfFestiveActivities;
        private MapObjectsData m_mapObjectsData;
        private bool m_bSuccess;

        public ActivitiesContainer(int iMapIndex, string sActivityID, int iGifLocationIndex, GameObject perfab)
        {
            RectTransform rtfParent = null;

            // Stored zero-based so it can be compared with MapInfoMgr's current map index and used
            // in the slot lookup; an argument of 3 becomes 2.
            m_iMapIndex = iMapIndex - 1;
            m_bSuccess = false;
            m_iGiftLocationIndex = iGifLocationIndex;
            m_mapObjectsData = GetMapObjectDataFromLobbyMap();

            if (m_mapObjectsData != null)
            {
                m_bSuccess = true;

                m_goFestiveActivities = GameObject.Instantiate(perfab) as GameObject;
                m_goFestiveActivities.SetActive(false);
                m_rtfFestiveActivities = m_goFestiveActivities.GetComponent<RectTransform>();
                // Slots are numbered five per map: map argument 3 and location 1 give 1 + 2 * 5 =
                // 11, so the object is named gift00011.
                m_iActivityIndex = m_iGiftLocationIndex + (m_iMapIndex * 5);
                m_goFestiveActivities.name = "gift" + m_iActivityIndex.ToString("00000");

                if (m_iMapIndex == MapInfoMgr._Instance._iCurrentMapIndex)
                {
                    if (DialogMgr._eCurrentScene == EExcutedScene.LOBBYMAP && !SectorController._Instance.IsRolling())
                    {
                        SetActivityBtnToLobby(rtfParent);
                    }
                    else
                    {
                        SetActivityBtnToBuffer();
                    }
                }
                else
                {
                    SetActivityBtnToBuffer(); 
                }
            }
        }

        /// <summary>
        /// 取得資料
        /// </summary>
        private MapObjectsData GetMapObjectDataFromLobbyMap()
        {
            // The location index is passed by ref, so this call may change it before the
            // constructor builds the name from it. A null result leaves IsSuccess false and
            // nothing instantiated.
            MapObjectsData mapObjectsData = MapInfoMgr._Instance.GetEmptyGiftRectTransform(m_iMapIndex, ref m_iGiftLocationIndex, new delegateShowGift (Show));
            return mapObjectsData;
        }

        /// <summary>
        /// 設成放在Buffer中
        /// </summary>
        private void SetActivityBtnToBuffer()
        {
            m_goFestiveActivities.transform.SetParent(MapInfoMgr._Instance._rtfGiftBuffer);
        }

        /// <summary>
        /// 設成放在Lobby中
        /// </summary>
        private void SetActivityBtnToLobby(RectTransform rtfParent)
        {
            //當前就是該地圖, 直接放到地圖上
            rtfParent = MountObjectMgr._Instance.GetRTFByMapObjectData(m_iMapIndex, m_mapObjectsData as MapObjectsData);
            if (rtfParent != null)
            {
                Show(rtfParent);
            }
        }

        public bool IsSuccess()
        {
            return m_bSuccess;
        }

        public void Clear()
        {
            m_iMapIndex = 0;
            m_iActivityIndex = 0;
            m_iGiftLocationIndex = 0;
            m_mapObjectsData = null;
        }

        public void Show(RectTransform rtf)
        {
            if (rtf == null || m_rtfFestiveActivities == null)
                return;

            m_rtfFestiveActivities.SetParent(rtf);
            m_goFestiveActivities.SetActive(true);
            // Resets position, scale and rotation so the gift sits at the new parent's anchor with
            // no offset carried over.
            m_rtfFestiveActivities.anchoredPosition3D = new Vector3(0f, 0f, 0f);
            m_rtfFestiveActivities.localScale = new Vector3(1f, 1f, 1f);
            m_rtfFestiveActivities.localEulerAngles = new Vector3(0f, 0f, 0f);
        }

        public void OnDestroy()
        {
            m_mapObjectsData.m_delegateShowGift = null;
            GameObject.Destroy(m_goFestiveActivities);
        }
    }
}
