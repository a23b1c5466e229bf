/*
 * Manages a lazily created singleton set of level buttons for the lobby map, whose buttons are
 * handed out by a LevelBtnPool that maps game level indices to slots in the m_LevelBtn array. Init
 * must run before the display calls: it stores the prefabs, parent and button array, and builds
 * one shared unlock animation and one shared social marker, both hidden under the animation
 * parent. ShowAllBtns walks a map's levels and places buttons on open blocks through ReorganizeBtn
 * and GetBtnFromPool. Refresh and UpdateStars then re-run display steps on every slot the pool
 * reports as appeared. ReleaseAll resets the pool and parks every button, hidden, under the backup
 * transform.
 */
using UnityEngine;

namespace LobbyMap
{
    public class LevelBtnMgr
    {
        /// <summary>
        /// Button components indexed by pool slot, not by game level; getLevelButton translates a
        /// level into a slot.
        /// </summary>
        private LevelBtn[] m_LevelBtn;
        private GameObject m_perfabBtnAnimation;
        private GameObject m_perfabSocial;
        private RectTransform m_rtfBtnAnimation;
        private LevelBtnAnimation m_LevelBtnAnimation;
        private RectTransform m_rtfLevelBtnAnimation;
        private RectTransform m_rtfSocial;

        /// <summary>
        /// Parent that unused buttons are moved under while hidden.
        /// </summary>
        private Transform m_LevelsBackUp;

        private SectorMap m_SectorMap;
        /// <summary>
        /// The constructor sizes the pool from this default before Init can assign a new value, so
        /// a later value only changes how many slots InitAllBtns walks.
        /// </summary>
        private int m_iNumMaxLevels = 15;
        private CMapData m_MapData;
        private MapInfoMgr m_MapInfoMgr;
        private LevelBtnPool m_LevelBtnPool;
        
        public LevelBtnMgr()
        {
            m_LevelBtnPool = new LevelBtnPool(m_iNumMaxLevels);
        }
        /// <summary>
        /// Cleared by DoDestroy, so the next _Instance access builds a fresh manager with a new,
        /// empty pool.
        /// </summary>
        private static LevelBtnMgr m_Instance = null;
        public static LevelBtnMgr _Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new LevelBtnMgr();
                }
                return m_Instance;
            }
        }

        public GameObject _perfabSocial
        {
            set { m_perfabSocial = value; }
        }
        public GameObject _perfabBtnAnimation
        {
            set { m_perfabBtnAnimation = value; }
        }
        public RectTransform _rtfBtnAnimation
        {
            set { m_rtfBtnAnimation = value; }
        }
        public RectTransform _rectSocial
        {
            get{ return m_rtfSocial;}
        }
        private LevelBtn[] _LevelBtn
        {
            get { return m_LevelBtn; }
            set { m_LevelBtn = value; }
        }
        /// <summary>
        /// The getter looks up "prelobbymap/LevelsBackup" in the scene only when no parent has been
        /// set; the setter ignores null so an assigned parent is kept.
        /// </summary>
        private Transform _LevelsBackUp
        {
            get 
            {
                if (m_LevelsBackUp == null)
                {
                    m_LevelsBackUp = GameObject.Find("prelobbymap/LevelsBackup").transform;
                }
                return m_LevelsBackUp; 
            }
            set
            {
                if (value != null)
                {
                    m_LevelsBackUp = value;
                }
            }
        }
        public CMapData _MapData
        {
            get
            {
                if (m_MapData == null)
                {
                    m_MapData = CMapData._Instance;
                }
                return m_MapData;
            }
        }
        public SectorMap _SectorMap
        {
            get
            {
                if (m_SectorMap == null)
                {
                    // Cached on first access; later changes to MountObjectMgr's sector map are not
                    // picked up.
                    m_SectorMap = MountObjectMgr._Instance._SectorMap;
                }
                return m_SectorMap;
            }
        }
        public MapInfoMgr _MapInfoMgr
        {
            get
            {
                if (m_MapInfoMgr == null)
                {
                    m_MapInfoMgr = MapInfoMgr._Instance;
                }
                return m_MapInfoMgr;
            }
        }
        /// <summary>
        /// Must be called before OpenLevelBtn, UpdateSocialState or anything that reads the shared
        /// animation objects, since those are only created here.
        /// </summary>
        public void Init(GameObject perfabBtnAnimation, GameObject perfabSocial, RectTransform rtfBtnAnimation, LevelBtn[] LevelBtn, Transform LevelsBackUp, int iNumMinLevels, int iNumMaxLevels)
        {
            m_iNumMaxLevels = iNumMaxLevels;
            m_perfabBtnAnimation = perfabBtnAnimation;
            m_perfabSocial = perfabSocial;
            m_rtfBtnAnimation = rtfBtnAnimation;
            m_LevelBtn = LevelBtn;
            m_LevelsBackUp = LevelsBackUp;
            SetupUnlockAnimtion();
            SetupSocialAnimation();
        }
        private void SetupUnlockAnimtion()
        {
            // The first child of the instance carries the LevelBtnAnimation that OpenLevelBtn
            // drives, while the root RectTransform is what gets moved onto a button.
            GameObject AniObject = GameObject.Instantiate(m_perfabBtnAnimation) as GameObject;
			Transform tChild = AniObject.transform.GetChild(0);
			m_LevelBtnAnimation = tChild.GetComponent<LevelBtnAnimation>();
			m_rtfLevelBtnAnimation = InitAnimation( AniObject );
        }
		private void SetupSocialAnimation()
		{
            GameObject AniObject = GameObject.Instantiate(m_perfabSocial) as GameObject;
			
			m_rtfSocial = InitAnimation(AniObject);
		}
		/// <summary>
		/// Reparents the instance under the animation parent with zero local position and unit
		/// scale, deactivates it and returns its root RectTransform.
		/// </summary>
		private RectTransform InitAnimation(GameObject obj)
		{
			RectTransform br = null;
			br = obj.GetComponent<RectTransform>();
			br.SetParent(m_rtfBtnAnimation);
			br.localPosition = new Vector3(0, 0, 0);
			br.localScale = new Vector3(1f, 1f, 1f);
			obj.SetActive(false);
			return br;
		}
        private void InitAllBtns()
        {
			// Walks slots 0 to m_iNumMaxLevels - 1, so the button array must be at least that
			// long.
			for(int i=0;i < m_iNumMaxLevels;i++)
			{
				_LevelBtn[i].LogoBack();
				Transform btnTransform = m_LevelBtn[i].transform;
				btnTransform.SetParent(_LevelsBackUp);
				btnTransform.gameObject.SetActive(false);
			}
        }
		public void LogoBack(int index)
		{
			m_LevelBtn[index].LogoBack();
		}
        /// <summary>
        /// Returns null when the level has no slot in the pool or its button has no RectTransform.
        /// </summary>
        public RectTransform GetBtnRectTransform(int iLevel)
        {
			LevelBtn lvBtn = getLevelButton(iLevel);
            RectTransform rect = null;
			if( lvBtn != null )
			{
				GameObject btn = lvBtn.gameObject;
	            if (null != btn)
	            {
	                rect = btn.GetComponent<RectTransform>();
	            }
			}
            return rect;
        }
        public void Show(int iLevel)
        {
            LevelBtn lvBtn = getLevelButton(iLevel);
            if( lvBtn != null )
                lvBtn.Show();
        }
        public void HideAll()
        {
            // Walks the whole array but leaves the pool untouched, so levels keep their slots and
            // buttons stay in place, only deactivated.
            for (int i = _LevelBtn.Length, iLevelIndex = 0; iLevelIndex < i; iLevelIndex++)
            {
				_LevelBtn[iLevelIndex].LogoBack();
                _LevelBtn[iLevelIndex].gameObject.SetActive(false);
            }
        }
		
		private void GetBtnFromPool( int iLevelIndex, MapObjectsData BtnData, MapBlock block, Transform logoInfoTransform )
        {
            // Add yields a slot index, or a negative value when no slot is given; a negative value
            // is skipped and the level stays without a button.
            int iButtonIndex = m_LevelBtnPool.Add(iLevelIndex);
            if (iButtonIndex >= 0)
            {
				SetupLevelBtn( iButtonIndex, iLevelIndex, BtnData, block, logoInfoTransform );
            }
        }
		private void SetupLevelBtn( int btnIndex, int gameIndex, MapObjectsData BtnData, MapBlock block, Transform logoInfoTransform )
		{
			// The status is derived from the star count before InitAndShow, because SetData
			// applies data._eState to the button's visuals.
			BtnData.SetStatusByStars(MapInfoMgr._Instance.GetStars(gameIndex));
			_LevelBtn[btnIndex].InitAndShow( gameIndex, btnIndex, BtnData, block, logoInfoTransform );
		}

        private LevelBtn getLevelButton(int iLevel)
        {
            // The pool reports -1 for a level with no slot, which becomes a null button here.
            int iButtonIndex = -1;
            LevelBtn lvBtn = null;
            iButtonIndex = m_LevelBtnPool.GetLevelButtonIndex(iLevel);
            if (iButtonIndex != -1)
            {
                lvBtn = _LevelBtn[iButtonIndex];
            }
            return lvBtn;
        }
        private void ShowSocialState(int iLevel)
        {
            LevelBtn lvBtn = getLevelButton(iLevel);
            if (lvBtn != null)
            {
                lvBtn.ShowSocialState();
            }
        }

        public void UpdateSocialState(int iLevel, bool bHaveEnoughTickets, int mapIndex)
        {
            // If the level has a slot and mapIndex is the current map, the button may take the
            // shared social marker; otherwise that marker is hidden wherever it sits.
            LevelBtn lvBtn = getLevelButton(iLevel);
            if (lvBtn != null)
            {
                RectTransform rect = _rectSocial;
                
                if (mapIndex == SectorController._Instance._iCurrentMapIndex)
                    lvBtn.ShowSocialState();
                else
                    rect.gameObject.SetActive(false);
            }
        }
        private void ReorganizeBtn(int iLevelIndex, MapObjectsData data, MapBlock block, Transform logoTransform)
        {
            int index = -1;
            // A level without a slot gets one and a full setup; a level already held gets its slot
            // from calling Add again and only has its position refreshed, keeping its data and
            // state.
            if (!m_LevelBtnPool.ContainLevelIndex(iLevelIndex))
            {
                GetBtnFromPool(iLevelIndex, data, block, logoTransform);
                return;
            }

            index = m_LevelBtnPool.Add(iLevelIndex);
            if( index < 0 )
                return;

            _LevelBtn[index].Relocate( block, logoTransform );
        }
        public void Refresh()
        {
            // Calls ShowOneBtn with each appeared slot index; buttons parked inactive are skipped
            // there.
            m_LevelBtnPool.DoSomethingforAllApperedBtn(ShowOneBtn);
        }
        public void ResetTicketStatus(int iLevelIndex, int iStar)
        {
            // Only a one-star result clears the social marker; bonus levels and levels without a
            // slot are ignored.
            if (iStar == 1)
            {
                if (MapInfoMgr._Instance.IsBonus(iLevelIndex) == true) {
                    return;
                }
                int iButtonIndex = m_LevelBtnPool.GetLevelButtonIndex(iLevelIndex);
                if (iButtonIndex < 0) {
                    return;
                }
                LevelBtn lvBtn = _LevelBtn[iButtonIndex];
                // Passing true also clears the level's recorded social status when tickets are
                // enough.
                lvBtn.HiddeSocialAnimation(true);
                m_rtfSocial.gameObject.SetActive(false);
            }
        }
        public void UpdateStars()
        {
            // Re-reads star counts and logos for every active appeared button without re-applying
            // the level state.
            m_LevelBtnPool.DoSomethingforAllApperedBtn(ShowStarsAndLogo);
        }
        private void ShowOneBtn(int iButtonIndex)
        {
            // Skips buttons parked inactive under the backup parent, so they stay hidden.
            if (_LevelBtn[iButtonIndex].gameObject.activeSelf == false)
                return;

            _LevelBtn[iButtonIndex].Show();
        }
        private void ShowStarsAndLogo(int iButtonIndex)
        {
            if (_LevelBtn[iButtonIndex].gameObject.activeSelf == false)
                return;
            _LevelBtn[iButtonIndex].ShowStars();
            _LevelBtn[iButtonIndex].ShowLevelLogo();
        }

        /// <summary>
        /// Stores both callbacks on the shared animation even when it then returns false; returns
        /// false when the level has no button or Init was not run.
        /// </summary>
        public bool OpenLevelBtn(int iLevelIndex, UnityEngine.Events.UnityAction openObject, UnityEngine.Events.UnityAction endAnimation)
        {
            bool bRet = true;
            m_LevelBtnAnimation.m_LevelBtn_OpenState = openObject;
            m_LevelBtnAnimation.m_EndAnimation = endAnimation;

            //Dispaly Animation
            RectTransform rtfBtn = GetBtnRectTransform(iLevelIndex);
            if (rtfBtn != null)
            {
                if (m_rtfLevelBtnAnimation != null)
                {
                    // World position is copied, so the animation overlays the button although it
                    // stays under the animation parent.
                    m_rtfLevelBtnAnimation.position = rtfBtn.position;
                    int iHideLevel = iLevelIndex - 1;
                    // For a bonus level, the button of that same level hides the shared social
                    // marker and clears its social record before the animation starts.
                    if( MapInfoMgr._Instance.IsBonus(iLevelIndex) ) {
                        iHideLevel = iLevelIndex;
                        int b = m_LevelBtnPool.GetLevelButtonIndex(iHideLevel);
                        if( b >= 0 ) {
                            LevelBtn btn = _LevelBtn[b];
                            btn.HiddeSocialAnimation(true);
                            m_rtfSocial.gameObject.SetActive(false);
                        }
                    }
                    m_rtfLevelBtnAnimation.gameObject.SetActive(true);
                    m_LevelBtnAnimation.gameObject.SetActive(true);
                    bRet = true;
                }
                else
                {
                    bRet = false;
                }
            }
            else
            {
                bRet = false;
            }

            return bRet;
        }
		
		/// <summary>
		/// With iMapDataIndex -1, each level's block is shifted by startBlockIndex:
		/// data.iBlockIndex 7 with startBlockIndex 5 gives block 2, kept only if within 0 to
		/// iNumAllBlocks - 1. Otherwise only levels whose iBlockIndex equals iMapDataIndex are
		/// placed, on currentBlockIndex.
		/// </summary>
		public void ShowAllBtns( int iMapIndex, int startBlockIndex, int iMapDataIndex = -1, int currentBlockIndex = -1 )
        {
            MapBlock block;
            int iBlockIndex;
            int iBlockTemp = 0;
            Transform logoInfoTransform;
            int iLevelIndex = 0;
            int iNumOfLevels = 0;
            int iButtonOnBlock = 0;
            MapObjectsData data = null;

            iLevelIndex = MapInfoMgr._Instance.GetFirstStageIndexInOneMap(iMapIndex);
            iNumOfLevels = _MapInfoMgr.GetNumOfLevels(iMapIndex);
            for (int i = 0; i < iNumOfLevels; i++)
            {
                data = _MapInfoMgr.GetLevelData(iMapIndex, i);
                if( iMapDataIndex == -1 )
				{
					if (data != null) {
						iBlockIndex = iBlockTemp + ( data.iBlockIndex - startBlockIndex );
						if (iBlockIndex < _MapData.iNumAllBlocks && iBlockIndex >= 0) {
							// Openness is checked on the data's own block index, while the block
							// and logo come from the shifted index.
							if (_SectorMap.IsMapBlockOpen(data.iBlockIndex)) {
								block = _SectorMap.GetMapBlockByIndex (iBlockIndex);
								logoInfoTransform = _SectorMap.GetLogoTransformByIndex (iBlockIndex); 
								ReorganizeBtn (iLevelIndex, data, block, logoInfoTransform);
									
							}
						}
					}
                    // Advances for every level, skipped ones included, so the game index stays
                    // aligned with i.
                    iLevelIndex++;
				}
				else
				{
                    if (data != null && iMapDataIndex == data.iBlockIndex)
                    {
                        block = _SectorMap.GetMapBlockByIndex(currentBlockIndex);
                        Transform tLogoBackTransform = _SectorMap.GetLogoTransformByIndex(currentBlockIndex);
                        // iLevelIndex does not advance in this branch, so the game index is the
                        // map's first index plus i: first index 30 and i 2 give 32.
                        iButtonOnBlock = iLevelIndex + i;
                        GetBtnFromPool(iButtonOnBlock, data, block, tLogoBackTransform);
                    }
				}
            }
        }
        public void ReleaseAll()
        {
            // The pool is reset first, then every slot is returned to the backup parent and
            // hidden.
            m_LevelBtnPool.Init();
            InitAllBtns();
        }
        public void DoDestroy()
        {
            // Only drops the static reference; the button, animation and marker objects are left
            // as they are.
            m_Instance = null;
        }

        public void HideAllBtnsInOnBlock( Transform _child )
        {
            // GetComponents reads the given transform itself, not its children, so only LevelBtn
            // components on that object are released.
            LevelBtn[] lvBtn = _child.GetComponents<LevelBtn>();
            if( lvBtn != null )
            {
                for (int i = 0; i < lvBtn.Length; i++)
                {
                    lvBtn[i].LogoBack();
                    _child = lvBtn[i].transform;
                    _child.SetParent(_LevelsBackUp);
                    _child.gameObject.SetActive(false);
                    // Each button is reset, parked, and its slot freed by the game level it was
                    // last given.
                    m_LevelBtnPool.ReleaseByGameIndex(lvBtn[i].iGameLevel);
                }
            }
        }
    }
}
