/*
 * A clickable level button on the lobby map, derived from MapObject, whose clicks pass the level
 * to _GM.PressLevelBtn. LevelBtnMgr sets it up through InitAndShow, which records the game level,
 * applies data through SetData (activate, parent under a block, apply state) and then calls Show.
 * The level state selects which "State" child objects are active and which sprite row is used:
 * normal sprites for GENERAL levels, special ones otherwise. The logo image moves between its own
 * parent and a logo transform supplied by the block. The social marker is one RectTransform owned
 * by LevelBtnMgr that ShowSocialState moves onto whichever button shows it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DecorInfo;

namespace LobbyMap
{
    public class LevelBtn : MapObject, IPointerClickHandler
    {
        [SerializeField]
        public Image m_imgLevelLogo;
		[SerializeField]
        protected Transform m_LogoParent;
        [SerializeField]
        private GameObject m_goStarInfo;
        [SerializeField]
        private LevelLogo m_LevelLogo;
        private Sprite m_DefaultSprite;
        private bool m_bGeneralType = false;

        /// <summary>
        /// ShowStars enables exactly one image here, at the index equal to the star count.
        /// </summary>
        [SerializeField]
        protected Image[] m_imgStars = new Image[3];
        [SerializeField]
        protected GameObject[] m_State = new GameObject[5];
        [SerializeField]
        protected GameObject[] m_objComponents = new GameObject[4];
        [SerializeField]
        protected Sprite[] m_spriteNormal = new Sprite[5];
        [SerializeField]
        protected Sprite[] m_spriteSpecial = new Sprite[5];
        /// <summary>
        /// Row 0 holds the normal sprites and row 1 the special ones, joined lazily by _spriteBtn.
        /// </summary>
        protected Sprite[][] m_spriteBtn = new Sprite[2][];

        public int iGameLevel = -1;
        public int iIndexOnMap = -1;

        /// <summary>
        /// When the first star slot is empty, fills the array from the children of component slot 2
        /// in child order; more than three children would overrun the array.
        /// </summary>
        public Image[] _imgStars
        {
            get
            {
                if (m_imgStars[0] == null)
                {
                    Transform childTransform = _objComponents[2].transform;
                    int childCount = childTransform.childCount;
                    for (int i = 0; i < childCount; i++)
                    {
                        m_imgStars[i] = childTransform.GetChild(i).GetComponent<Image>();
                    }
                }
                return m_imgStars;
            }
        }
        /// <summary>
        /// When empty, takes the children of the direct child named "State" as state objects, in
        /// child order, up to five.
        /// </summary>
        public GameObject[] _State
        {
            get
            {
                if (m_State[0] == null)
                {
                    int childCount = transform.childCount;
                    Transform tChildBol = null;
                    int iStateCount = 0;
                    for (int i = 0; i < childCount; i++)
                    {
                        tChildBol = transform.GetChild(i);
                        if (tChildBol.name == "State")
                        {
                            iStateCount = tChildBol.childCount;
                            for (int j = 0; j < iStateCount; j++)
                            {
                                m_State[j] = tChildBol.GetChild(j).gameObject;
                            }
                        }
                    }
                }
                return m_State;
            }
        }
        public GameObject[] _objComponents
        {
            get
            {
                return m_objComponents;
            }
        }
        private Image _LevelLogo
        {
            get { return m_imgLevelLogo; }
        }
        private Sprite _DefaultSprite
        {
            get
            {
                if (m_DefaultSprite == null)
                {
                    m_DefaultSprite = GM._Instance._SectorMapController._MountObjectMgr._DefaultSprite;
                }
                return m_DefaultSprite;
            }
        }
        public Sprite[][] _spriteBtn
        {
            get
            {
                if (m_spriteBtn[0] == null || m_spriteBtn[1] == null)
                {
                    m_spriteBtn[0] = m_spriteNormal;
                    m_spriteBtn[1] = m_spriteSpecial;
                }
                return m_spriteBtn;
            }
        }

		/// <summary>
		/// Returns the logo image to its own parent at a fixed anchored position and hides the
		/// shared social marker if this level's tickets are enough.
		/// </summary>
		public void LogoBack()
		{
			m_imgLevelLogo.transform.SetParent(m_LogoParent);
			m_imgLevelLogo.rectTransform.anchoredPosition = new Vector2(0.5f,19);

			HiddeSocialAnimation();
		}
        /// <summary>
        /// Activates the button before placing it and applying the data's state.
        /// </summary>
        public void SetData(MapObjectsData data, MapBlock block, Transform logoInfoTransform)
        {
            _ObjectData = data;
            gameObject.SetActive(true);
            
            Relocate(block,logoInfoTransform);
            SetLevelState(data._eState);
		}
        /// <summary>
        /// Parents the button under the block; for GENERAL levels that are OPEN or SELECTED the
        /// logo image also moves to the given logo transform.
        /// </summary>
        public void Relocate(MapBlock block,Transform logoInfoTransform)
        {
            float angle = block.GetAngle();
            Transform parentTransform = block.transform;
            transform.SetParent(parentTransform);
			
			Transform tSetLogoInfoPar = null;
            if (_ObjectData.m_LevelType == ELevelType.GENERAL)
            {
                if (_ObjectData._eState == ELevelState.OPEN || _ObjectData._eState == ELevelState.SELECTED)
                {
					//Show Level Num or logo
					tSetLogoInfoPar = logoInfoTransform;
                }
            }
            // With relative rotation the local rotation is reset to zero; otherwise the data's
            // rotation is applied directly.
            if (_ObjectData.bRelativeRotation)
            {
                Vector3 vTmpRotation = _ObjectData.vRotation;
                vTmpRotation.z -= angle;
                transform.localEulerAngles = Vector3.zero;
            }
            else
            {
                transform.localEulerAngles = _ObjectData.vRotation;
            }
            transform.localScale = new Vector3(1f,1f,1f);
            Vector3 pos = _ObjectData.vRelativePos;
            // The z of the data position is replaced, so every button sits at local z -0.1 on its
            // block.
            pos.z = -0.1f;
            transform.localPosition = pos;

			// This is can't be placed in " if (_ObjectData.m_LevelType == ELevelType.GENERAL)"
			// Because Relocate function is not be called when level button is first setup.
			if( tSetLogoInfoPar != null )
			{
				m_imgLevelLogo.transform.SetParent( tSetLogoInfoPar );
			}
        }
        // Use this for initialization
        void Awake()
        {
            // Without data the button starts in LOCK; with data it shows the data's state.
            if (_ObjectData == null)
            {
                SetLevelState(ELevelState.LOCK);
            }
            else
            {
                SetLevelState(_ObjectData._eState);
            }
            iType = EMapObjectType.LEVEL_BTN;
        }
        public void SetState()
        {
            if (_ObjectData == null)
            {
                SetLevelState(ELevelState.LOCK);
                return;
            }
            SetLevelState(_ObjectData._eState);
        }
        /// <summary>
        /// Only switches between OPEN and SELECTED, and only when the current state is already one
        /// of them: requesting OPEN while LOCK changes nothing.
        /// </summary>
        public void SetState(ELevelState state)
        {
            if (_ObjectData == null)
            {
                SetLevelState(ELevelState.LOCK);
                return;
            }
            if (state == ELevelState.SELECTED || state == ELevelState.OPEN)
            {
                if (_ObjectData._eState == ELevelState.SELECTED || _ObjectData._eState == ELevelState.OPEN)
                {
                    SetLevelState(state);
                }
            }   
        }

        /// <summary>
        /// Writes the state into the data when present, then updates the visuals, so later reads of
        /// _eState see it.
        /// </summary>
        public void SetLevelState( ELevelState state )
        {
            if (_ObjectData != null)
            {
                _ObjectData._eState = state;
            }
            ChangeLevelStatusImage(state);
        }

        /// <summary>
        /// For non-OPEN states the enum value picks one state object, shifted down by one above 1:
        /// value 2 shows object 1, value 3 shows object 2, values 0 and 1 are unchanged. OPEN hides
        /// them all.
        /// </summary>
        private void ChangeLevelStatusImage(ELevelState state)
        {
            int iLevelState = (int)state;
            if (state != ELevelState.OPEN)
            {
                if (iLevelState > 1)
                {
                    iLevelState -= 1;
                }
                for (int i = 0; i < m_State.Length; i++)
                {
                    if (i == iLevelState)
                    {
                        _State[i].SetActive(true);
                    }
                    else
                    {
                        _State[i].SetActive(false);
                    }
                }
            }
            else
            {
                for (int i = 0; i < m_State.Length; i++)
                {
                    _State[i].SetActive(false);
                }
            }
            // Stored for ShowStars, which reads it to choose between counting stars and marking
            // FINISH.
            m_bGeneralType = _ObjectData != null && _ObjectData.m_LevelType == ELevelType.GENERAL;
			if(state == ELevelState.OPEN || state == ELevelState.SELECTED)
			{
				OpenedStageBtn(m_bGeneralType);
				ChangeBtnPicture( m_bGeneralType );
			}
			else
			{
				ShowLevelBtn_InLockedStatus( state, m_bGeneralType );
			}
        }
        /// <summary>
        /// Hides every component not named "State", returning the logo first for slot 0, and shows
        /// the "State" one. Value 0 puts sprite 0 of the row on state object 0; FINISH on a
        /// non-general level puts sprite 4 on state object 1 and hides component 0.
        /// </summary>
        private void ShowLevelBtn_InLockedStatus(ELevelState state, bool bGeneralBtn)
        {
            for (int i = 0; i < _objComponents.Length; i++)
            {
                if (_objComponents[i] != null)
                {
                    if (_objComponents[i].name != "State")
                    {
						if( i == 0 )
							LogoBack();
						
						_objComponents[i].SetActive(false);
                    }
                    else
                    {
                        _objComponents[i].SetActive(true);
                        int iGeneralIndex = 0;
                        if (bGeneralBtn)
                        {
                            iGeneralIndex = 0;
                        }
                        else
                        {
                            iGeneralIndex = 1;
                        }
                        Image imgBtn = null;
                        if ((int)state == 0)
                        {
                            imgBtn = _State[0].GetComponent<Image>();
                            imgBtn.sprite = _spriteBtn[iGeneralIndex][0];
                            imgBtn.preserveAspect = true;
                            imgBtn.SetNativeSize();
                        }
                        else if(state == ELevelState.FINISH)
                        {
                            if (iGeneralIndex == 1)
                            {
                                for (int j = 0; j < 1; j++)
                                {
                                    imgBtn = _State[1 + j].GetComponent<Image>();
                                    imgBtn.sprite = _spriteBtn[iGeneralIndex][4];
                                    imgBtn.preserveAspect = true;
                                    imgBtn.SetNativeSize();
                                }
								_objComponents[0].SetActive(false); //Hide Bomb Icon
                            }
                        }
                    }
                }
            }
		}
        /// <summary>
        /// Activates every non-null component except index 4 and hides the star info object.
        /// </summary>
        private void OpenedStageBtn(bool bGeneralBtn)
        {
            for (int i = 0; i < _objComponents.Length; i++)
            {
                if (_objComponents[i] != null)
                {
                    if (i != 4)
                    {
                        _objComponents[i].SetActive(true);
                    }
                }
            }
            m_goStarInfo.SetActive(false);
        }
        /// <summary>
        /// Does nothing without data. Component 0 gets sprite 3 of the row, state objects 0 and 1
        /// get sprites 0 and 1, and the first star image gets sprite 2.
        /// </summary>
        public void ChangeBtnPicture(bool bGeneralBtn)
        {
            int iSpriteIndex = 0;
            if (_ObjectData != null)
            {
                if (bGeneralBtn)
                {
                    iSpriteIndex = 0;
                }
                else
                {
                    iSpriteIndex = 1;
                }
                Image imgBtn = _objComponents[0].GetComponent<Image>();
                imgBtn.sprite = _spriteBtn[iSpriteIndex][3];
                imgBtn.preserveAspect = true;
                imgBtn.SetNativeSize();
                for (int j = 0; j < 2; j++)
                {
                    imgBtn = _State[j].GetComponent<Image>();
                    imgBtn.sprite = _spriteBtn[iSpriteIndex][j];
                    imgBtn.preserveAspect = true;
                    imgBtn.SetNativeSize();
                }
                _imgStars[0].sprite = _spriteBtn[iSpriteIndex][2];
                _imgStars[0].preserveAspect = true;
                _imgStars[0].SetNativeSize();
            }
        }
        public void ShowLevelLogo()
        {
			Sprite sp = null;
			int iGameUnitIndex = _ObjectData.iGameUnitIndex;
			// A finished bonus level re-applies FINISH instead of loading a logo, which hides the
			// logo through the locked path.
			if ( _ObjectData.IsBonus() && _ObjectData._eState == ELevelState.FINISH ) 
			{
				SetLevelState( ELevelState.FINISH );
			}
			else
			{
				// Loads the logo by game unit index and falls back to the map's default sprite
				// when none is found.
				sp = GM._Instance.GetGameLogoSpriteByRoomIndex(iGameUnitIndex);
				if( sp == null )
				{
					sp = _DefaultSprite;
				}
				_LevelLogo.sprite = sp;
			}
			m_LevelLogo.SetStatus(_ObjectData._iLevelIndex,_ObjectData._LevelType,_ObjectData._eState);
        }
        public void Show()
        {
            // Any exception ends Show silently, so the remaining steps are skipped for that call.
            try
            {
                SetState();
                ShowStars();
                ShowLevelLogo(); //do not remove
                ShowSocialState();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Only ever shows the marker: when this level's tickets are enough it is reparented to
        /// this button at (45, -15) with reset rotation and scale, leaving any previous holder
        /// without it.
        /// </summary>
        public void ShowSocialState()
        {
            if (MapInfoMgr._Instance.GetTicketEnough(_ObjectData._iLevelIndex) == true)
            {
                RectTransform rect = LevelBtnMgr._Instance._rectSocial;
                rect.gameObject.SetActive(true);
                rect.transform.parent = gameObject.transform;
                rect.transform.localEulerAngles = new Vector3(0, 0, 0);
                rect.transform.localScale = new Vector3(1, 1, 1);
                rect.anchoredPosition = new Vector2(45, -15f);
            }
        }

		/// <summary>
		/// Does nothing without data or when tickets are not enough; with the flag set it also
		/// clears the level's recorded social status.
		/// </summary>
		public void HiddeSocialAnimation(bool bClearRecordData = false)
		{
            if (_ObjectData == null)
            {
                return;
            }
            int iLevelIndex = _ObjectData._iLevelIndex;
            if (MapInfoMgr._Instance.GetTicketEnough(iLevelIndex) == true)
            {
                RectTransform rect = LevelBtnMgr._Instance._rectSocial;

                rect.gameObject.SetActive(false);

				if( bClearRecordData )
				{
					MapInfoMgr._Instance.UpdateSocialStatus (iLevelIndex, false);
				}
            }
		}

        public void ShowStars()
        {
            if (_ObjectData == null)
                return;
            // Stars are only drawn for OPEN, SELECTED and FINISH levels.
            if (_ObjectData._eState != ELevelState.OPEN &&
                _ObjectData._eState != ELevelState.SELECTED &&
                _ObjectData._eState != ELevelState.FINISH)
                return;
			
            int iStars = 0;
            int iStartStarImages = _imgStars.Length;
            // A non-general level with any stars is marked FINISH and shows star image 0; a
            // general level with 2 stars shows image 2 only, and a count past the array hides
            // every image.
            if (m_bGeneralType == false)
            {
                int iStar = MapInfoMgr._Instance.GetStars(iGameLevel);
                if (iStar > 0)
                {
                    _ObjectData._eState = ELevelState.FINISH;
                }
                iStars = 0;
            }
            else
            {
                iStars = MapInfoMgr._Instance.GetStars(iGameLevel);
            }
            for (int i = 0; i < iStartStarImages; i++)
            {
                if (i == iStars)
                {
                    _imgStars[i].enabled = true;
                }
                else
                {
                    _imgStars[i].enabled = false;
                }
            }
        }
        public void SetLevelType(ELevelType type)
        {
            if (_ObjectData == null)
            {
                return;
            }
            _ObjectData._LevelType = type;
        }
        /// <summary>
        /// iIndexOnMap is set after Show, so during Show it still holds the previous slot.
        /// </summary>
        public void InitAndShow(int iLevelIndex, int iBtnIndex, MapObjectsData data, MapBlock block, Transform logoInfoTransform)
        {
            iGameLevel = iLevelIndex;
            SetData(data,block,logoInfoTransform);

            Show();
            enabled = true;

            iIndexOnMap = iBtnIndex;
        }
        #region Implement IPointerClickHandler Interface
        public void OnPointerClick(PointerEventData eventData)
        {
            ClickLevelBtn();
        }
        #endregion


        /// <summary>
        /// Passes the game level recorded by InitAndShow, which is -1 until the button is set up.
        /// </summary>
        public void ClickLevelBtn()
        {
            _GM.PressLevelBtn(iGameLevel);
        }
    }
}
