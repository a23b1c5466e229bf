/*
 * Scene-level front end for the scrolling lobby map. It holds the inspector references for the
 * level buttons, animation and social prefabs, and object groups. Awake registers the singleton
 * and passes those references to LevelBtnMgr. After that, most public methods forward to
 * LevelBtnMgr and DecorationMgr. Its own logic chooses which maps and blocks are shown:
 * ArrangeObjectsInMap releases everything and redraws the current map and its two neighbours.
 * ShowLevelBtnsAndDecorations checks the map and block ranges before showing one block. OnDestroy
 * clears the singleton and tells both managers to destroy their state.
 */
using UnityEngine;
using UnityEngine.Events;
using PigeonCoopToolkit.UI;
using System.Collections.Generic;
using System.Linq;
using Seldafen.Common;
using System;

namespace LobbyMap
{
    public class MountObjectMgr : MonoBehaviour
    {
        static MountObjectMgr m_Instance = null;
        /// <summary>
        /// Falls back to a MountObjectMgr on the scene object named ScrolledMap when Awake has not
        /// registered one yet; returns null if that object is absent.
        /// </summary>
        public static MountObjectMgr _Instance {
            get {
                if (m_Instance == null) {
                    GameObject obj =  GameObject.Find("ScrolledMap");
                    if (obj != null)
                    {
                        m_Instance= obj.GetComponent<MountObjectMgr>();
                    }
                    else
                    {
                        m_Instance = null;
                    }
                }
                
                return m_Instance;
            } set
            {
                m_Instance = value;
            } }

        #region private


        [SerializeField]
        int m_iNumMaxLevels = 15;//最多显示的个数 跟缓存的对象个数相同

        [SerializeField]
        int m_iNumMinLevels = 6;//最小显示的个数

        [SerializeField]
        LevelBtn[] m_LevelBtn;//按钮

        [SerializeField]
        Transform m_LevelsBackUp;//按钮的默认父亲

        [SerializeField]
        Sprite m_DefaultSprite;//按钮的背景

        [SerializeField]
        Transform[] m_ObjectGroups;//在小地图上的组

        [SerializeField]
        Transform[] m_SmallMapGroups;

        [SerializeField]
        GameObject m_perfabBtnAnimation;
        [SerializeField]
        GameObject m_perfabSocial;
        [SerializeField]
        RectTransform m_rtfBtnAnimation;//按钮的动画

        [SerializeField]
        RectTransform m_rtfGiftBuffer;//缓存赠送宝箱的父级

        private SectorMap m_SectorMap;//SectorMap的引用

        private SectorController m_SectorController;//SectorController的引用

        private MapInfoMgr m_MapInfoMgr;//关卡信息管理类的引用

        private CMapData m_MapData;

        /// <summary>
        /// Offsets applied to the current map index: the map itself, then the previous map, then
        /// the next.
        /// </summary>
        int[] m_iArryCheckOffset = new int[3] { 0, -1, 1 };//左移一个 右移一个
        #endregion

        public RectTransform _rtfGiftBuffer {
            get { return m_rtfGiftBuffer;  }
            set { m_rtfGiftBuffer = value; } }
        public GameObject _perfabSocial { set { m_perfabSocial = value; } }
        public GameObject _perfabBtnAnimation { set { m_perfabBtnAnimation = value; } }
        public RectTransform _rtfBtnAnimation { set { m_rtfBtnAnimation = value; } }

        public SectorController _SectorController
        {
            get {
                if (m_SectorController == null)
                    m_SectorController = SectorController._Instance;
                return m_SectorController;
            }
        }

        public SectorMap _SectorMap
        {
            get
            {
                if (m_SectorMap == null)
                    m_SectorMap = GetComponent<SectorMap>();
                return m_SectorMap;
            }
        }

        public CMapData _MapData
        {
            get
            {
                if (m_MapData == null) {
                    m_MapData = CMapData._Instance;
                }
                return m_MapData;
            }
        }

        public MapInfoMgr _MapInfoMgr
        {
            get
            {
                if (m_MapInfoMgr == null)
                    m_MapInfoMgr = MapInfoMgr._Instance;
                return m_MapInfoMgr;
            }
        }

        /// <summary>
        /// Rebuilds the array from the scene when it is null, empty, or full-length with an empty
        /// first slot. In the first two cases the array is reallocated to m_iNumMaxLevels first.
        /// </summary>
        public LevelBtn[] _LevelBtn
        {
            get {

                if (m_LevelBtn == null)
                {
                    m_LevelBtn = new LevelBtn[m_iNumMaxLevels];
                    InitLevelBtns();
                }
                else if (m_LevelBtn.Length == 0)
                {

                    m_LevelBtn = new LevelBtn[m_iNumMaxLevels];
                    InitLevelBtns();
                }
                else if (m_LevelBtn[0] == null && m_LevelBtn.Length == m_iNumMaxLevels)
                {
                    InitLevelBtns();
                }
                return m_LevelBtn;
            }
            set
            {
                m_LevelBtn = value;
            }
        }

        public Sprite _DefaultSprite
        {
            get
            {
                return m_DefaultSprite;
            }
            set
            {
                m_DefaultSprite = value;
            }
        }

        public Transform _LevelsBackUp
        {
            get
            {
                if (m_LevelsBackUp == null)
                {
                    // Looks up the default parent by the scene path prelobbymap/LevelsBackup on
                    // first use, then caches it.
                    m_LevelsBackUp = GameObject.Find("prelobbymap/LevelsBackup").transform;
                }

                return m_LevelsBackUp;
            }
            set
            {
                if (value != null)
                    m_LevelsBackUp = value;
            }
        }
        /// <summary>
        /// The getter brings the count back in line with the button array: a null array gives 0,
        /// otherwise the array length wins.
        /// </summary>
        public int iNumMaxLevels
        {
            get
            {
                if (m_LevelBtn == null)
                    m_iNumMaxLevels = 0;
                else if (m_iNumMaxLevels != m_LevelBtn.Length)
                {
                    m_iNumMaxLevels = m_LevelBtn.Length;
                }

                return m_iNumMaxLevels;
            }
            set
            {
                m_iNumMaxLevels = value;
                // A changed size reallocates the array, which drops every previously held button
                // reference.
                if (m_LevelBtn == null || m_LevelBtn.Length != value)
                {
                    m_LevelBtn = new LevelBtn[value];
                }
            }
        }

        public int iNumMinLevels
        {
            get { return m_iNumMinLevels; }
            set { m_iNumMinLevels = value; }
        }

        public Transform[] _ObjectGroups
        {
            get {
                // The groups are collected only when the array is null or empty; otherwise the
                // existing array is returned as it is.
                if (m_ObjectGroups != null && m_ObjectGroups.Length != 0)
                {

                }
                else
                {
                    GetObjectsTransform();
                    
                }

                return m_ObjectGroups;
            }
            set
            {
                m_ObjectGroups = value;
            }
        }

        public Transform[] _SmallMapGroups
        {
            get
            {
                if (m_SmallMapGroups == null || m_SmallMapGroups.Length == 0)
                {
                    // Built once from every direct child of the SectorController's scene objects,
                    // in child order.
                    Transform sceneObj = SectorController._Instance._SceneObjects.transform;

                    if (sceneObj != null)
                    {
                        int iCount = sceneObj.childCount ;

                        m_SmallMapGroups = new Transform[iCount];
                        for(int i = 0; i < iCount; i ++)
                        {
                            m_SmallMapGroups[i] = sceneObj.GetChild(i);
                        }
                    }
                }
                return m_SmallMapGroups;
            }
            set
            {
                m_SmallMapGroups = value;
            }
        }

        private void Awake()
        {
            {
                m_Instance = this;
                // Passes the raw serialized array, not _LevelBtn, so no scene lookup for Level00
                // and onward runs here. LevelBtnMgr needs this Init before Show, HideAll and the
                // other forwarding calls use it.
                LevelBtnMgr._Instance.Init(m_perfabBtnAnimation , m_perfabSocial ,m_rtfBtnAnimation ,m_LevelBtn , m_LevelsBackUp , m_iNumMinLevels , m_iNumMaxLevels);
            }
        }

        public void LogoBack(int index) {
            LevelBtnMgr._Instance.LogoBack(index);
        }


        #region 外部调用的方法
        public void Show(int iLevel)
        {
            LevelBtnMgr._Instance.Show(iLevel);
        }

        public void HideAll()
        {
            LevelBtnMgr._Instance.HideAll();
            DecorationMgr._Instance.HideAll();
        }

        public void HideBtnsOnOneBlock(Transform obj , int iType = 0)
        {
            Transform levelTrs;
            int childCount = obj.childCount;

            // Walks children from last down to index 2, skipping the first two children; that
            // matches the sibling index MapObject.SetData gives placed objects.
            for (int j = childCount - 1; j >= 2; j--)
            {
                levelTrs = obj.GetChild(j); ;
                // iType 0 hides buttons and decorations; any other value hides decorations only.
                if (iType == 0)
                {
                    LevelBtnMgr._Instance.HideAllBtnsInOnBlock(levelTrs);
                }
                DecorationMgr._Instance.HideDecorationsInOneBlock(levelTrs);
            }
        }

        public void HideDescorationsInCurrentMap()
        {
            Transform tfBlock;
            // Applies the decorations-only mode (iType 1) to every block of the current map data.
            for (int i = 0 ;i < _MapData.iNumAllBlocks ;i ++)
            {
                tfBlock = _SectorMap.GetMapBlockTransformByIndex(i);
                HideBtnsOnOneBlock(tfBlock,1);
            }
        }

        /// <summary>
        /// 刷新当前按钮背景图片的状态 ticket status
        /// </summary>
        public void ResetTicketStatus(int iLevelIndex , int iStar)
        {
            LevelBtnMgr._Instance.ResetTicketStatus(iLevelIndex, iStar);
        }

        /// <summary>
        /// 刷新当前按钮前的星星状态
        /// </summary>
        public void UpdateStars() {
            LevelBtnMgr._Instance.UpdateStars();
        }

        public void Refresh() {
            LevelBtnMgr._Instance.Refresh();
        }

        //显示第iMapDataIndex张地图上的第currentBlockIndex个Block。
        public void ShowLevelBtnsAndDecorations(int iMapDataIndex , int currentBlockIndex)
        {
            // iMapDataIndex is one-based: 3 selects block data 2. Values below 1 or past the total
            // block count return without showing anything.
            int iBolckIndex = iMapDataIndex-1;

            if (iBolckIndex < 0 || iBolckIndex >= _SectorMap.GetTotalNumOfBlocks())
                return ;
            MapMassData mapData = _SectorMap.GetMapDataByIndex(iMapDataIndex-1);
            int iMapIndex = mapData._iMapIndex;
            int iAllMapsCount = this._MapInfoMgr.GetNumOfAllMaps();
            // Also stops when the map is beyond the opened map pages or beyond the number of known
            // maps.
            if (iMapIndex < 0 || iMapIndex >= this._MapData.m_iNumOfOpenedMapPages || iAllMapsCount <= iMapIndex)
                return;
            MapBlock currentBlock = _SectorMap.GetMapBlockByIndex(currentBlockIndex);
            // Nothing is shown on a block that is not open.
            if (currentBlock.IsOpen())
            {
                // 关卡按钮露出来 ～
                LevelBtnMgr._Instance.ShowAllBtns(iMapIndex , -1, iMapDataIndex , currentBlockIndex);
                if (IsInMaxMapRnage(_SectorMap.GetBlockMapIndex(iMapDataIndex)))
                {
                    // 小美化元素 显示出来
                    DecorationMgr._Instance.ShowAllDescoration(iMapIndex, -1, iMapDataIndex, currentBlockIndex);
                }
            }
        }

        public bool OpenLevelBtn(int index, UnityAction openObject, UnityAction endAnimation)
        {
            return LevelBtnMgr._Instance.OpenLevelBtn(index, openObject ,endAnimation);
        }

        //关卡数据不包含美化第iMapIndex是否在最大地图范围内
        private bool IsInMaxMapRnage(int iMapIndex) {
            // Example: with _iMaxMapIndex 9, map indices up to 10 pass.
            return iMapIndex <= MapInfoMgr._Instance._iMaxMapIndex + 1;//+1因为尾部可能有三个图克隆。
        }

        public void ArrangeObjectsInMap(int iCurrentMapIndex)
        {
            int iOffsetBlockIndex = 0;


            int iNumMapObjects = 0;
            int iCheckworldIndex = 0;
            // iOffsetBlockIndex starts at 0 and is not changed before this check.
            if (iOffsetBlockIndex >= _MapData.iNumAllBlocks) {
                iOffsetBlockIndex = 0;
            }
            // First level of the current map; with 3 blocks per map, map 2 starts at level 6.
            int iOffsetLevelIndex = iCurrentMapIndex * _MapData.iNumBlocksPerMap;

            iNumMapObjects = _MapInfoMgr.GetNumOfAllMaps();

            // Everything shown before is released and hidden first, so only the maps drawn below
            // remain visible.
            LevelBtnMgr._Instance.ReleaseAll();
            HideDescorationsInCurrentMap();
            // For current map 0 this visits 0, skips -1, then visits 1; for the last map the next
            // one is skipped.
            for (int j = 0; j < m_iArryCheckOffset.Length; j++)
            {
                iCheckworldIndex = iCurrentMapIndex + m_iArryCheckOffset[j];


                if (iCheckworldIndex < 0 || iCheckworldIndex >= iNumMapObjects)
                {
                    continue;
                }
                LevelBtnMgr._Instance.ShowAllBtns(iCheckworldIndex, iOffsetLevelIndex);
                // The decoration check uses the current map index, not the neighbour being drawn.
                if (IsInMaxMapRnage(iCurrentMapIndex))
                {
                    DecorationMgr._Instance.ShowAllDescoration(iCheckworldIndex, iOffsetLevelIndex);
                }
            }
        }

        //根据mapObjectData 获取对应美化物体的recttranform
        public RectTransform GetRTFByMapObjectData(int iMapIndex ,MapObjectsData data) {
            MapObjectsData tmpData = null;
            List<MapObject> listObject = null;
            SceneObjects[] arrSceneObjectGroup = _SectorController._arrLevelObjects;
            RectTransform rtfRes = null;
            // The scene object groups are reused across maps, so the group is picked by map index
            // modulo the buffer size: with a buffer of 3, map 7 uses group 1.
            int iLayerMapCount = SectorController._Instance._MapData.m_iMapBufferSzie;
            int iNumObjects = _MapInfoMgr.GetNumOfDescorations(iMapIndex); 

            listObject = arrSceneObjectGroup[iMapIndex % iLayerMapCount].m_listObjects;
            // Linear search with Equals. The position of the matching decoration in the map info
            // is used as the index into the group's object list, so both lists must be in the same
            // order. Returns null when nothing matches.
            for (int i = 0; i < iNumObjects; i++)
            {
                tmpData = _MapInfoMgr.GetDescoration(iMapIndex, i);
                if (data.Equals(tmpData))
                {
                    rtfRes = listObject[i]._rtfSelf;
                    break;
                }
            }
            return rtfRes;
        }
        #endregion

        #region 美化物

        public void UpdateSocialStatus(int iLevel , bool bHaveEnoughTickets , int mapIndex)
        {
            LevelBtnMgr._Instance.UpdateSocialState(iLevel, bHaveEnoughTickets,mapIndex);
        }
        private void GetObjectsTransform()
        {
            // Reading _SmallMapGroups here builds that array from the scene if it is still empty.
            int MapCnt = _SmallMapGroups.Length;
            int iObjectsCnt = 0;
            List<Transform> tempObjcts = new List<Transform>();

            Transform tfLevelObjcts = null;
            if (_SmallMapGroups != null && MapCnt > 0)
            {
                for (int i = 0; i < MapCnt; i++)
                {
                    tfLevelObjcts = _SmallMapGroups[i];
                    if (tfLevelObjcts != null)
                    {
                        iObjectsCnt = tfLevelObjcts.childCount;
                        for (int j = 0; j < iObjectsCnt; j++)
                        {
                            tempObjcts.Add(tfLevelObjcts.GetChild(j));
                        }
                    }
                }

                // Nothing is assigned when no child objects were found, so the next _ObjectGroups
                // read tries again.
                if (tempObjcts.Count > 0)
                {
                    int iMaxCount = _MapData.iNumAllMapsPerTexture * 2;
                    if (tempObjcts.Count < iMaxCount)
                    {
                        // Pads with nulls until the list holds one more than twice the maps per
                        // texture: with 4 maps per texture, 5 collected objects grow to 9 entries.
                        while (tempObjcts.Count <= iMaxCount)
                        {
                            tempObjcts.Add(null);
                        }
                    }
                    m_ObjectGroups = tempObjcts.ToArray();
                }
            }
        }

        private void InitLevelBtns()
        {
            GameObject go;
            LevelBtn lebtn;
            for (int i = 0; i < m_iNumMaxLevels; i++)
            {
                // Objects are found by two-digit names, Level00, Level01 and so on, and each
                // button's iIndexOnMap is set to its slot; missing names leave the slot null.
                go = GameObject.Find(string.Format("Level{0:00}", i));
                if (go != null)
                {
                    lebtn = go.GetComponent<LevelBtn>();
                    m_LevelBtn[i] = lebtn;
                    m_LevelBtn[i].iIndexOnMap = i;
                }
            }
        }
        #endregion

        void OnDestroy()
        {
            // Clears the singleton so the next _Instance read searches the scene again, then has
            // both managers tear down their state.
            m_Instance = null;
            LevelBtnMgr._Instance.DoDestroy();
            DecorationMgr._Instance.DoDestroy();

        }
    }	
}  
