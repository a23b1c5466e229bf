/*
 * Turns a lobby map made of a ring of blocks one page at a time: a drag moves it, then an
 * automatic scroll finishes the turn. The input methods (BeginPressMouseKey, OnDraggingMap,
 * MouseButtonUp) only set flags and a per-frame angle step. Update then passes that step to
 * ComputeTheNextMapData, which rotates the SectorMap and moves blocks from one end of the ring to
 * the other. AutoRollingMap then carries the turn on to the neighbouring page or rolls it back.
 * When a turn lands on a page, the page index changes and the map, mounted objects, building
 * logos, sky, stars and music are rebuilt through SectorMap, MountObjectMgr, IBuildingManager and
 * MapInfoMgr. InitPage sets the starting page and loads its map in a coroutine. No rotation runs
 * while the SectorMap reports it is loading.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace LobbyMap
{
    /// <summary>
    /// Expects SectorMap, MountObjectMgr and CMapData on its own GameObject, which its lazy
    /// properties fetch with GetComponent. Other collaborators are found by scene object name or
    /// through their static instances.
    /// </summary>
    public class SectorController : MonoBehaviour
    {
        [SerializeField]
        private UserControllSensor m_UserControllSensor;
        [SerializeField]
        public IBuildingManager m_BuildingsManager;
        [SerializeField]
        private Vector2 m_v2NnumBlockOfMapTexture = new Vector2(2, 4);
        [SerializeField]
        private Vector2 BlockUVSize;
        [SerializeField]
        private int m_iMaxNumBlockPerRow;
        [SerializeField]
        private int m_iNumAllBlockData;
        /// <summary>
        /// Angle covered by one block, copied from CMapData.fEularAngle in InitData. Half of it is
        /// the distance CenterRot must pass before a block is moved to the other end of the ring.
        /// </summary>
        [SerializeField]
        private float m_fABlockTotalEularAnagle;
        [SerializeField]
        private float m_fABlockHalfEularAnagle;
        /// <summary>
        /// When a drag is released, m_RotatedAnagle must go beyond plus or minus this value for the
        /// turn to continue to the neighbouring page. Otherwise BuildingsMove and AutoScrolling
        /// roll the turn back.
        /// </summary>
        private float m_fScrollLimitedAngle = 3;
        /// <summary>
        /// Auto-scroll rate per second. It is multiplied by Time.deltaTime, and the _deltaSpeed
        /// setter then caps the result at 2 per frame.
        /// </summary>
        private float m_fAutoScrollSpeed = 50;
        /// <summary>
        /// Drag speed is clamped to plus or minus this value in DlagProcess, before the frame time
        /// is applied.
        /// </summary>
        private float m_fMaxScrollSpeed = 50;
        /// <summary>
        /// Horizontal dead zone in pixels. In DlagProcess, offsets within plus or minus 70 give
        /// zero speed, and PressProecess needs a move longer than this to start a drag.
        /// </summary>
        private int MovThreshold = 70;
        /// <summary>
        /// Small angle at which m_RotatedAnagle is held when the user drags past the first or last
        /// opened page, so the map can't be pulled beyond that edge.
        /// </summary>
        private float limitedAngle = 0.01f;
        /// <summary>
        /// Vertical band in which presses count. InitData rescales both bounds from a 1280x720
        /// reference.
        /// </summary>
        private float UpperBound = 680;
        private Vector2 LeftLowerBound = new Vector2(0, 100);
        /// <summary>
        /// During a drag, once m_RotatedAnagle passes plus or minus this value, the drag ends and
        /// auto scrolling takes over.
        /// </summary>
        private int iDragLimitAngle = 10;
        private bool bCanBePressed = true;

        private GM m_oGM;

        [SerializeField]
        private List<MapLevelsData> m_Level;
        [SerializeField]
        private CMapData m_MapData;
        [SerializeField]
        private MapInfoMgr m_MapInfoMgr;

        [SerializeField]
        private Transform m_SceneObjects;
        [SerializeField]
        public SceneObjects[] m_listLevelObjects;

        private float m_fRecordRotatedAnagle;

        /// <summary>
        /// CenterRot is the rotation inside the current block, kept within half a block either way.
        /// m_RotatedAnagle is the angle of the current page turn, driven by drag or auto scroll.
        /// m_fCurrentRotatedAngle is the rotation applied to the SectorMap since the last reset,
        /// clamped to plus or minus m_fNextStageAngle. m_fOldTime is the time of the previous drag
        /// sample.
        /// </summary>
        private float CenterRot = 0,

               m_RotatedAnagle, m_fCurrentRotatedAngle, m_fOldTime;

        /// <summary>
        /// m_iRightSideIndex is the ring index of the block at one end of the ring, wrapped into
        /// 0..iNumAllBlocks-1. m_iNumOfCurrentMoving counts blocks moved during the current turn:
        /// +1 per clockwise move, -1 per counter-clockwise move.
        /// </summary>
        private int m_iRightSideIndex, m_iNumOfCurrentMoving;
        private float speed, deltaSpeed;

        private int m_iCurrentMapIndex;

        /// <summary>
        /// Invoked with the new page index when an auto scroll lands on a page. When it is set,
        /// GetFrontStarsFromServer also re-enables presses.
        /// </summary>
        public CallBack_FinishAutoScrollMap m_delegateFinishMapAutoScrolling;

        /// <summary>
        /// Rotation that makes one full page: blocks per page times the block angle.
        /// </summary>
        private float m_fNextStageAngle;

        private Vector3 m_vecStartMousePosition = new Vector3(0, 0, 0);
        public enum ERoateDirection { Clockwise = 0, CountClockwise = 1, STOP = 2 };

        private static SectorController m_Instance;

        /// <summary>
        /// Returns the instance assigned in Start. Before that, it searches for the GameObject
        /// named ScrolledMap. It stays null when neither exists, and OnDestroy clears it.
        /// </summary>
        public static SectorController _Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    GameObject obj = GameObject.Find("ScrolledMap");

                    if (obj != null)
                    {
                        m_Instance = obj.GetComponent<SectorController>();
                    }
                }

                return m_Instance;
            }
        }

        public SceneObjects[] _arrLevelObjects 
        {
            get
            {
                return m_listLevelObjects;
            }
            set 
            {
                m_listLevelObjects = value;
            }
        }

        /// <summary>
        /// Searches for Canvas/SceneObjects on first use when nothing was assigned in the
        /// inspector.
        /// </summary>
        public Transform _SceneObjects
        {
            get
            {
                if(m_SceneObjects == null)
                {
                    GameObject obj = GameObject.Find("Canvas/SceneObjects");

                    if (obj != null)
                    {
                        m_SceneObjects = obj.transform;
                    }
                }

                return m_SceneObjects;
            }

            set
            {
                m_SceneObjects = value;
            }
        }

        /// <summary>
        /// Update skips all rotation and auto scrolling while this is true.
        /// </summary>
        private bool _bUILoading
        {
            get { return _SectorMap._MapLoading; }
        }

        private MapInfoMgr _MapInfoMgr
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

        SectorMap m_SectorMap;

        public SectorMap _SectorMap
        {
            get
            {
                if (m_SectorMap == null)
                {
                    m_SectorMap = GetComponent<SectorMap>();
                }

                return m_SectorMap;
            }
        }

        /// <summary>
        /// Each write is clamped to plus or minus 2 per frame, and writes are discarded while
        /// m_bAdjust is true. Example: 50 * 0.05 s = 2.5 is stored as 2, and -3.1 as -2.
        /// </summary>
        private float _deltaSpeed
        {
            get
            {
                return deltaSpeed;
            }

            set
            {
                if (!m_bAdjust)
                {
                    if (Mathf.Abs(value) > 2.0f)
                    {
                        if (value > 0)
                            deltaSpeed = 2.0f;
                        else
                            deltaSpeed = -2.0f;
                    } 
                    else
                        deltaSpeed = value;
                }
            }
        }

        public Vector2 v2NnumBlockOfMapTexture
        {
            get
            {
                return m_v2NnumBlockOfMapTexture;
            }

            set
            {
                m_v2NnumBlockOfMapTexture = value;
            }
        }

        MountObjectMgr m_MountObjectMgr;

        public MountObjectMgr _MountObjectMgr
        {
            get
            {
                if (m_MountObjectMgr == null)
                {
                    m_MountObjectMgr = GetComponent<MountObjectMgr>();
                }

                return m_MountObjectMgr;
            }

            set
            {
                m_MountObjectMgr = value;
            }
        }

        public GM oGM
        {
            get
            {
                if (m_oGM == null)
                {
                    m_oGM = GM._Instance;
                }

                return m_oGM;
            }
        }

        public int _iCurrentMapIndex
        {
            get
            {
                return m_iCurrentMapIndex;
            }
            set
            {
                m_iCurrentMapIndex = value;
            }
        }

		/// <summary>
		/// Searches for the GameObject named Building on first use. Stays null if that object or
		/// the component isn't found.
		/// </summary>
		IBuildingManager _BuildingsManager
        {
            get
            {
				if (m_BuildingsManager == null) {
					GameObject obj = GameObject.Find("Building");

					if (obj != null) {
						m_BuildingsManager = obj.GetComponent<IBuildingManager>();
					}
				}

                return m_BuildingsManager;
            }
        }

		public IBuildingManager _ToolBuildingsManager { get { return _BuildingsManager; } }

        public CMapData _MapData
        {
            get
            {
                if (m_MapData == null)
                {
                    m_MapData = this.gameObject.GetComponent<CMapData>();
                }

                return m_MapData;
            }

            set 
            {
                m_MapData  = value;
            }
        }

        private static float fLEFT_SIDE_ANGLE = 0;

        public bool _bCanPressBtn
        {
            get { return bCanBePressed; }
        }

        /// <summary>
        /// Write-only. It only sets the press flag: true disables presses, false enables them.
        /// </summary>
        public bool _bRolling
        {
            set { bCanBePressed = !value; }
        }

        public bool _isAutoRolling
        {
            get
            {
                return bAutoRolling;
            }

            set 
            {
                bAutoRolling = value;
            }
        }

        bool m_bPause = false;

        /// <summary>
        /// True while a drag is steering the map. MouseButtonUp uses it to tell a drag from a tap.
        /// </summary>
        private bool bDrag = false;

        int iDragRange = 0;

        bool bAutoRolling = false;

        Vector2 PressPos;

        bool bPress = false;

        /// <summary>
        /// Ring index written by MoveToNextBlock: the block beside which the moved block is placed.
        /// </summary>
        int iLeftSideIndex = 0;

        public void SetMapInfoMgr(MapInfoMgr mgr)
        {
            m_MapInfoMgr = mgr;
        }

        /// <summary>
        /// Copies layout values into CMapData, then reruns InitData so the derived angles, stage
        /// angle and ring index match the new layout.
        /// </summary>
        public void SetSectorParameters(float radius, float eularAngle, float overlapEularAngle, float height, float interval, int numAllBlock, int numBlock, float offset, 
            int numAllMapsPerTexture, int numAllTextures, Vector2 numBlockofTexture)
        {
            _MapData.fRadius = radius;
            _MapData.fEularAngle = eularAngle;
            _MapData.fOverlapEularAngle = overlapEularAngle;
            _MapData.fHeight = height;
            _MapData.iNumBlocksPerMap = numBlock;
            _MapData.iNumAllBlocks = numAllBlock;
            _MapData.iNumMapTextures = numAllTextures;
            _MapData.iNumAllMapsPerTexture = numAllMapsPerTexture;
            m_v2NnumBlockOfMapTexture = numBlockofTexture;
            InitData();
        }

        // Use this for initialization
        private void Start()
        {
            // Restart also calls Start, so the singleton is reassigned and the derived data
            // rebuilt there too.
            m_Instance = this;
            InitData();            
        }

        private void InitData()
        {
            CenterRot = 0;
            m_fCurrentRotatedAngle = 0;
            // The ring starts with its right end at the last block.
            m_iRightSideIndex = _MapData.iNumAllBlocks - 1;
            m_iNumOfCurrentMoving = 0;

            m_fABlockTotalEularAnagle = _MapData.fEularAngle;
            m_fABlockHalfEularAnagle = 0.5f * m_fABlockTotalEularAnagle;
            // Example: 3 blocks per page at 20 degrees each gives a stage angle of 60.
            m_fNextStageAngle = _MapData.iNumBlocksPerMap * m_fABlockTotalEularAnagle;

            float fScreenWidth = (float)Screen.width;
            float fScreenHeight = (float)Screen.height;
            iDragRange = (int)(fScreenWidth/2);
            // Scale factors against a 1280x720 reference. On a 1920x1080 screen both are 1.5,
            // which gives UpperBound 960, LeftLowerBound (300, 150) and an iDragRange of 960.
            float fMapHeightSize = fScreenHeight / 720;
            float fMapWidthSize = fScreenWidth / 1280;
            UpperBound = fMapHeightSize * 640;
            LeftLowerBound = new Vector2(fMapWidthSize*200, fMapHeightSize * 100);
            m_fScrollLimitedAngle = 3;
        }

        private ERoateDirection m_eCurrentRoateDirection = ERoateDirection.STOP;

        /// <summary>
        /// Steps the page index directly, without animation. CountClockwise steps forward; any
        /// other value, including STOP, steps back.
        /// </summary>
        public void MoveNextMap(ERoateDirection dir)
        {
            if (dir == ERoateDirection.CountClockwise)
            {
                _iCurrentMapIndex++;
                // Forward is capped at m_iNumOfOpenedMapPages, so that index itself is a valid
                // page.
                _iCurrentMapIndex = _iCurrentMapIndex <= _MapData.m_iNumOfOpenedMapPages ? _iCurrentMapIndex : _MapData.m_iNumOfOpenedMapPages;
            }
            else
            {
                _iCurrentMapIndex--;
                _iCurrentMapIndex = _iCurrentMapIndex < 0 ? 0 : _iCurrentMapIndex;
            }

            // Integer division picks the texture holding the page. Example: 4 maps per texture and
            // page 5 give texture 1.
            MapInfoMgr._Instance._iCurrentMapTextureIndex = (int)(_iCurrentMapIndex / _MapData.iNumAllMapsPerTexture);
            _BuildingsManager.InitBuildingLogoPosition(this._iCurrentMapIndex);
            
            SectorMapCreator._Instance.MoveNext(this._iCurrentMapIndex);
        }

        // Update is called once per frame
        void Update()
        {
            // While paused, no input state, timer or rotation advances.
            if (m_bPause)
                return;

            Vector3 pos = Input.mousePosition;

            // m_bLock, set when a drag starts, is released on the first frame after an auto scroll
            // ends, and the 20-second check timer restarts.
            if (m_bLock && !bAutoRolling && m_bOldAutoRolling)
            {
                m_bLock = false;
                m_fCheckTime = 0f;
            }
            else if(!m_bLock && !bPress)
            {
                // Only while unlocked and not pressed: every 20 seconds the map is rebuilt if
                // SectorMap reports its angle is off.
                RefreshMapPer20s();
            }
            // Kept for edge detection, so the unlock above fires only on the frame auto rolling
            // turns off.
            m_bOldAutoRolling = bAutoRolling;

            if (_bUILoading == false)
            {
                // Order matters. ComputeTheNextMapData applies the step left by input or by the
                // previous auto-scroll frame. AutoRollingMap then sets the step that the next
                // frame applies.
                ComputeTheNextMapData();
                
                AutoRollingMap();
            }
        }

        private void RefreshMapPer20s()
        {
            m_fCheckTime += Time.deltaTime;
            if (m_fCheckTime > 20)
            {
                m_fCheckTime = 0;
                CheckMapEularAngle();
            }
        }

        private void CheckMapEularAngle()
        {
            if (_SectorMap.IsSuitableEularAngle() == false)
            {
                RefreshMap();
            }
        }

        /// <summary>
        /// Rebuilds the current page in place: clears the turn state and the ring end, then lays
        /// out blocks and mounted objects again. ReArrangeMap receives -1 here, where ArrangeMap
        /// passes an end block index.
        /// </summary>
        public void RefreshMap()
        {
            m_RotatedAnagle = 0;
            m_iNumOfCurrentMoving = 0;
            m_fCurrentRotatedAngle = 0;
            _deltaSpeed = 0;
            m_iRightSideIndex = _MapData.iNumAllBlocks - 1;

            _SectorMap.ReArrangeMap(_iCurrentMapIndex, -1);
            _MountObjectMgr.ArrangeObjectsInMap(_iCurrentMapIndex);
        }

        /// <summary>
        /// Ignored while an auto scroll runs. Otherwise starts a drag at once with no distance
        /// threshold, locks the map and reports the rolling status to MapMgr.
        /// </summary>
        public void BeginPressMouseKey(Vector3 mousePos)
        {
            if (!bAutoRolling)
            {
                m_RotatedAnagle = 0;
                // MouseButtonUp compares the release x with this screen position to pick the turn
                // direction.
                m_vecStartMousePosition = Input.mousePosition;
                PressPos = mousePos;
                bDrag = true;
                bPress = false;
                bCanBePressed = false;
                MapMgr.Notice(eMapRollingStatus.ROLLING);
                bRolling = true;
                m_bLock = true;
            }
        }

        /// <summary>
        /// DlagProcess treats the value as a displacement: its length is compared with iDragRange
        /// and its x sets the speed.
        /// </summary>
        public void OnDraggingMap(Vector2 mousePos)
        {
            DlagProcess(mousePos);
        }

        /// <summary>
        /// Keeps an auto scroll going until m_fCurrentRotatedAngle is exactly zero again. That
        /// happens once AutoScrollNext finishes a turn or RefreshMap resets the rotation.
        /// </summary>
        public void AutoRollingMap()
        {
            if (bAutoRolling)
            {
                if (m_fCurrentRotatedAngle != 0)
                    AutoScrolling(m_fCurrentRotatedAngle);
                else
                    bAutoRolling = false;
            }
        }

        /// <summary>
        /// Lets the buildings react to the released angle first, then hands the map to auto
        /// scrolling. A tap with no drag only re-enables presses.
        /// </summary>
        public void MouseButtonUp()
        {
            BuildingsMove(m_RotatedAnagle);

            if (!bDrag){
                bCanBePressed = true;
            }
            else
            {
                if (Input.mousePosition.x - m_vecStartMousePosition.x < 0.0f) // mouse position is moving to left, to scroll map clockwise
                    m_eCurrentRoateDirection = ERoateDirection.Clockwise;
                else
                    m_eCurrentRoateDirection = ERoateDirection.CountClockwise;
                // Counting of moved blocks starts fresh for the auto scroll that follows.
                m_iNumOfCurrentMoving = 0;
            }
                
            bDrag = false;
            bPress = false;
            // Set even for a tap. If no rotation is pending, AutoRollingMap clears it on the next
            // frame.
            bAutoRolling = true;

            if (m_UserControllSensor != null)
            {
                m_UserControllSensor.NoticeToEndDrag();
            }
        }

        bool m_bOldAutoRolling = false;

        private float m_fCheckTime = 0;

        bool m_bLock = false;

        private bool m_bAdjust = false;

        private bool bRolling = false;

        /// <summary>
        /// Reports the lock flag, which stays set from the start of a drag until the frame after
        /// its auto scroll ends.
        /// </summary>
        public bool IsRolling()
        {
            return m_bLock;
        }

        /// <summary>
        /// Re-enables presses lazily. If they are disabled, a frame with a left mouse release while
        /// the map is unlocked turns them back on.
        /// </summary>
        public bool CanPressBtn()
        {
            if(!bCanBePressed)
            {
                if (Input.GetMouseButtonUp(0) && (m_bLock == false))
                {
                    bCanBePressed = true;
                }
            }

            return bCanBePressed;
        }

        /// <summary>
        /// Ignores presses outside the vertical band. Switches to drag state once the pointer is
        /// more than MovThreshold pixels from PressPos.
        /// </summary>
        private void PressProecess(Vector2 mousePos)
        {
            // Check in the effect zone
            if (mousePos.y > UpperBound || mousePos.y < LeftLowerBound.y)
                return;

            // Check if drag over the threshold
            Vector2 vecDis = mousePos - PressPos;
            float fDis = vecDis.magnitude;
            if (fDis > MovThreshold)
            {
                bDrag = true;
                bPress = false;
                bCanBePressed = false;
                MapMgr.Notice(eMapRollingStatus.ROLLING);
                bRolling = true;
                m_bLock = true;
            }
        }

        /// <summary>
        /// Converts a drag offset into this frame's rotation step. It stops the step at the first
        /// and last opened pages, and hands over to auto scrolling once the turn angle grows large
        /// enough.
        /// </summary>
        private void DlagProcess(Vector2 mousePos)
        {
            // Check in the effect zone
            Vector2 vecDis = mousePos;

            // A drag longer than half the screen width ends as if the button were released.
            if (vecDis.magnitude > iDragRange)
            {
                bDrag = false;
                bPress = false;
                bAutoRolling = true;
                MouseButtonUp();
                return;
            }

            // Limited the speed
            if (vecDis.x <= MovThreshold && vecDis.x >= -MovThreshold)
                speed = 0;
            else
            {
                // Dragging right gives a negative speed. Example: x = 140 with 0.5 s since the
                // last sample gives -280, which is clamped to -50; on a 0.02 s frame that makes a
                // step of -1.
                speed = -vecDis.x / (Time.time - m_fOldTime);
            }

            speed = speed < -m_fMaxScrollSpeed ? -m_fMaxScrollSpeed : speed;
            speed = speed > m_fMaxScrollSpeed ? m_fMaxScrollSpeed : speed;

            m_fOldTime = Time.time;

            // Stored through the setter, so the step is also capped at plus or minus 2.
            _deltaSpeed = speed * Time.deltaTime;
                        
            // Check if need Auto scrolled
            bool bReachLimit = false;
            // On the first page, a negative step would pull past the start, so it is limited
            // instead of added.
            if (0 >= _iCurrentMapIndex )
            {
                if (_deltaSpeed < 0) // reach the first page
                {
                    m_eCurrentRoateDirection = ERoateDirection.CountClockwise;
                    CheckScrolledLimited(m_eCurrentRoateDirection);
                    bReachLimit = true;
                }
            }

            // On the last opened page, a positive step would pull past the end. The bReachLimit
            // check keeps a one-page map from being limited twice.
            if (!bReachLimit && _MapData.m_iNumOfOpenedMapPages == _iCurrentMapIndex)
            {
                if (_deltaSpeed > 0) // reach the final page
                {
                    m_eCurrentRoateDirection = ERoateDirection.Clockwise;
                    CheckScrolledLimited(m_eCurrentRoateDirection);
                    bReachLimit = true;
                }
            }

            if (!bReachLimit)
                m_RotatedAnagle += _deltaSpeed;

            // Reports turn progress as a fraction of a page. Example: 15 of a 60-degree page gives
            // 0.25.
            _BuildingsManager.SetCurrentPos(m_RotatedAnagle / m_fNextStageAngle, _iCurrentMapIndex);
            
            // Check if need auto scrolled
            if (m_RotatedAnagle > iDragLimitAngle || m_RotatedAnagle < -iDragLimitAngle)
            {
                // The buildings react to the angle before auto scrolling starts, as MouseButtonUp
                // does on release.
                BuildingsMove(m_RotatedAnagle);
                bDrag = false;
                bPress = false;
                bAutoRolling = true;
            }
        }

        /// <summary>
        /// Holds the map at the edge of the first or last page. It pins m_RotatedAnagle to plus or
        /// minus limitedAngle and shortens this frame's step so the map rotates only up to that
        /// point. Example on the last page (Clockwise): angle 0, step 1.5, projected 1.5 &gt; 0.01,
        /// so the step becomes 0.01 and the angle 0.01. On the next frame the same step works out
        /// to zero.
        /// </summary>
        private void CheckScrolledLimited(ERoateDirection dir)
        {
            float dlen =  m_RotatedAnagle + _deltaSpeed;
            float dlimited = 0;
            int mul = 1;
            // mul flips the comparison, so one test covers both edges: Clockwise clamps values
            // above +limitedAngle, CountClockwise clamps values below -limitedAngle.
            if (dir == ERoateDirection.Clockwise)
            {
                dlimited = limitedAngle;
                mul = -1;
            }
            else
            {
                dlimited = -limitedAngle;
                mul = 1;
            }
            if (mul * dlen < mul * dlimited)
            {
                _deltaSpeed -= dlen - dlimited;
                m_RotatedAnagle = dlimited;
            }
            else if (m_RotatedAnagle != dlimited)
                m_RotatedAnagle += _deltaSpeed;
            else
                _deltaSpeed = 0;
        }

        /// <summary>
        /// Chooses how the buildings react to a turn angle. Past m_fScrollLimitedAngle toward an
        /// existing neighbour page they move down, passing isColorful for that page, and the
        /// direction is recorded. Otherwise they move back up. An angle of exactly zero does
        /// nothing.
        /// </summary>
        private void BuildingsMove(float angle)
        {
            if (angle > 0) // Rotate 順時針 right
            {
				if (m_RotatedAnagle > m_fScrollLimitedAngle)
				{
					if (_iCurrentMapIndex < _MapData.m_iNumOfOpenedMapPages)
					{
						_BuildingsManager.MoveDown(isColorful(_iCurrentMapIndex + 1));
						m_eCurrentRoateDirection = ERoateDirection.Clockwise;
					}
					else
						_BuildingsManager.MoveUp();
				}
				else
					_BuildingsManager.MoveUp();
            }
            else if (angle < 0) // Rotate 逆時針 left
            {
                if (m_RotatedAnagle < -m_fScrollLimitedAngle)
                {
                    if (_iCurrentMapIndex > 0)
                    {
                        m_eCurrentRoateDirection = ERoateDirection.CountClockwise;
                        _BuildingsManager.MoveDown(isColorful(_iCurrentMapIndex - 1));
                    }
                    else
                        _BuildingsManager.MoveUp();
                }
                else
                    _BuildingsManager.MoveUp();
            }
        }

        /// <summary>
        /// True up to one page past MapInfoMgr's max index. Example: max 4 gives true for pages 0
        /// to 5.
        /// </summary>
        private bool isColorful(int iMapIndex)
        {
            return iMapIndex <= MapInfoMgr._Instance._iMaxMapIndex + 1;
        }

        /// <summary>
        /// The direction comes from the sign of the rotation already applied to the map. Whether to
        /// continue or roll back depends on m_RotatedAnagle against m_fScrollLimitedAngle and on
        /// whether a neighbour page exists within 0..m_iNumOfOpenedMapPages.
        /// </summary>
        private void AutoScrolling(float angle)
        {
            if (!bAutoRolling)
                return;

            if (angle > 0) // Rotate 順時針 right
            {
                bAutoRolling = true;
				if (m_RotatedAnagle > m_fScrollLimitedAngle)
				{
					if (_iCurrentMapIndex < _MapData.m_iNumOfOpenedMapPages)
					{
						AutoScrollNext(m_fAutoScrollSpeed);
						_BuildingsManager.Moving();                    
					}
					else
					{
						AutoScrollBack(-m_fAutoScrollSpeed);
						_BuildingsManager.Moving();
					}
				}
				else
				{
					AutoScrollBack(-m_fAutoScrollSpeed);
					_BuildingsManager.Moving();
				}
            }
            else if (angle < 0) // Rotate 逆時針 left
            {
                bAutoRolling = true;
                if (m_RotatedAnagle < -m_fScrollLimitedAngle)
                {
                    if (_iCurrentMapIndex > 0)
                    {
                        AutoScrollNext(-m_fAutoScrollSpeed);
                        _BuildingsManager.Moving();
                    }
                    else
                    {
                        AutoScrollBack(m_fAutoScrollSpeed);
                        _BuildingsManager.Moving();
                    }
                }
                else
                {
                    AutoScrollBack(m_fAutoScrollSpeed);
                    _BuildingsManager.Moving();
                }
            }

        }

        /// <summary>
        /// Only the sign of speed is used. Each frame steps by m_fAutoScrollSpeed * deltaTime,
        /// capped at 2. The turn ends once the applied rotation reaches a full page or six blocks
        /// have moved; the page index then moves by one and everything that depends on the page is
        /// rebuilt.
        /// </summary>
        private void AutoScrollNext(float speed)
        {
            int iFlag = (speed >= 0 ) ?  1 : -1;

            _deltaSpeed = iFlag * m_fAutoScrollSpeed * Time.deltaTime;

            m_RotatedAnagle += _deltaSpeed;

            float fTmp = Mathf.Abs(m_fCurrentRotatedAngle) - Mathf.Abs(m_fNextStageAngle);

            // ComputeTheNextMapData clamps m_fCurrentRotatedAngle to the stage angle, so fTmp
            // reaches exactly 0 at a full page.
            if (fTmp >= 0 || Mathf.Abs(m_iNumOfCurrentMoving) >= 6)
            {
                _deltaSpeed = 0;
                // While set, the _deltaSpeed setter discards writes, so the zero step holds while
                // the new page is built.
                m_bAdjust = true;

                m_RotatedAnagle = 0;
                m_iNumOfCurrentMoving = 0;
                m_fCurrentRotatedAngle = 0;

                // No bounds check here. AutoScrolling only calls this when a neighbour page
                // exists.
                _iCurrentMapIndex += iFlag;

                RefreshCurrentMapMaterial();

                GetFrontStarsFromServer();

                SetSkyStatus(_iCurrentMapIndex);

                ArrangeMap();
                m_bAdjust = false;
            }
        }

        /// <summary>
        /// Lays out the ring for the current page, anchoring it at the block at the end the turn
        /// came from. Clockwise uses the last block and CountClockwise block 0; STOP leaves index
        /// at 0.
        /// </summary>
        public void ArrangeMap()
        {
            int index = 0;
            int iMaxIndex = _MapData.iNumAllBlocks - 1;

            _BuildingsManager.SwapLogo(_iCurrentMapIndex);

            if (m_eCurrentRoateDirection == ERoateDirection.Clockwise)
                index = iMaxIndex;
            else if (m_eCurrentRoateDirection == ERoateDirection.CountClockwise)
                index = 0;

            _SectorMap.ReArrangeMap(_iCurrentMapIndex, index);

            _MountObjectMgr.ArrangeObjectsInMap(_iCurrentMapIndex);
            // The ring end is reset to match the layout from ReArrangeMap.
            m_iRightSideIndex = iMaxIndex;

            _MapInfoMgr.ComputeCurrentStars();
        }

        /// <summary>
        /// Presses are re-enabled here only when a callback is registered.
        /// </summary>
        public void GetFrontStarsFromServer()
        {
            if (m_delegateFinishMapAutoScrolling != null)
            {
                m_delegateFinishMapAutoScrolling(_iCurrentMapIndex);
                bCanBePressed = true;
            }
        }

        /// <summary>
        /// Pages up to MapInfoMgr's max index get day, the next page dusk, and later pages night.
        /// Example: max 3 gives day for 0 to 3, dusk for 4 and night for 5 onward. The sky changes
        /// only when the page matches MapInfoMgr's current map index.
        /// </summary>
        private void SetSkyStatus(int iTextureIndex)
        {
            Sky.eSkyStatus curSkyStatus = Sky.eSkyStatus.DAY;

            if (MapInfoMgr._Instance != null)
            {
                if (iTextureIndex <= MapInfoMgr._Instance._iMaxMapIndex)
                {
                    curSkyStatus = Sky.eSkyStatus.DAY;
                }
                else if (iTextureIndex == MapInfoMgr._Instance._iMaxMapIndex + 1)
                {
                    curSkyStatus = Sky.eSkyStatus.DUSK;
                }
                else
                {
                    curSkyStatus = Sky.eSkyStatus.NIGHT;
                }

                if (GM._Instance.m_Sky != null)
                {
                    if (iTextureIndex == MapInfoMgr._Instance._iCurrentMapIndex)
                    {
                        GM._Instance.m_Sky.SetStatus(curSkyStatus);
                    }
                }
            }
        }

        /// <summary>
        /// Saves the turn angle. If any block moved during this turn, stops auto rolling and moves
        /// the page index one step in the direction of that angle. A zero angle leaves the index
        /// unchanged.
        /// </summary>
        public void RecordStatus()
        {
            int iFlag = 0;
            m_fRecordRotatedAnagle = m_RotatedAnagle;
            if (Mathf.Abs(m_iNumOfCurrentMoving) > 0)
            {
                bAutoRolling = false;
                if (m_fRecordRotatedAnagle > 0)
                    iFlag = 1;
                else if (m_fRecordRotatedAnagle < 0)
                    iFlag = -1;

                _iCurrentMapIndex += iFlag;
            }

        }

        /// <summary>
        /// Clears turn state and the ring end, then places mounted objects for the current page.
        /// Unlike RefreshMap, it doesn't re-lay the blocks or clear the step.
        /// </summary>
        private void ResetAllBtns()
        {
            bAutoRolling = false;
            m_RotatedAnagle = 0;

            m_iNumOfCurrentMoving = 0;
            m_fCurrentRotatedAngle = 0;

            _MountObjectMgr.ArrangeObjectsInMap(_iCurrentMapIndex);

            m_iRightSideIndex = _MapData.iNumAllBlocks - 1;
        }

        /// <summary>
        /// Steps toward zero at the given rate until m_RotatedAnagle crosses to the side of speed's
        /// sign, then rebuilds the page. Example: angle -4, speed +50 and 0.02 s frames give steps
        /// of 1. The angle reaches 0 after 4 frames, which isn't yet past zero, and 1 on the fifth
        /// frame, which triggers RefreshMap.
        /// </summary>
        private void AutoScrollBack(float speed)
        {
            int iFlag = (speed > 0) ? 1 : -1;

            _deltaSpeed = speed * Time.deltaTime;

            m_RotatedAnagle += _deltaSpeed;

            
            if (iFlag * m_RotatedAnagle > 0)
            {
                RefreshMap();
                bAutoRolling = false;
                bCanBePressed = true;
            }
        }

        private float fLastDeltaSpeed = 0f;

        private void ComputeTheNextMapData()
        {
            #region Check if to refresh the MapRollingMgr
            if (_deltaSpeed == 0)
            {
                // The static status is reported only after two frames in a row with a zero step,
                // no drag and no auto scroll. It is sent once per roll, because bRolling is
                // cleared.
                if (bRolling && !bAutoRolling && !bDrag && fLastDeltaSpeed == 0)
                {
                    MapMgr.Notice(eMapRollingStatus.STATIC);
                    bRolling = false;
                    switchMapMusic();
                }
                fLastDeltaSpeed = _deltaSpeed;
                return;
            }
            #endregion
            // From here on the step is applied: CenterRot tracks it to decide when a block must
            // move, and m_fCurrentRotatedAngle tracks it for the page clamp.
            CenterRot += _deltaSpeed;

            // Check if in the next area
            if (CenterRot < -m_fABlockHalfEularAnagle)
            {
                // Passing half a block moves one block from one end of the ring to the other. The
                // sign fix keeps the step pointing in the direction of that move.
                m_eCurrentRoateDirection = ERoateDirection.CountClockwise;
                MoveToNextBlock(ERoateDirection.CountClockwise);
                if (_deltaSpeed > 0)
                    _deltaSpeed = -Mathf.Abs(_deltaSpeed);
            }
            
                
            if (CenterRot > m_fABlockHalfEularAnagle)
            {
                // Mirror of the case above for clockwise motion.
                m_eCurrentRoateDirection = ERoateDirection.Clockwise;
                MoveToNextBlock(ERoateDirection.Clockwise);
                if (_deltaSpeed < 0)
                    _deltaSpeed = Mathf.Abs(_deltaSpeed);
            }

            m_fCurrentRotatedAngle += _deltaSpeed;

            // Clamps the rotation to one page and shortens the step by the overshoot. Example:
            // stage 60, angle 59.5, step 1.0 gives 60.5, so fTmp is -0.5; the angle becomes 60 and
            // the step 0.5.
            float fTmp = Mathf.Abs(m_fNextStageAngle) - Mathf.Abs(m_fCurrentRotatedAngle);

            if (fTmp < 0)
            {
                if (m_fCurrentRotatedAngle < 0)
                {
                    m_fCurrentRotatedAngle = -Mathf.Abs(m_fNextStageAngle);
                    _deltaSpeed += Mathf.Abs(fTmp);
                }
                else
                {
                    m_fCurrentRotatedAngle = Mathf.Abs(m_fNextStageAngle);
                    _deltaSpeed -= Mathf.Abs(fTmp);
                }
            }

            if (!bAutoRolling)
            {
                // If the map has turned more than 25 without auto scrolling, the drag ends and
                // auto scrolling takes over.
                if (Mathf.Abs(m_fCurrentRotatedAngle) > 25f)
                {
                    BuildingsMove(m_RotatedAnagle);
                    bDrag = false;
                    bPress = false;
                    bAutoRolling = true;
                }
            }

            // The possibly shortened step is what the SectorMap rotates by. It is also remembered
            // for the two-zero-frames check above.
            _SectorMap.Rotate(_deltaSpeed);
            fLastDeltaSpeed = _deltaSpeed;
        }
        
        /// <summary>
        /// Moves one block across the ring. Example with 8 blocks and m_iRightSideIndex 7:
        /// clockwise makes the end block 0 (wrapped) and moves it beside block 7. Counter-clockwise
        /// moves block 7 beside block 0, then the end becomes 6.
        /// </summary>
        private void MoveToNextBlock(ERoateDirection eDirection)
        {

            int iMultiply = 0;
            int iRightSideIndex = 0;
            int iFlag;

            if (eDirection == ERoateDirection.CountClockwise)
            {
                iMultiply = -1;
                iLeftSideIndex = m_iRightSideIndex + 1;
                if (iLeftSideIndex >= _MapData.iNumAllBlocks)
                {
                    iLeftSideIndex -= _MapData.iNumAllBlocks;
                }
                iFlag = 0;
            }
            else
            {
                iMultiply = 1;
                iRightSideIndex = m_iRightSideIndex + 1;
                if (iRightSideIndex >= _MapData.iNumAllBlocks)
                {
                    iRightSideIndex -= _MapData.iNumAllBlocks;
                }
                iLeftSideIndex = m_iRightSideIndex;
                iFlag = 1;
                m_iRightSideIndex = iRightSideIndex;
            }
           
            // A negative map index means there are no level buttons or decorations to show on the
            // moved block.
            int iTempMapIndex = MoveBlockToOtherSide(m_iRightSideIndex, iLeftSideIndex, iFlag);

            if(iTempMapIndex >= 0)
                _MountObjectMgr.ShowLevelBtnsAndDecorations(iTempMapIndex, m_iRightSideIndex);
            
            if (eDirection == ERoateDirection.CountClockwise)
            {
                m_iRightSideIndex = m_iRightSideIndex - 1;
                if (m_iRightSideIndex < 0)
                {
                    m_iRightSideIndex = _MapData.iNumAllBlocks - 1;
                }
            }

            // Brings CenterRot back inside the block. Example with half 10 and total 20: 10.5
            // becomes -9.5.
            CenterRot = CenterRot - iMultiply * m_fABlockTotalEularAnagle;
            m_iNumOfCurrentMoving += iMultiply;

        }

        /// <summary>
        /// The moved block takes the texture index of its new neighbour minus 1 (dir 0) or plus 1
        /// (dir 1). Its old buttons are hidden before its UVs are reassigned. That index is
        /// returned.
        /// </summary>
        private int MoveBlockToOtherSide(int iRightSideIndex, int iLeftSideIndex, int dir)
        {
            Transform block;            
            int iMapThatHavLevelsIndex;
            if (dir == 0)
            {
                iMapThatHavLevelsIndex = _SectorMap.GetMapBlockTextureIndex(iLeftSideIndex) - 1;
            }
            else
            {
                iMapThatHavLevelsIndex = _SectorMap.GetMapBlockTextureIndex(iLeftSideIndex) + 1;
            }

            block = _SectorMap.GetMapBlockTransformByIndex(iRightSideIndex);             

            _MountObjectMgr.HideBtnsOnOneBlock(block, 0);            
            _SectorMap.SetupBlockUVByExistedMaterial(iRightSideIndex, iLeftSideIndex, iMapThatHavLevelsIndex, dir);

            return iMapThatHavLevelsIndex;
        }

        /// <summary>
        /// When no auto scroll is running, also marks the auto-scroll step complete on the
        /// blackboard.
        /// </summary>
        public bool CheckRolling()
        {
            if (!bAutoRolling)
            {
                Public.RecordStatus.CBlackBoardMode.setObjectStatus(EBlur.MAP_AUTO_SCROLLING, Public.RecordStatus.ERecordStatus.COMPLETED);
            }
            return bAutoRolling;
        }

        /// <summary>
        /// Stops input and auto scrolling; Update does nothing until Resume or Restart.
        /// </summary>
        public void Pause()
        {
            m_bPause = true;
            bDrag = false;
            bPress = false;
            bAutoRolling = false;
        }

        /// <summary>
        /// Unpauses and reruns Start, which reinitializes the derived data.
        /// </summary>
        public void Restart()
        {
            m_bPause = false;
            Start();
        }

        /// <summary>
        /// Unpauses and clears drag, auto scroll and the step without re-laying the map. CenterRot
        /// is zeroed while the ring end stays as it was.
        /// </summary>
        public void Resume()
        {
            m_bPause = false;
            bDrag = false;
            bPress = false;
            bAutoRolling = false;            
            CenterRot = 0;
            _deltaSpeed = 0;            
            m_RotatedAnagle = 0;
        }

        public void UpdateStars()
        {
            _MountObjectMgr.UpdateStars();
        }

        public void RepaintAllLevelBtns()
        {
            _MountObjectMgr.Refresh();
        }

        /// <summary>
        /// The page's first stage id selects the music. Example: page 2 gives stage 13, and its
        /// island number plus 1 picks the track. Nothing plays if that stage has no data.
        /// </summary>
        public void switchMapMusic()
        {
            int iStageId = _iCurrentMapIndex * 6 + 1;
            if (CGameDataMgr.getStageData(iStageId) != null)
            {
                int iIsland = CGameDataMgr.getStageData(iStageId)._iIsland;
                MusicPlayer.Play((MusicPlayer.MUSIC)(1 + iIsland));
            }
        }

		#region STARTUP
        /// <summary>
        /// Entry point for showing a page. A null callback keeps any callback set earlier. The map
        /// itself loads in WaitforMaterial.
        /// </summary>
        public void InitPage(int page, CallBack_FinishAutoScrollMap callBack = null)
        {
            _iCurrentMapIndex = page;
            switchMapMusic();

            if (callBack != null)
            {
                m_delegateFinishMapAutoScrolling = callBack;
            }

            Coroutine ie = StartCoroutine(WaitforMaterial());
        }

        private IEnumerator WaitforMaterial()
        {            
            // The logo is set up and the page after the last opened page is disabled before the
            // current map is shown.
            _BuildingsManager.InitCurrentLogo(_iCurrentMapIndex);
            _SectorMap.SetMapPageEnable(_MapData.m_iNumOfOpenedMapPages+1, false);
            
			yield return _SectorMap.ShowCurrentMap(_iCurrentMapIndex, m_iRightSideIndex);
           
            // Runs only after ShowCurrentMap's coroutine has finished, so objects are placed on
            // the loaded map.
            ResetAllBtns();
			// The new-map animation flag is consumed once.
			if (_MapInfoMgr.m_bOpenNewMapAnimation)
			{
				_MapInfoMgr.m_bOpenNewMapAnimation = false;
				oGM.AppearGuildMark ();
			}
            
            Public.RecordStatus.CBlackBoardMode.setObjectStatus(Public.RecordStatus.ERecordObject.LOBBY_MAP_SET, Public.RecordStatus.ERecordStatus.COMPLETED);
        }

        public delegate void CallBack_FinishAutoScrollMap(int currentMapIndex);
		#endregion

        /// <summary>
        /// Reloads the current map's material asynchronously. AutoScrollNext calls ArrangeMap right
        /// after this without waiting for it.
        /// </summary>
        private void RefreshCurrentMapMaterial()
        {
            Coroutine ie = StartCoroutine(_RefreshCurrentMapMaterial());
        }
        private IEnumerator _RefreshCurrentMapMaterial()
        {
			yield return _SectorMap.ShowCurrentMap(_iCurrentMapIndex, m_iRightSideIndex);
        }

        private void OnDestroy()
        {
            // Drops the callback and the singleton so nothing refers to this destroyed component.
            m_delegateFinishMapAutoScrolling = null;

            m_Instance = null;
        }

    }
}
